/*
 * Checkbox bound to a named Feature from the feature manager. Clicks go to the feature's click
 * handler, and Refresh copies the feature's Selected state into the box.
 */
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Util;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using Mac.Common.User;

namespace Mac.Common
{
	public class BBCheckBoxFeature : BBCheckBox
	{
		public BBCheckBoxFeature (string pFeature) : base()
		{			
			// The name must resolve to a Feature, because the next line subscribes to it right
			// away.
			Feature = AApplicationMac.Core.FeatureManager [pFeature] as Mac.Common.User.Feature;
			Activated += Feature.HandleClickEvent;

		}

		public Feature Feature { get; private set; }

		/// <summary>
		/// The checked state does not follow the feature by itself; owners call this after the
		/// feature's state may have changed.
		/// </summary>
		public void Refresh ()
		{
			State = Feature.Selected ? NSCellStateValue.On : NSCellStateValue.Off;
		}
	}
}
