/*
 * Inserts one blank page directly after the active page with the active page's size, without a
 * dialog, inside an undoable transaction. Insert errors are reported rather than thrown, and the
 * transaction always ends. The application is then told that pages changed, and the view moves to
 * the new page. It uses the same key, image and name as AddBlankPageDialogFeature.
 */
using System;


using Mirilix.Framework.Views;
using Mirilix.PDF;
using static Mirilix.PDF.Page;
using Mirilix.PDF.Util;

using Mac.Common;
using Mac.Common.Application;
using Mac.Common.User;

using Mirilix.Core.Framework.DocumentView;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;

namespace Mac.Common
{
	public class AddBlankPageFeature : Feature
	{
		public AddBlankPageFeature ()  : base ("Document.InsertBlankPage", ResourcesMac.DocumentInsertBlankPage, Resources.StrFeatureInsertBlankPage)
		{
		}

		protected override void FeatureHandler (object sender, EventArgs e)
		{
			IDocumentContext activeContext = AApplicationMac.Core.ActiveDocumentContext;

			if (activeContext == null)
				return;

			activeContext.Document.TransactionStart (Resources.StrInsertBlankPage, DocTransRebuildEnum.NORMAL);
			try {
				// Dividing by 72 turns point sizes into the inches Insert expects: 612×792 becomes
				// 8.5×11. The count is 1 and the style comes from the preferences.
				activeContext.Document.DocCatalog.Pages.Insert (activeContext.ActivePageIndex + 1,
					activeContext.ActivePage.Width / 72f, activeContext.ActivePage.Height / 72f, 1, (PageStyleEnum)APreferences.Keg.DefaultPageStyle);
			} catch (Exception exc) {
				PDFUtil.Report.Err (exc);
			} finally {
				activeContext.Document.TransactionEnd ();
			}
			// Runs even when Insert threw, because the exception is caught above.
			AApplicationMac.Core.PagesChanged (activeContext, activeContext.ActivePageIndex + 1, true);
			IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
			// Moves the active page to the inserted page, one past the page that was active.
			context.ActivePageIndex = context.ActivePageIndex + 1;
		}

		public override bool Enabled
		{
			get {return AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags != null && AApplicationMac.Core.ActiveAnnotationsStateProvider.DocSecurityFlags.CanAssembleOrEditDocument;}
		}
	}
}
