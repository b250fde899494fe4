/*
 * Builds a CompareDocumentsViewModel from the state of the application's active document.
 * GetViewModel creates one CompareDocsServiceAPI and passes that same instance to the page
 * rasterizer, the comparison engine, both page-range view models and the final view model, so they
 * all work through one shared service object. SaveRemoteDocumentAs is handed to that API as a
 * delegate for writing a remote document to a path.
 */
using System;
using System.Collections.ObjectModel;
using Mirilix;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Remote;
using Mirilix.PDF.StudioResources;
using ValviDor.Model.Core;
using ValviDor.Model.PDF.Core;
using ValviDor.ViewModel.Core.CompareDocuments;
using ValviDor.ViewModel.Core.PageRange;
using Mirilix.Studio.Client.SDK;
using Mac.Common.Application;
using Mac.Common.CompareDocuments;

namespace Mac.Common
{
    public class CompareDocumentsViewModelBuilder
    {
        /// <summary>
        /// Read on every GetViewModel call (active document, active page, comparison settings,
        /// input manager), so each view model reflects the container's state at the moment it is
        /// built.
        /// </summary>
        private readonly AApplicationMac _container;

        public CompareDocumentsViewModelBuilder(AApplicationMac pContainer)
        {
            _container = pContainer;
        }

        /// <summary>
        /// Gets a compare documents view model for the active document.
        /// </summary>
        /// <returns></returns>
        public CompareDocumentsViewModel GetViewModel()
        {
            // The method group SaveRemoteDocumentAs becomes a callback that the API can invoke
            // later, after this method has returned.
            CompareDocsServiceAPI api = new CompareDocsServiceAPI(Mirilix.Framework.Redline.Core.Documents, UtilitiesFactory.Worker.CreateFileSourceFactory(), PDFFactory.Worker.CreatePDFGraphicsFactory(),
                new MainThreadInvoker(), AApplicationMac.Core.HandleOnPromptPassword,
                this.SaveRemoteDocumentAs,
                typeof(StudioRemoteDocument));
            // The constructor copies the names as they are now; documents opened afterwards are
            // not added to this collection by this code.
            ObservableCollection<string> documentNames = new ObservableCollection<string>(api.GetOpenDocumentNames());
            PageRasterizer rasterizer = new PageRasterizer(api);
            HistogramClouder clouder = new HistogramClouder(new RightHug(), new IslandChecker());
            CompareDocumentsEngine engine = new CompareDocumentsEngine(api, rasterizer, clouder, new CompareDocsExternalFeatureProvider(AApplicationMac.Core), AApplicationMac.Core.UnitsManager);
            // When there is no active document the path is the empty string, never null.
            string documentFilePath =_container.ActiveDocument == null ? string.Empty : _container.ActiveDocument.FileName;

            // The starting page index falls back to 0 when there is no active document context.
            // Only this old-document range also has FileName assigned; the new-document range gets
            // the path through its constructor alone.
            CompareDocsPageRangeViewModel oldDocPageRangeViewModel = new CompareDocsPageRangeViewModel(api, _container.ActiveDocumentContext?.ActivePage.Index ?? 0, documentFilePath)
            {
                FileName = documentFilePath
            };

            CompareDocsPageRangeViewModel newDocPageRangeViewModel = new CompareDocsPageRangeViewModel(api, _container.ActiveDocumentContext?.ActivePage.Index ?? 0, documentFilePath);

            var settings = _container.ComparisonSettingsManager;
            var selectInteraction = new SelectWindowInteraction(_container.InputManager);
            var pickInteraction = new PickPointsInteraction(_container.InputManager);
            return new CompareDocumentsViewModel(oldDocPageRangeViewModel, newDocPageRangeViewModel, documentNames, api, engine, settings, selectInteraction, pickInteraction);
        }

        /// <summary>
        /// Returns true only when the document's RemoteDocument is a StudioRemoteDocument with a
        /// non-null SessionDocument and the save finishes. A local or other remote document returns
        /// false. The two caught exception types also yield false, and any other exception reaches
        /// the caller.
        /// </summary>
        private bool SaveRemoteDocumentAs(Mirilix.PDF.Document pDoc, string pDest)
        {
            try
            {
                StudioRemoteDocument remoteDoc = pDoc.RemoteDocument as StudioRemoteDocument;

                if (remoteDoc != null && remoteDoc.SessionDocument != null)
                {
                    // GetAwaiter().GetResult() blocks the calling thread until SaveAs completes.
                    // It rethrows the task's original exception rather than an AggregateException,
                    // which is what allows the catch clauses below to match it.
                    remoteDoc.SessionDocument.SaveAs(pDest).ConfigureAwait(false).GetAwaiter().GetResult();
                    return true;
                }
            }
            catch(Mirilix.PDF.Remote.SessionDocumentExtensions.FailedToOpenRemoteDocumentException)
            {
                return false;
            }
            catch (Mirilix.PDF.Remote.SessionDocumentExtensions.FailedToSaveDocumentExeception)
            {
                return false;
            }
            return false;
        }
    }
}
