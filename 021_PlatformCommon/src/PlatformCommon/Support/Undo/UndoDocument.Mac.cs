using Mirilix.Apple.Resources;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Support.Undo.Recovery;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Util;

using System;
using System.Collections.Generic;
using System.Linq;

namespace PlatformCommon.Support.Undo
{
    /// <summary>
    /// A class that manages the undo and redo of a specific document.
    /// 
    /// Platform Specific:
    /// MacOs/iOs
    /// </summary>
    public class UndoDocument : IUndoDocument
    {
        #region Private Fields

        /// <summary>
        /// The list of items to undo.
        /// </summary>
        private List<UndoItem> m_oUndoList;

        /// <summary>
        /// The list of items to redo.
        /// </summary>
        private List<UndoItem> m_oRedoList;

        /// <summary>
        /// Attempting to determine if we are currently performing an undo or a redo action.
        /// </summary>
        private bool m_bInUndoRedo;

        /// <summary>
        /// The document on which this undo class is based.
        /// </summary>
        private Document m_oDoc;

        /// <summary>
        /// Attempting to recover the document in case we run into an issue.
        /// </summary>
        private RecoverDocument m_oRecoverDocument;

        /// <summary>
        /// Can we undo.
        /// </summary>
        private bool m_bCanUndo;

        /// <summary>
        /// Can we redo; set only when the redo list holds at least one visible transaction.
        /// </summary>
        private bool m_bCanRedo;

        /// <summary>
        /// Set while an entry from the history list is being applied so that CheckCanUndoRedo
        /// defers its recount until the whole jump is done.
        /// </summary>
        private bool m_bInUndoRedoEvent;

        #endregion
        #region Constructors

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="pDocument">The document to undo/redo.</param>
        internal UndoDocument(Document pDocument)
        {
            m_bCanUndo = false;
            m_bCanRedo = false;
            m_bInUndoRedoEvent = false;
            m_oDoc       = pDocument;
            m_oUndoList  = new List<UndoItem>();
            m_oRedoList  = new List<UndoItem>();
            m_bInUndoRedo = false;
            m_oRecoverDocument = null;
        }

        #endregion
        #region Public Functions

        /// <summary>
        /// Attaches a Recover Document to this UndoDocument.
        /// </summary>
        /// <param name="pRecoverDocument">The document being recovered.</param>
        public void RecoverDocumentAttach(RecoverDocument pRecoverDocument)
        {
            m_oRecoverDocument = pRecoverDocument;
        }

        #endregion
        #region Propertes

        /// <summary>
        /// Gets the document associated with this UnoDocument.
        /// </summary>
        public Document Document
        {
            get { return m_oDoc; }
        }

        /// <summary>
        /// Gets the number of items to undo in the undo queue.
        /// </summary>
        internal Int32 UndoCount
        {
            get { return m_oUndoList.Count; }
        }

        /// <summary>
        /// Gets the number of items to redo in the redo queue.
        /// </summary>
        internal Int32 RedoCount
        {
            get { return m_oRedoList.Count; }
        }

        /// <summary>
        /// True when at least one undo entry is visible.
        /// </summary>
        internal Boolean CanUndo
        {
            get
            {
                return m_bCanUndo;
            }
        }
        
        internal Boolean CanRedo
        {
            get
            {
                return m_bCanRedo;
            }
        }

        /// <summary>
        /// Gets the list of undo items.
        /// </summary>
        internal List<UndoItem> UndoItems
        {
            get { return m_oUndoList; }
        }

        /// <summary>
        /// Gets the list of redo items.
        /// </summary>
        internal List<UndoItem> RedoItems
        {
            get 
            {
                return m_oRedoList;
            }
        }


        #endregion
        #region Private Functions

        /// <summary>
        /// Recomputes the flags: undo or redo is possible only when its list holds at least one
        /// visible transaction, because invisible entries are only ever applied together with a
        /// visible one.
        /// </summary>
        private void CheckCanUndoRedo()
        {
            if(m_bInUndoRedoEvent)
            {
                return;
            }


            m_bCanUndo = false;
            m_bCanRedo = false;

            if (m_oUndoList.Count > 0)
            {
                foreach (UndoItem t in m_oUndoList)
                {
                    if (t.DocumentTransaction.Visible)
                    {
                        m_bCanUndo = true;
                        break;
                    }
                }
            }

            if (m_oRedoList.Count > 0)
            {
                foreach (UndoItem t in m_oRedoList)
                {
                    if (t.DocumentTransaction.Visible)
                    {
                        m_bCanRedo = true;
                        break;
                    }
                }
            }
        }

#pragma warning disable 618

        /// <summary>
        /// Handles a click on a history entry: every entry above it on the chosen stack is applied
        /// first, then the entry itself, so the document lands exactly at that point in the
        /// history.
        /// </summary>
        internal void UndoRedoItemClickHandler(Object sender)
        {
			try
			{
				m_bInUndoRedoEvent = true;
                UndoItem oUndoItem = sender as UndoItem;
                if(oUndoItem == null)
                {
                    return;
                }

                // Rebuild flags from all steps are OR-ed together so the views are rebuilt once at
                // the end rather than after every step.
                DocTransRebuildEnum i_eDocTansRebuild = DocTransRebuildEnum.Nothing;

                //Undo
                if(m_oUndoList.Contains(oUndoItem))
                {
                    bool bLoaded = false;

                    try
                    {
                        // Screen refresh is suspended while many steps run and resumed in finally,
                        // even when a step throws.
                        PlatformRedlineBase.Platform.DoSuspendRefresh();

                        m_oDoc.IsInUndoRedo = true;

                        // Background annotation loading is cancelled before the document changes
                        // and restarted afterwards, in finally if the normal path did not reach
                        // it.
                        Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc);

                        while(m_oUndoList.Count > 0 && m_oUndoList[m_oUndoList.Count - 1] != oUndoItem)
                        {
                            DocTransRebuildEnum eDocRebuild = UndoInternal();
                            // A full certification rebuild is run right away for that step rather
                            // than being merged into the flags.
                            if(eDocRebuild == DocTransRebuildEnum.FullCertification)
                            {
                                m_oDoc.SecurityTransactionEventRebuild(true);
                            }
                            else
                            {
                                i_eDocTansRebuild |= eDocRebuild;
                            }
                        }
                        // Applied only if the loop stopped on the chosen entry, not when it
                        // emptied the list.
                        if(m_oUndoList.Count > 0 && m_oUndoList[m_oUndoList.Count - 1] == oUndoItem)
                        {
                            i_eDocTansRebuild |= UndoInternal();
                        }

                        bLoaded = Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);

                        RebuildDocument(i_eDocTansRebuild, true, Resources.StrUndo);
                    }
                    finally
                    {
                        if (!bLoaded)
                        {
                            Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);
                        }

                        PlatformRedlineBase.Platform.DoResumeRefresh();
                    }
                }
                //Redo
                else if(m_oRedoList.Contains(oUndoItem))
                {
                    bool bLoaded = false;

                    try
                    {
                        PlatformRedlineBase.Platform.DoSuspendRefresh();

                        m_oDoc.IsInUndoRedo = true;
                        Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc);

                        while(m_oRedoList.Count > 0 && m_oRedoList[m_oRedoList.Count - 1] != oUndoItem)
                        {
                            DocTransRebuildEnum eDocRebuild = RedoInternal();
                            if(eDocRebuild == DocTransRebuildEnum.FullCertification)
                            {
                                m_oDoc.SecurityTransactionEventRebuild(false);
                            }
                            else
                            {
                                i_eDocTansRebuild |= eDocRebuild;
                            }
                        }

                        if(m_oRedoList.Count > 0 && m_oRedoList[m_oRedoList.Count - 1] == oUndoItem)
                        {
                            i_eDocTansRebuild |= RedoInternal();
                        }

                        //Move the redo forward if the current doc trans is not visible
                        while (m_oRedoList.Count > 0 && !m_oRedoList[m_oRedoList.Count - 1].DocumentTransaction.Visible)
                        {
                            i_eDocTansRebuild |= RedoInternal();
                        }

                        bLoaded = Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);

                        RebuildDocument(i_eDocTansRebuild, false, Resources.StrRedo);
                    }
                    finally
                    {
                        if (!bLoaded)
                        {
                            Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);
                        }

                        PlatformRedlineBase.Platform.DoResumeRefresh();
                    }

                }
            }
            finally
            {
                // CheckCanUndoRedo returns early while m_bInUndoRedoEvent is set, so the flag has
                // to be cleared before the flags are recounted here.
                m_oDoc.IsInUndoRedo = false;
                
                m_bInUndoRedoEvent = false;
                CheckCanUndoRedo();

                PlatformRedlineBase.Platform.DoViewRefresh(m_oDoc);
            }

        }




        /// <summary>
        /// Trigger side-effects of a document change that were not trigger by the undo/redo itself.
        /// It is assumed that the undo/redo has already been performing in this function.
        /// </summary>
        /// <param name="pDocTransRebuildEnum">The type of re-build that needs to be done on the document.</param>
        /// <param name="pIsUndo">Are we doing an undo.</param>
        private void RebuildDocument(DocTransRebuildEnum pDocTransRebuildEnum, Boolean pIsUndo, String pText)
        {
            // A full document rebuild also covers annotations, so an annotation-only redraw is
            // skipped when both are requested.
            if((pDocTransRebuildEnum & DocTransRebuildEnum.DocContentCorrRendAnnot) == DocTransRebuildEnum.DocContentCorrRendAnnot)
            {
                PlatformRedlineBase.Platform.RebuildDocEvent(m_oDoc, pText);
            }
            else if((pDocTransRebuildEnum & DocTransRebuildEnum.RedrawAnnotations) == DocTransRebuildEnum.RedrawAnnotations)
            {
                PlatformRedlineBase.Platform.RebuildDocAnnotationsEvent(m_oDoc, pText);
            }

            if((pDocTransRebuildEnum & DocTransRebuildEnum.DocInfoMetadata) == DocTransRebuildEnum.DocInfoMetadata)
            {
                PlatformRedlineBase.Platform.RebuildDocInfoEvent(m_oDoc);
            }

            if((pDocTransRebuildEnum & DocTransRebuildEnum.BookmarksOutline) == DocTransRebuildEnum.BookmarksOutline)
            {
                RebuildOutline();
            }

            if((pDocTransRebuildEnum & DocTransRebuildEnum.FullCertification) == DocTransRebuildEnum.FullCertification)
            {
                m_oDoc.SecurityTransactionEventRebuild(pIsUndo);
            }

            if((pDocTransRebuildEnum & DocTransRebuildEnum.StateModels) == DocTransRebuildEnum.StateModels)
            {
                m_oDoc.ResetStateModels();
            }

            // Called after every undo or redo, even when no rebuild flag is set.
            m_oDoc.DoDirtyUpdate(false);
        }


        /// <summary>
        /// Rebuilds the outline.
        /// </summary>
        private void RebuildOutline()
        {
            m_oDoc.DocCatalog.ReloadOutline();

			AApplicationBase.Core.RebuildBookmarksOutline(m_oDoc.DocCatalog.Outline);
        }

        #endregion
        #region Undo/Redo

        /// <summary>
        /// Initiates a redo action on the document.
        /// </summary>
        /// <param name="pDocTrans">The document transaction to undo/redo.</param>
        public void AddUndoRecover(DocumentTransaction pDocTrans)
        {
            // A recovered transaction is inserted at the bottom of the redo stack, so transactions
            // recovered in order are redone in that order.
            if (pDocTrans != null)
            {
                UndoItem oItem = new UndoItem(this, pDocTrans);

                m_bCanRedo |= pDocTrans.Visible;
                m_oRedoList.Insert(0, oItem);
            }
        }

        /// <summary>
        /// Adds an undo to track the document changes.
        /// </summary>
        /// <param name="pDocTrans">The document transaction.</param>
        internal bool AddUndo(DocumentTransaction pDocTrans)
        {
            // Transactions produced while an undo or redo is running are not recorded, since they
            // come from replaying history.
            if (m_bInUndoRedo) return false;

            if (pDocTrans != null)
            {
                UndoItem oItem = new UndoItem(this, pDocTrans);

                // The first entry is always made visible, so there is always something the user
                // can undo back to.
                if (m_oUndoList.Count == 0)
                {
                    oItem.ForceVisible();
                }

                m_oUndoList.Add(oItem);

                m_bCanUndo |= oItem.DocumentTransaction.Visible;

                // clear redo
                m_oRedoList.Clear();
                m_oDoc.SecurityTransactionEventClear(true);
                m_bCanRedo = false;

                if (m_oRecoverDocument != null)
                {
                    m_oRecoverDocument.AddUndo(oItem);
                }

                MainThreadInvoker.ExecuteInvokeOnMainThread(
                    () =>
                    {
                        AApplicationBase.Core.RefreshDisplay();
                    }
                );
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Initiates a undo action on all document actions that make up the First/Current Operation.
        /// </summary>
        /// <returns>True if any actions were undone.  Otherwise, false.</returns>
        public bool UndoAll()
        {
            // Jumping to the oldest entry undoes everything; with an empty list the handler gets
            // null and does nothing, yet true is still returned.
            var oFirst = m_oUndoList.FirstOrDefault();
            UndoRedoItemClickHandler(oFirst);
            return true;
        }


        /// <summary>
        /// Initiates a undo action on the last document transaction.
        /// It will then continue to undo the last document transaction until
        /// there is nothing left to undo or one of the document transaction set
        /// properties (Redline.DocumentTransaction.Visible) is set to true.
        /// </summary>
        /// <returns>True if a undo was performance.  Otherwise false.</returns>
        public bool Undo()
        {
            if (m_bInUndoRedo) return false;

            try
            {
                bool bLoaded = false;

                try
                {
                    m_oDoc.IsInUndoRedo = true;
                    Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc);
                    DocTransRebuildEnum eRebuildDoc = DocTransRebuildEnum.Nothing;
                    // Undoes invisible transactions one by one until a visible one has been
                    // undone, so a single user action may span several transactions.
                    while (m_oUndoList.Count > 0)
                    {
                        UndoItem oUndoItem = m_oUndoList[m_oUndoList.Count - 1];

                        eRebuildDoc |= UndoInternal();

                        if (oUndoItem.DocumentTransaction.Visible) break;
                    }

                    bLoaded = Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);

                    RebuildDocument(eRebuildDoc, true, Resources.StrUndo);
                }
                finally
                {
                    if (!bLoaded)
                    {
                        Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);
                    }

                    m_oDoc.IsInUndoRedo = false;
                }
                CheckCanUndoRedo();
                return true;
            }
            catch (System.Exception Ex)
            {
                PDFUtil.Report.Err(Ex);
            }

            //Return false if the undo failed.
            return false;
        }

        /// <summary>
        /// Takes a previous doc trans and undo's it.
        /// </summary>
        private DocTransRebuildEnum UndoInternal()
        {
            DocTransRebuildEnum eRebuildDoc = DocTransRebuildEnum.Nothing;
            // Reentrancy guard: a transaction whose undo triggers another undo or a new AddUndo is
            // neither nested nor recorded.
            if (m_bInUndoRedo) return eRebuildDoc;
            m_bInUndoRedo = true;
            try
            {
                if (m_oUndoList.Count > 0)
                {
                    int iIndex = m_oUndoList.Count - 1;
                    UndoItem oItem = m_oUndoList[iIndex];
                    m_oUndoList.RemoveAt(iIndex);

                    //We will have to rebuild the docProps, outline, and document even if only one item needs to be rebuilt.
                    eRebuildDoc = eRebuildDoc | oItem.Undo();

                    m_oRedoList.Add(oItem);

                    if (m_oRecoverDocument != null)
                    {
                        m_oRecoverDocument.Undo();
                    }
                }
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                m_bInUndoRedo = false;
            }

            return eRebuildDoc;
        }

        /// <summary>
        /// Performs a redo action on the last document transaction undone.
        /// It will continue to perform a redo on all previous document 
        /// transactions undone as long as the document transaction set
        /// properties (Redline.DocumentTransaction.Visible) is set to true.
        /// </summary>
        public bool Redo()
        {
            if (m_bInUndoRedo) return false;

            try
            {
                bool bLoaded = false;

                try
                {
                    m_oDoc.IsInUndoRedo = true;
                    Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc);
                    DocTransRebuildEnum eRebuildDoc = DocTransRebuildEnum.Nothing;
                    while (m_oRedoList.Count > 0)
                    {
                        eRebuildDoc |= RedoInternal();

                        // Stops once the next item to redo is visible, so the invisible
                        // transactions that followed the last visible one are redone with it.
                        if (m_oRedoList.Count > 0)
                        {
                            UndoItem oUndoItem = m_oRedoList[m_oRedoList.Count - 1];
                            if (oUndoItem.DocumentTransaction.Visible) break;
                        }
                    }

                    bLoaded = Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);

                    RebuildDocument(eRebuildDoc, false, Resources.StrRedo);
                }
                finally
                {
                    if (!bLoaded)
                    {
                        Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);
                    }

                    m_oDoc.IsInUndoRedo = false;
                }

                CheckCanUndoRedo();
                return true;
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

            //Return false if the redo failed.
            return false;
        }

        /// <summary>
        /// Takes a previous doc trans and redo's it.
        /// </summary>
        private DocTransRebuildEnum RedoInternal()
        {
            DocTransRebuildEnum eRebuildDoc = DocTransRebuildEnum.Nothing;
            if (m_bInUndoRedo) return eRebuildDoc;
            m_bInUndoRedo = true;
            try
            {
                if (m_oRedoList.Count > 0)
                {
                    UndoItem oItem = m_oRedoList[m_oRedoList.Count - 1];
                    m_oRedoList.RemoveAt(m_oRedoList.Count - 1);

                    //We  can get a bit more performance sometimes since we don't always have to rebuild everything.
                    eRebuildDoc = eRebuildDoc | oItem.Redo();

                    m_oUndoList.Add(oItem);

                    if (m_oRecoverDocument != null)
                    {
                        m_oRecoverDocument.Redo();
                    }

                    // This recount is skipped while a history entry is being applied because
                    // m_bInUndoRedoEvent is set.
                    CheckCanUndoRedo();
                }
            }
            catch (System.Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                m_bInUndoRedo = false;
            }

            return eRebuildDoc;
        }

        /// <summary>
        /// Clears all Undo's and Redo's.
        /// </summary>
        internal void Clear()
        {
            try
            {
                foreach (UndoItem oItem in m_oRedoList)
                {

                    oItem.Close();
                }

                foreach (UndoItem oItem in m_oUndoList)
                {

                    oItem.Close();
                }

            }
            catch
            {
            }
            m_oRedoList.Clear();
            m_oUndoList.Clear();
            m_oDoc.SecurityTransactionEventClear(false);
            CheckCanUndoRedo();
        }

        /// <summary>
        /// Document has been saved.
        /// </summary>
        internal void DocumentSaved()
        {
            if (m_oRecoverDocument != null)
            {
                m_oRecoverDocument.DocumentSaved();
            }
            Clear(); 
            CheckCanUndoRedo();
        }

        /// <summary>
        /// Document close notification.
        /// </summary>
        internal void DocumentClose()
        {
            if (m_oRecoverDocument != null)
            {
                m_oRecoverDocument.DocumentClose();
            }
            m_oRecoverDocument = null;

            // dispose of the undo/redo item
            m_oDoc = null;
            if (m_oRedoList != null && m_oRedoList.Count > 0)
            {
                foreach (UndoItem oItem in m_oRedoList)
                {
                    oItem.Close();
                }
            }
            m_oRedoList.Clear();
            m_oRedoList = null;
            if (m_oUndoList != null && m_oUndoList.Count > 0)
            {
                foreach (UndoItem oItem in m_oUndoList)
                {
                    oItem.Close();
                }
            }
            m_oUndoList.Clear();
            m_oUndoList = null;
        }

        #endregion
    }

#pragma warning restore


    /// <summary>
    /// Provides a class to keep track of information required to perform an undo action.
    /// 
    /// Platform Specific:
    /// iOS/Mac
    /// </summary>
    public class UndoItem : IUndoItem
    {
        #region Private Fields

        /// <summary>
        /// The undo document class.
        /// </summary>
        protected UndoDocument m_oUndoDocument;

        /// <summary>
        /// The Redline.DocumentTransaction associated with this document.
        /// </summary>
        private DocumentTransaction m_oDocTrans;

        #endregion

        #region Constructors

        /// <summary>
        /// Initialize a new instance of the UndoItem class.
        /// </summary>
        /// <param name="pUndoDocument">The undo document.</param>
        /// <param name="pDocTrans">The Redline.DocumentTransaction.</param>
        public UndoItem(UndoDocument pUndoDocument, DocumentTransaction pDocTrans)
        {
            m_oUndoDocument = pUndoDocument;
            m_oDocTrans     = pDocTrans;
        }

        internal void ForceVisible()
        {
            if (!m_oDocTrans.Visible) m_oDocTrans.Visible = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the document transaction associated with this operation.
        /// </summary>
        public DocumentTransaction DocumentTransaction
        {
            get { return m_oDocTrans; }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Performance an undo operation.
        /// </summary>
        /// <returns>The type of re-build that needs to be done on the document.</returns>
        public DocTransRebuildEnum Undo()
        {
            return m_oDocTrans.Undo();
        }

        /// <summary>
        /// Performs a redo operation.
        /// </summary>
        public DocTransRebuildEnum Redo()
        {
            return m_oDocTrans.Redo();
        }

        #endregion

        #region Internal Functions

        /// <summary>
        /// Close and dispose of this Undo.
        /// </summary>
        internal void Close()
        {
            m_oDocTrans = null;
            m_oUndoDocument = null;
        }

        #endregion
    }
}
