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
	/// Handles the action to move to the previous view when the user selects the 'Previous View' 
	/// menu item.
	/// </summary>
	public class PreviousViewFeature : Feature
	{
		/// <summary>
		/// Constructor for the Previous View Menu Feature
		/// </summary>
		public PreviousViewFeature()
			: base("View.PreviousView", ResourcesMac.PreviousViewImage, Resources.StrPreviousView, null, FeatureToolbarType.None)
		{
			Handler = PreviousView;
		}

		/// <summary>
		/// Event handler assigned to 'PreviousViewButton'. It moves to the previous view in memory when clicked.
		/// </summary>
		private void PreviousView(Object sender, System.EventArgs e)
		{
			// Moves back through the shared view history held by Container.
			Redline.Core.Container.PreviousView();
		}

		public override bool Enabled
		{
			get
			{
                // Enabled only while there is an earlier view in history to return to.
                return AApplicationMac.Core.DocumentViewManager.ContainsBackwardHistory;
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
