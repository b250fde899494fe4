using System;
using Mirilix.PDF.Framework.User;
using Mac.Common.Application;
using Mirilix.Apple.Resources;

namespace Mac.Common.User
{
	/// <summary>
	/// Close all other tabs
	/// </summary>
	public class CloseOtherTabsFeature : Feature
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:CloseOtherTabsFeature"/> class.
		/// </summary>
		public CloseOtherTabsFeature () :
        base ("View.CloseOther", string.Empty, Resources.StrFeatureCloseOther, null, FeatureToolbarType.None)
		{
		}

		/// <summary>
		/// Close all other tabs
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Arguments</param>
		protected override void FeatureHandler (object sender, EventArgs e)
		{
			AApplicationMac.Core.DocumentViewManager.CloseOther ();
		}

		public override bool Enabled {
			// Disabled unless at least two tabs are open, since with one tab there is nothing else
			// to close.
			get { return AApplicationMac.Core.ActiveViewManager.DocumentTabs.Tabs.Count > 1; }
			set { base.Enabled = value; }
		}
	}
}
