using System;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.Resources;
using PlatformCommon;
using Mirilix.MacCommon.Properties;
using Mac.Common.Application;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common.User
{
	/// <summary>
	/// Handles the action to move to the next view when the user selects the 'Next View' 
	/// menu item.
	/// </summary>
	public class NextViewFeature : Feature
	{
		/// <summary>
		/// Constructor for the Next View Menu Feature.
		/// </summary>
		public NextViewFeature()
			: base("View.NextView", ResourcesMac.NextViewImage, Resources.StrNextView, null, FeatureToolbarType.None)
		{
			Handler = NextView;
		}

		/// <summary>
		/// Event handler assigned to 'NextViewButton'. It moves to the next view in memory when clicked.
		/// </summary>
		private void NextView(Object sender, System.EventArgs e)
		{
			// Navigation goes through Container rather than the active document context, so it
			// works on the shared view history.
			Redline.Core.Container.NextView();
		}

		public override bool Enabled
		{
			get
			{
                // Enabled only while the view manager holds views ahead of the current one, for
                // example after going back.
                return AApplicationMac.Core.DocumentViewManager.ContainsForwardHistory;
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
