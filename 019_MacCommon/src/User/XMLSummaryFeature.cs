/*
 * Provides a summary feature that opens the XML summary dialog for the active document. The
 * constructor routes the feature's Handler to CreateSummary. CreateSummary builds a fresh view
 * model seeded with the document's page count and active page index, then shows the dialog
 * modally.
 */
using System;
using Mirilix.PDF;
using Mirilix.Apple.Resources;
using PlatformCommon;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework;
using Mirilix.PDF.Util;

namespace Mac.Common.User
{
	public class XMLSummaryFeature : SummaryFeature
	{
		public XMLSummaryViewModel ViewModel
		{
			get;
			set;
		}

        public XMLSummaryFeature(string pKey, string pImagePath, string pDisplayString) : base(pKey, pImagePath, pDisplayString)
        {
			Handler = CreateSummary;
        }

		public void CreateSummary(object sender, EventArgs e) 
		{
		    // Returns without opening a dialog when the base class's CanCreateSummary check fails.
		    if (!CanCreateSummary()) return;

            var dialogService = new MacSummaryDialogService();

            // Each call replaces ViewModel with a new instance, so options are not carried over
            // from an earlier summary.
            ViewModel = new XMLSummaryViewModel(dialogService);
			ViewModel.CurrentPageCount = AApplicationBase.Core.ActiveDocumentContext.Document.DocCatalog.Pages.Count;
			ViewModel.CurrentPageIndex = AApplicationBase.Core.ActiveDocumentContext.ActivePageIndex;

            var dialog = new XMLSummaryDialog(Resources.StrXMLSummary, ViewModel);
			dialog.RunModal();
		}
	}
}
