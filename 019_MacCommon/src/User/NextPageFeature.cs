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
	/// Handles the action to move to the next page when the user selects the 'Advance to Next' 
	/// menu item.
	/// </summary>
	public class NextPageFeature : Feature
	{
		/// <summary>
		/// Constructor for the Next Page Menu Feature
		/// </summary>
		public NextPageFeature()
			: base("View.PageNext", ResourcesMac.NavNext, Resources.StrNextPage, null, FeatureToolbarType.None)
		{
			Handler = NextPage;
		}

		/// <summary>
		/// Event handler assigned to 'NextPageButton'. It advances the current page by '1' when it is clicked.
		/// </summary>
		private void NextPage(Object sender, System.EventArgs e)
		{
			// No page check here; the Enabled bound keeps the command from running on the last
			// page.
			var docContext = AApplicationMac.Core.ActiveDocumentContext;
			if (docContext != null)
				docContext.NextPage();
		}

		public override bool Enabled
		{
			get
			{
				var docContext = AApplicationMac.Core.ActiveDocumentContext;
				if (docContext == null)
					return false;

				// Same bound as Last Page: enabled while the zero-based index is below Count - 1,
				// so it never steps past the final page.
				return (docContext.ActivePageIndex < docContext.Document.DocCatalog.Pages.Count - 1);
			}
			set
			{
				base.Enabled = value;
			}
		}
	}
}
