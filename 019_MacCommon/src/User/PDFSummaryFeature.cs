/*
 * When invoked and allowed by CanCreateSummary, builds a fresh view model for the active document,
 * seeds it with the page count and the active page index, and shows the summary dialog modally.
 */
using System;
using AppKit;
using Mirilix.Core.Framework.DocumentView;
using Mac.Common.Application;
using PlatformCommon;
using Mirilix.Apple.Resources;

namespace Mac.Common.User
{
    public class PDFSummaryFeature : SummaryFeature
    {
        public PDFSummaryFeature(string pKey, string pImagePath, string pDisplayString) : base(pKey, pImagePath, pDisplayString)
        {
            this.Handler = this.CreateSummary;
        }

        public PDFSummaryViewModel ViewModel { get; set; }

        public void CreateSummary(object sender, EventArgs e)
        {
            if(!this.CanCreateSummary())
            {
                return;
            }
            // Each run replaces the previous ViewModel, so options do not carry over between runs.
            this.ViewModel = new PDFSummaryViewModel(AApplicationBase.Core.ActiveDocumentContext.Document);
            this.ViewModel.CurrentPageCount = AApplicationBase.Core.ActiveDocumentContext.Document.DocCatalog.Pages.Count;
            this.ViewModel.CurrentPageIndex = AApplicationBase.Core.ActiveDocumentContext.ActivePageIndex;
            PDFSummaryDialog dialog = new PDFSummaryDialog(Resources.StrPdfSummary, this.ViewModel);
            dialog.RunModal();
        }
    }
}
