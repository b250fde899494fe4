using System;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.Util;
using Foundation;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common.User
{
    public class DocumentFlattenFeature : ADocumentFlattenFeature
    {
        #region Constructors
        /// <summary>
        /// Creates a new DocumentFlattenFeature.
        /// </summary>
        public DocumentFlattenFeature()
            : base("Document.Flatten", ResourcesMac.Flatten, global::Mirilix.Apple.Resources.Resources.StrFeatureFlatten)
        {
            ViewModel = new FlattenViewModel();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the flatten dialog for the active document.
        /// </summary>
        /// <param name="sender">The sender triggering the flatten. Not used.</param>
        /// <param name="e">The event args created by the stender. Not used.</param>
        protected override void Apply(object sender, EventArgs e)
        {
            try
            {
                // Does nothing when no document is open.
                IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
                if (context != null)
                {
                    // The view model receives the page count and the active page before the modal
                    // dialog runs, so the dialog can offer page ranges.
                    ViewModel.CurrentPageCount = AApplicationBase.Core.ActiveDocumentContext.Document.DocCatalog.Pages.Count;
                    ViewModel.CurrentPageIndex = AApplicationBase.Core.ActiveDocumentContext.ActivePageIndex;
                    FlattenDialog dialog = new FlattenDialog(global::Mirilix.Apple.Resources.Resources.FlattenMarkups, ViewModel);
                    dialog.RunModal();

                    //Clear the active markup
                    Refresh(context);
                }
            }
            catch (Exception ex)
            {
                // Errors are reported rather than propagated back into the feature handler.
                PDFUtil.Report.Err(ex);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The FlattenViewModel being used on the current popup.
        /// </summary>
        public FlattenViewModel ViewModel { get; private set; }
        #endregion
    }
}
