using System;
using Mirilix.PDF.Util;
using Mac.Common.Application;
using Mirilix.PDF;
using static Mirilix.PDF.Page;
using Mirilix.Apple.Resources;

namespace Mac.Common
{
	/// <summary>
	/// Dialog for File > New: creates a document of as many blank pages, of the size the user
	/// enters, as asked for; the new document becomes the active one.
	/// </summary>
	public class CreateNewDocumentDialog : InsertPageBaseDialog
	{
		public CreateNewDocumentDialog () : base (Resources.StrNewDocument)
		{
		}

		public override void OkPressed ()
		{
			// Nothing is created and the dialog stays open when the fields do not validate.
			if (ValidateFields ()) {
				Close ();
				try {
					Document = Mirilix.Framework.Redline.Core.Documents.CreateNewDocument (Resources.StrNewDocument + ".pdf", true);
					Document.DocCatalog.Pages.Insert (0, GetWidthInInches (), GetHeightInInches (), (int)PageCountField.GetValue (), (PageStyleEnum)APreferences.Keg.DefaultPageStyle);
				} catch (Exception e) {
					PDFUtil.Report.Err (e);
					return;
				}

				var context = AApplicationMac.Core.ActiveDocumentContext;
				if (context != null && context.Document == Document)
					AApplicationMac.Core.PagesChanged (context, 0, true);
			}
		}
	}
}
