namespace PlatformCommon
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Mirilix.Core.Application;
    using Mirilix.Core.Application.EventsCore;
    using Mirilix.Core.Framework;
    using Mirilix.Core.Framework.DocumentView;
    using Mirilix.Core.Utilities;
    using Mirilix.Framework.Util;
    using Mirilix.Framework.View.Input;
    using Mirilix.PDF;
    using Mirilix.PDF.Annotations;
    using Mirilix.PDF.Security;
    using Mirilix.PDF.Util;
    using Timer = System.Timers.Timer;
    using Resources = Mirilix.Apple.Resources.Resources; //This is here so we don't have to write non-apple code to run the Resources file

    /// <summary>
    /// Class for erasing content from PDF pages.
    /// </summary>
    public class EraseContent : SelectPolyOrRectangleBase
    {
        private int _eraseID;
        private bool _cut;
        private IInputManager _inputManager;
        private IBBPasteboard _pasteboard;
        private Mirilix.PDF.Documents _documents;
        private ProgressDialogViewModel _progressVM;
        private Action _redrawCanvasAction;
        private Timer _progressTimer;

        /// <summary>
        /// Initializing constructor.
        /// </summary>
        /// <param name="pKey"></param>
        /// <param name="pCut"></param>
        /// <param name="pInputManager"></param>
        /// <param name="pPasteboard"></param>
        /// <param name="pDocs"></param>
        /// <param name="pActiveContext"></param>
        public EraseContent(string pKey, bool pCut, IInputManager pInputManager, IBBPasteboard pPasteboard,
                   Mirilix.PDF.Documents pDocs, IDocumentContextCore pActiveContext, Action pRedrawCanvasAction,
                   IEvents pEvents) : base(pKey)
        {
            _inputManager = pInputManager;
            _cut = pCut;
            _pasteboard = pPasteboard;
            _documents = pDocs;
            CurrentDocumentContext = pActiveContext;
            _redrawCanvasAction = pRedrawCanvasAction;

            if (pEvents != null)
            {
                // Keeps CurrentDocumentContext pointing at whichever document becomes active.
                pEvents.GetEvent<DocumentContextSwitch>().Subscribe(DocumentContextSwitch);
            }

            _progressTimer = new Timer();
            _progressTimer.Interval = 1000.0;
            _progressTimer.Elapsed += _progressTimer_Elapsed;
            _progressTimer.AutoReset = false;
        }

        public IDocumentContextCore CurrentDocumentContext { get; private set; }

        /// <summary>
        /// Validate if the user's security settings allow erasing.
        /// </summary>
        /// <param name="pDocSecurityFlags"></param>
        /// <returns></returns>
        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            return pDocSecurityFlags.CanEdit;
        }

        /// <summary>
        /// Allow or deny the user from selelcting an existing markup.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        /// <summary>
        /// Under some conditions the markup summary shouldn't show the selection after pasting. If cutting with sticky interaction mode on the pasted markup will still be selected.
        /// </summary>
        public override bool SelectMarkupAfterPaste
        {
            // The pasted markup stays unselected only when cutting with sticky interaction mode
            // on.
            get { return !_cut || !_inputManager.StickyInteractionMode; }
        }

        /// <summary>
        /// Allow or deny concave polylines from being created.
        /// </summary>
        protected override bool AllowSelfIntersection
        {
            get { return false; }
        }

        /// <summary>
        /// Get the input tool cursor.
        /// </summary>
        public override ICursor Cursor
        {
            get { return GetCursor(CursorEnum.Crosshair); }
        }

        public void DocumentContextSwitch(DocumentContextSwitchEventArgs pDocumentContext)
        {
            CurrentDocumentContext = pDocumentContext.DocumentContext;
        }

        private void _progressTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _progressTimer.Enabled = false;

            IProgressDialogPolicy pProgressDialogPolicy = _inputManager.CreateProgressDialogPolicy();
            pProgressDialogPolicy.ShowProgressDialog(_progressVM);
        }

        /// <summary>
        /// Several operations can report progress through the shared document collection; only
        /// events carrying this erase's ID move this dialog.
        /// </summary>
        private void Documents_OnProgressLoad(Mirilix.PDF.Page pPage, float pProgress, int pProgressID)
        {
            if (_progressVM != null && pProgressID == _eraseID)
            {
                _progressVM.Increment = pProgress;
            }
        }

        /// <summary>
        /// Erases and/or cuts the content within the user's drawn polygon.
        /// </summary>
        /// <param name="pPDFPoints"></param>
        protected override void CompleteCreation(List<PolyPointItem> pPDFPoints)
        {
            // The document and page are captured now so the cancel command and background work act
            // on them even if the active context switches later.
            Document doc = CurrentDocumentContext.Document;
            Mirilix.PDF.Page page = CurrentDocumentContext.ActivePage;

            if (!doc.DocSecurityFlags.CanEdit) { return; }

            // A fresh ID per erase keeps progress from an earlier erase out of this dialog.
            _eraseID = (int)UniqueID.Get();

            List<Mirilix.Core.Graphics.BBPointF> points = GraphicUtil.FlattenCurve(pPDFPoints);

            _progressVM = new ProgressDialogViewModel();
            _progressVM.Message = Resources.StrErasingContent;

            // Cancelling stops drawing early; content already erased stays erased.
            _progressVM.CancelPressedProgressDialogCommand = new Mirilix.Core.Framework.RelayCommand(obj =>
            {
                // Ends the erase early, already erased contents will remain erased.
                page.AbortDrawing(true);

                FinishedErasing(doc);
                CurrentDocumentContext.DocumentCanvas.Repaint();
            }, _progressVM);

            // Subscribed before the work starts so no progress from this erase is missed;
            // FinishedErasing unsubscribes.
            doc.Documents.OnProgressLoad += Documents_OnProgressLoad;

            Task.Factory.StartNew(() =>
            {
                EraseOrCut(doc, page, points, _progressVM);
            });

            LaunchProgressDialog();
        }

        /// <summary>
        /// If the erase already finished, the timer is not started and no dialog appears.
        /// </summary>
        private void LaunchProgressDialog()
        {
            // Only launch a progress dialog if the erase hasn't already finished
            if(!_progressVM.Finished)
            {
                _progressTimer.Enabled = true;
            }
        }

        private void FinishedErasing(Mirilix.PDF.Document pDoc)
        {
            pDoc.Documents.OnProgressLoad -= Documents_OnProgressLoad;
            // Clears the drawn outline so the tool is ready for the next shape.
            PDFVerts.Clear();
            Panning = false;
        }

        private void EraseOrCut(Mirilix.PDF.Document pDoc, Mirilix.PDF.Page pPage, List<Mirilix.Core.Graphics.BBPointF> pPoints, ProgressDialogViewModel pProgressViewModel)
        {
            // The bounding box of the flattened outline limits the copied snapshot when cutting.
            Mirilix.Core.Graphics.BBRectangleF bbbounds = GraphicUtil.FindBoundingBoxPoints(pPoints);

            bool locked = false;
            bool success = false;

            try
            {
                // Every path ends this transaction: it is committed on success and cancelled
                // otherwise, including early returns and exceptions.
                pDoc.TransactionStart(Resources.StrEraseContent, DocTransRebuildEnum.RebuildStyleAnnotationAndCache, null);
                // The lock is released in finally only if it was taken, so a failed lock skips
                // work and just cancels the transaction.
                locked = pDoc.Pages.PriorityLockEnter(1f, pPage, true);

                if (locked)
                {
                    if (_cut)
                    {
                        pProgressViewModel.Message = Resources.StrCopyingContent;

                        // The pasteboard will copy the erased content
                        // The algorithm here: copy selected page, add the erase markup on it,
                        // and clip all content from the page that is selected
                        Mirilix.PDF.Document cutDoc = _documents.CreateTempDocument("temp.pdf");
                        List<int> lPages = new List<int>();
                        lPages.Add(pPage.Index);
                        // The whole page is copied into a temporary document, so the stamp can
                        // clip the copy without touching the original page.
                        cutDoc.DocCatalog.Pages.Insert(0, pDoc, lPages, false, false, false, false, false, -1, true);

                        Mirilix.PDF.Page pageInCopiedDoc = cutDoc.DocCatalog.Pages[0];

                        AnnotationBRXStamp brxStamp = pageInCopiedDoc.Annotations.Add(AnnotationTypeEnu.BRXStamp) as AnnotationBRXStamp;
                        brxStamp.Snapshot = true;

                        // Clear the content in this copied document.
                        //   This will activate the progress dialog for snapshots
                        if (!brxStamp.SetPageAsStamp(pageInCopiedDoc, bbbounds, pPoints, true, _eraseID, true))
                        {
                            success = false;
                            return;
                        }

                        BBCopyItem copyItem = new BBCopyItem(pPage, bbbounds);
                        copyItem.AddItem(brxStamp, brxStamp.RectangleF);

                        copyItem.StoreGlobalResources();
                        SetVector(copyItem);
                    }

                    // A cancel during copying skips the erase itself, so a cut leaves the page
                    // unchanged.
                    if (!pProgressViewModel.UserCancelled)
                    {
                        pProgressViewModel.Message = Resources.StrErasingContent;
                        success = pPage.EraseContent(pPoints, _eraseID);
                    }
                }
            }
            finally
            {
                if (locked){ pDoc.Pages.PriorityLockExit(1f); }

                // Marked finished before cleanup so LaunchProgressDialog won't start the timer if
                // the work finished first.
                pProgressViewModel.Finished = true;
                FinishedErasing(pDoc);

                if (_redrawCanvasAction != null)
                    _redrawCanvasAction();

                if (success) { pDoc.TransactionEnd(); }
                else         { pDoc.TransactionCancelInvoke(new MainThreadInvoker()); }
            }
        }

        private void SetVector(BBCopyItem pCPI)
        {
            // The pasteboard is written on the main thread; the copy item is serialised and stored
            // under its type name.
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                byte[] item = PlatformCommonUtilities.ObjectToByteArray(pCPI);

                Dictionary<string, byte[]> itemList = new Dictionary<string, byte[]>();
                itemList.Add(typeof(BBCopyItem).ToString(), item);
                _pasteboard.AddItems(itemList, null);

            }, false);
        }
    }
}
