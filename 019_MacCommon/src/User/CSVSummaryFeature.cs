/*
 * Registers CreateSummary as this feature's handler. When it runs and CanCreateSummary allows it,
 * it builds a CSV summary view model seeded with the active document's page count and active page
 * index. It then shows that view model in a modal dialog.
 */
using System;
using PlatformCommon;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.PDF.ExtractionEngines.Text;
using Mirilix.Core.PDF.Filters;

namespace Mac.Common.User
{
    public class CSVSummaryFeature : SummaryFeature
    {
        public CSVSummaryFeature(string pKey, string pImagePath, string pDisplayString) : base(pKey, pImagePath, pDisplayString)
        {
                Handler = CreateSummary;
        }

        public CSVSummaryViewModel ViewModel { get; set; }
        public void CreateSummary(object sender, EventArgs e)
        {
            if (!CanCreateSummary())
            {
                    return;
            }
            // A new view model replaces the previous one on each run and stays in ViewModel after
            // RunModal returns.
            ViewModel = new CSVSummaryViewModel(new MacSummaryDialogService())
            {
                    CurrentPageCount = AApplicationBase.Core.ActiveDocumentContext.Document.DocCatalog.Pages.Count,
                    CurrentPageIndex = AApplicationBase.Core.ActiveDocumentContext.ActivePageIndex
            };
            var dialog = new CSVSummaryDialog(Resources.StrCsvSummary, ViewModel);
            dialog.RunModal();
        }
    }
}
