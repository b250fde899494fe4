/*
 * Asks for a page number and moves the given document context to that page. The trailing label
 * shows the total page count.
 */
using System;
using Mirilix.Apple.Resources;
using Mirilix.Framework.Views;
using CoreGraphics;

namespace Mac.Common
{
	public class GoToPageDialog : TextInputDialog
	{
		public GoToPageDialog(IDocumentContext pContext): base(Resources.StrGoToPage)
		{
			LeadingLabel.StringValue = Resources.StrPageColon;
			TrailingLabel.StringValue = Resources.StrOf + " " + pContext.Document.DocCatalog.Pages.Count;

			DocumentContext = pContext;

            DefaultButtonCell = OKButton.Cell;
        }

		private IDocumentContext DocumentContext { get; set; }
        protected override int LeadingLabelWidth => 40;
        protected override int TrailingLabelWidth => 100;

        public override void OkPressed()
        {
            // The dialog closes before the input is parsed.
            Close();

            int page;
            // Non-numeric input does nothing. Numbers are taken as one-based and passed
            // zero-based, so entering 3 requests page index 2. No range check happens here.
            if (Int32.TryParse(InputTextField.StringValue, out page))
            {
                DocumentContext.SetPage(page - 1, true);
            }
        }
	}
}
