using System.Collections.Generic;
using Mirilix.Core.Application;
using EventsCore = Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Misc;
using PlatformCommon;

namespace PlatformCommon
{
    //C2CRB-1830 API Support
    public abstract class PlatformRedlineBase : Redline
    {
        public PlatformRedlineBase(IRedlineContainer pContainer) : base(pContainer)
        {
        }

        // register these events in the class responsible for creating the document in the UI thread

        // called by Canvas::Document
        public event Handler OnBeforeAnnotationsRebuild;
        public event HandlerDocumentString OnAnnotationsRebuild;
        public event HandlerDocumentContext OnDocumentContextScaleChange;
        public event Handler OnSuspendRefresh;
        public event Handler OnResumeRefresh;
        public event HandlerDocument OnDocumentRebuildEvent;
        public event Handler OnDocumentPropertiesUpdate;
        public event HandlerDocumentContext OnDocumentContextPageLayoutChanged;


        /// <summary>
        /// Hides the base Platform property and returns null when Redline.Core is not a
        /// PlatformRedlineBase.
        /// </summary>
        public new static PlatformRedlineBase Platform {
            get {
                return Mirilix.Framework.Redline.Core as PlatformRedlineBase;
            }
        }

        /// <summary>
        /// Null when there is no container or no active document context.
        /// </summary>
        public Document ActiveDocument {
            get {
                if (RedlineContainer == null)
                    return null;

                IDocumentContext pdfView = RedlineContainer.ActiveDocumentContext;
                if (pdfView != null)
                    return pdfView.Document;

                return null;
            }
        }

        // called by Canvas::DocumentView
        public void DoDocumentContextUpdate(DocumentContext pDocumentContext, bool pFollowing)
        {
            EventsCore.Dispatcher.RaiseDocumentContextUpdate(pDocumentContext, pFollowing);
        }

        public void DoBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            EventsCore.Dispatcher.RaiseBeforeDocumentContextPageSwitch(pDocumentContext);
        }

        // called by IDocumentContext
        public void DoDocumentContextScaleChange(DocumentContext pDocumentContext)
        {
            // Raised directly on this instance, whereas the page-switch and context-switch events
            // go through EventsCore.Dispatcher.
            if (OnDocumentContextScaleChange != null)
                OnDocumentContextScaleChange(pDocumentContext);
        }

        public void DoDocumentContextPageLayoutChanged(DocumentContext pDocumentContext)
        {
            if (OnDocumentContextPageLayoutChanged != null) {
                OnDocumentContextPageLayoutChanged(pDocumentContext);
            }
        }

        public void DoBeforeDocumentContextSwitch(DocumentContext pOldDocumentContext, DocumentContext pNewDocumentContext)
        {
            EventsCore.Dispatcher.RaiseBeforeDocumentContextSwitch(pOldDocumentContext, pNewDocumentContext);
        }

        // called by Platform in the UI thread
        public void DoOnBeforeAnnotationsRebuild()
        {
            if (OnBeforeAnnotationsRebuild != null)
                OnBeforeAnnotationsRebuild();
        }

        // called
        public void DoOnAnnotationsRebuild(Document pDocument, string pText)
        {
            if (OnAnnotationsRebuild != null)
                OnAnnotationsRebuild(pDocument, pText);
        }

        /// <summary>
        /// True while at least one suspension is outstanding; a negative counter reads as not
        /// suspended.
        /// </summary>
        public bool Suspended { get { return SuspendRefreshCounter > 0; } }

        // called elsewhere, at any time
        public void DoSuspendRefresh()
        {
            // While closing, neither suspend nor resume touches the counter, so a pair split
            // across the start of closing leaves the count unbalanced.
            if (IsClosing)
                return;

            // Suspensions nest: only the call taking the counter from 0 to 1 raises
            // OnSuspendRefresh, so three suspends followed by three resumes notify once on each
            // side.
            SuspendRefreshCounter++;
            if (SuspendRefreshCounter == 1)
                // call the suspend refresh routine only the first time.
                if (OnSuspendRefresh != null)
                    OnSuspendRefresh();
        }

        // called elsewhere, at any time
        public void DoResumeRefresh()
        {
            if (IsClosing)
                return;

            // The counter is not clamped, so an unmatched resume drives it below zero; every
            // resume at or below zero raises OnResumeRefresh, and a later suspend must first climb
            // back past zero before OnSuspendRefresh fires again.
            SuspendRefreshCounter--;
            if (SuspendRefreshCounter <= 0)
                if (OnResumeRefresh != null)
                    OnResumeRefresh();
        }

        //C2CRB-1830 API Support
        public void RebuildDocEvent(Document pDoc, string pText)
        {
            DocumentContext pDocCtx = AApplicationBase.Core.FindDocumentContext(pDoc);
            if (pDocCtx == null)
                return;

            //C2CRB-4342 Cache off the current selected annot
            Mirilix.PDF.Annotations.Annotation aAnn = pDocCtx.ActiveAnnotation;
            // The selection is kept by name rather than by object, since the rebuild replaces the
            // annotation objects; a null name is passed on when nothing was selected.
            string sNameID = null;
            if (aAnn != null)
                sNameID = aAnn.NameID;

            // The document is rebuilt before listeners are told, so handlers of
            // OnBeforeAnnotationsRebuild already see the rebuilt document.
            pDoc.Rebuild();

            DoOnBeforeAnnotationsRebuild();

            // The active and focused annotations still point at objects from before the rebuild
            // and are cleared before the display refresh.
            pDocCtx.ActiveAnnotation = null;
            pDocCtx.ClearFocusedAnnotation();

            // The refresh clears the selected annotations, so reselecting by name has to come
            // after it.
            RefreshDocument();  

            //C2CRB-4342 Reselect the right annot
            //SelectedAnnotations are cleared in the refresh, so set here
            pDocCtx.SelectAnnotationByName(sNameID);

            // Post Rebuild Work
            DoOnAnnotationsRebuild(pDoc, pText);

            // Raised last, after the selection is restored and the annotations-rebuild listeners
            // have run.
            if (OnDocumentRebuildEvent != null)
                OnDocumentRebuildEvent(pDoc);
        }

        public virtual void RebuildDocAnnotationsEvent(Document pDoc, string pText)
        {
            DocumentContext pDocCtx = AApplicationBase.Core.FindDocumentContext(pDoc);

            if (pDocCtx == null)
                return;

            //C2CRB-4342 Cache off the current selected annot
            Annotation aAnn = pDocCtx.ActiveAnnotation; 
            string sNameID = null;
            if (aAnn != null)
                sNameID = aAnn.NameID;

            // Sequences and status are reloaded from the catalog before the annotation list is
            // rebuilt from the text.
            pDoc.DocCatalog.ReloadSequences();
            pDoc.DocCatalog.ReloadStatus(); //Need to rebuild status to avoid exceptions in 2CV

            // The annotations are rebuilt from the text here, and the active and focused
            // annotation are reset only after listeners have been told.
            pDoc.Annotations.Rebuild(pText);

            //
            //  The Annotation list has been rebuilt, so the object pointer
            //        we used to hold the markup object and screen position
            //        that we're delayed writing text onto is no longer valid.
            //        so Null it up.
            //
            DoOnBeforeAnnotationsRebuild();

            pDocCtx.ActiveAnnotation = null;
            pDocCtx.ClearFocusedAnnotation();

            //C2CRB-4342 Reselect the right annot
            pDocCtx.SelectAnnotationByName(sNameID);
            
            DoOnAnnotationsRebuild(pDoc, pText);

            //Refresh the canvas
            AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas.Refresh();

            //Rebuild the Markup List
            AApplicationBase.Core.MarkupList.RebuildMarkupList(pDocCtx);
        }

        // RefreshDocument() is base class on RefreshDocument(bool)
        //
        // c1: (auto selected search document result, no widget selected).
        //		The Updated document gets picked up at the top of document drawing.
        //
        // c2: Specific Document only (req'd at timer).
        //		Targeted Document, have to look for Page in Document[] before drawing.
        //
        // c3: Specific Document w/ reset highlight of widget.
        //		Targeted Document, Have to look for Page in Document[] before drawing.
        //
        // c4: Specific Document but don't reset highlight of widget.
        //		Targeted Document.  Grab the Widget.
        //
        public void RefreshDocument()
        {
            // When there is no active document only the page-switch event is raised, because
            // RefreshDocument(Document) ignores null.
            RefreshDocument(ActiveDocument);
			//C2CRB-3300
            DoDocumentContextPageSwitch();
        }

        public void RefreshDocument(Document pDoc)
        {
            if (pDoc != null)
                RefreshDocument(pDoc, true);
        }

        public virtual void RefreshDocument(Document pDoc, bool pClearSearchResults)
        {
            AApplicationBase.Core.RefreshDocument(pDoc, pClearSearchResults);

            // refresh thumbnails
            if (pDoc == ActiveDocument)
            {
                // Only the active document gets its markup list rebuilt and its display refreshed;
                // other documents get just the core refresh above.
                IDocumentContext pdfView = AApplicationBase.Core.ActiveDocumentContext;
                AApplicationBase.Core.MarkupList.RebuildMarkupList(pdfView);
                // Passing false refreshes the display without unloading the cached pages.
                RefreshDocument(false);
            }
        }

        public virtual void RefreshDocument(bool pForceRefresh)
        {
            IDocumentContext pdfView = AApplicationBase.Core.ActiveDocumentContext;

            // A forced refresh unloads the pages of the active document so they are loaded again
            // on the next draw.
            if (pForceRefresh && pdfView != null)
                pdfView.Document.DocCatalog.Pages.Unload();

            AApplicationBase.Core.RefreshDocumentDisplay();
        }

        //C2CRB-3300
        public void DoDocumentContextPageSwitch()
        {
            if (IsClosing)
                return;

            IDocumentContext pdfView = AApplicationBase.Core.ActiveDocumentContext;
            EventsCore.Dispatcher.RaiseDocumentContextPageSwitch(pdfView);
        }

        public void RebuildDocInfoEvent(Document pDoc)
        {
            pDoc.DocumentInfo.ReloadList();
            DoDocumentPropertiesUpdate();
        }

        public void DoDocumentPropertiesUpdate()
        {
            if (IsClosing)
                return;

            if (OnDocumentPropertiesUpdate != null)
                OnDocumentPropertiesUpdate();
        }

        public virtual void DoViewRefresh(Document pDocument)
        {
            DocumentContext pdfView = AApplicationBase.Core.FindDocumentContext(pDocument);
            // FindDocumentContext may return null, and this line dereferences its result without a
            // check.
            pdfView.DocumentCanvas.Refresh();
        }

        //C2CRB-3300
        public void DoDocumentContextSettled(DocumentContext pDocumentContext)
        {
            if (IsClosing)
                return;

            // The settled event is handed to the main thread, so handlers run there rather than on
            // the caller's thread; IsClosing is checked only when the call is made, not when it
            // runs.
            Mirilix.Framework.Util.MainThreadInvoker.ExecuteOnMainThread(() => EventsCore.Dispatcher.RaiseDocumentContextSettled(pDocumentContext), false);
        }
    } // class
}
