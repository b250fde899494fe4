/*
 * Base for on/off commands: handling flips ToggleValue and refreshes the display, and Selected
 * always reports ToggleValue, so menus and toolbars show the stored setting.
 */
using System;
using Mac.Common.Application;

namespace Mac.Common.User
{
	public abstract class AToggleFeature : Feature
	{
		abstract protected bool ToggleValue { get; set; }

		public AToggleFeature (string pFeature, string pImage, string pDisplayString) : base (pFeature, pImage, pDisplayString)
		{
		}

		protected override void FeatureHandler (object sender, EventArgs e)
		{
			ToggleValue = !ToggleValue;
			AApplicationMac.Core.RefreshDisplay ();
		}

		public override bool Selected {
			get {
				return ToggleValue;
			}
			set {
				base.Selected = value;
			}
		}
	}
}
