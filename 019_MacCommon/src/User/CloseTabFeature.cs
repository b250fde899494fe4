using System;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.Resources;
using Mac.Common.Application;

namespace Mac.Common.User
{
	/// <summary>
	/// Close the clicked tab
	/// </summary>
	public class CloseTabFeature : Feature
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:CloseTabFeature"/> class.
		/// </summary>
		public CloseTabFeature () :
        base ("View.CloseTab", string.Empty, Resources.StrFeatureCloseTab, null, FeatureToolbarType.None)
		{
			this.Handler = CloseTab;
		}

		/// <summary>
		/// Close the tab
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Arguments</param>
		private void CloseTab (object sender, EventArgs e)
		{
			// This closes the active tab, not necessarily the one that was clicked.
			AApplicationMac.Core.DocumentViewManager.Close (AApplicationMac.Core.ActiveViewManager.ActiveTab);
		}

		public override bool Enabled {
			// Enabled only while a document is active.
			get { return AApplicationMac.Core.ActiveDocument != null; }
		}
	}
}
