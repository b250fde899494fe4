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
	/// Handles the action to move to the last page when the user selects the 'Last Page' 
	/// menu item.
	/// </summary>
	public class LastPageFeature : Feature
	{
		/// <summary>
		/// Constructor for the Last Page Menu Feature
		/// </summary>
		public LastPageFeature()
			: base("View.PageLast", ResourcesMac.NavEnd, Resources.StrLastPage, null, FeatureToolbarType.None)
		{
			Handler = LastPage;
		}

		/// <summary>
		/// Event handler assigned to 'LastPage'. It sets the current page to the final page in the document.
		/// </summary>
		private void LastPage(Object sender, System.EventArgs e)
		{
			// Does nothing without an active document; the page range is checked only by Enabled.
			var docContext = AApplicationMac.Core.ActiveDocumentContext;
			if (docContext != null)
				docContext.LastPage();
		}

		public override bool Enabled
		{
			get
			{
				var docContext = AApplicationMac.Core.ActiveDocumentContext;
				if (docContext == null)
					return false;

				// Zero-based index compared with Count - 1; with 5 pages, indices 0 to 3 enable it
				// and index 4 disables it.
				return (docContext.ActivePageIndex < docContext.Document.DocCatalog.Pages.Count - 1);
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
