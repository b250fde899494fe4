using System;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.Resources;
using PlatformCommon;
using Mirilix.MacCommon.Properties;
using Mac.Common.Application;
using Mirilix.Framework.Views;

namespace Mac.Common.User
{
	/// <summary>
	/// Handles the action to move to the previous page when the user selects the 'Previous Page' 
	/// menu item.
	/// </summary>
	public class PreviousPageFeature : Feature
	{
		/// <summary>
		/// Constructor for the Previous Page Menu Feature
		/// </summary>
		public PreviousPageFeature()
			: base("View.PagePrevious", ResourcesMac.NavPrevious, Resources.StrPreviousPage, null, FeatureToolbarType.None)
		{
			Handler = PreviousPage;
		}

		/// <summary>
		/// Event handler assigned to 'PreviousPageButton'. It backs up the current page by '1' when it is clicked.
		/// </summary>
		private void PreviousPage(Object sender, System.EventArgs e)
		{
			// Without an active document the command quietly does nothing.
			var docContext = AApplicationMac.Core.ActiveDocumentContext;
			if (docContext != null)
				docContext.PrevPage();
		}

		public override bool Enabled
		{
			get
			{
				var docContext = AApplicationMac.Core.ActiveDocumentContext;
				if (docContext == null)
					return false;

				// Disabled on page index 0, so PrevPage is never reached from the first page
				// through the menu.
				return (docContext.ActivePageIndex > 0);
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
