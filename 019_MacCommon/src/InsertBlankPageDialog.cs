/*
 * Dialog that inserts blank pages of a user-chosen size and count after the active page. OkPressed
 * validates the fields, closes the dialog, inserts inside a transaction and reports errors. It
 * then notifies the application and moves to the first new page.
 */
using System;
using AppKit;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Util;
using Mac.Common;
using Mac.Common.Application;

using Mirilix.Framework.Views;

using Mirilix.PDF;
using static Mirilix.PDF.Page;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework.DocumentView;

namespace Mac.Common
{
	public class InsertBlankPageDialog : InsertPageBaseDialog
	{
		public InsertBlankPageDialog (IDocumentContext pContext) : base (Resources.StrInsertBlankPage)
		{
			DocumentContext = pContext;
		}

		public IDocumentContext DocumentContext {
			get;
			private set;
		}

		public override void OkPressed ()
		{
			if (ValidateFields ()) {
				// Invalid fields leave the dialog open and change nothing; on success the dialog
				// closes before the document is modified.
				Close ();
				DocumentContext.Document.TransactionStart (Resources.StrInsertBlankPage, DocTransRebuildEnum.NORMAL);
				try {
					// Width and height come in inches, and the count is the page-count field's
					// value cast to int.
					DocumentContext.Document.DocCatalog.Pages.Insert (DocumentContext.ActivePageIndex + 1,
						GetWidthInInches (), GetHeightInInches (), (int)PageCountField.GetValue (), (PageStyleEnum)APreferences.Keg.DefaultPageStyle);
				} catch (Exception e) {
					PDFUtil.Report.Err (e);
				} finally {
					DocumentContext.Document.TransactionEnd ();
				}
				AApplicationMac.Core.PagesChanged (DocumentContext, DocumentContext.ActivePageIndex + 1, true);
				// Runs even when Insert failed, because the exception is caught above.
				DocumentContext.ActivePageIndex = DocumentContext.ActivePageIndex + 1;
			}
		}
	}
}
