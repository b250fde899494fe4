/*
 * Maintains one UndoDocument per open Document in a dictionary. It is filled when a document opens
 * or is recovered, and emptied when the document closes. The document "before" events (add,
 * update, delete, form-field change) each start a transaction, and the matching completion events
 * end or cancel it; temp documents are skipped. Each finished transaction reaches
 * Documents_OnDocTransEnd and is added to that document's history. Undo and redo requests are
 * tried in order: the active rich text editor first, then the current interaction, then the
 * document's own history. An optional RecoverManager is told about documents as they open.
 */
using System;
using System.Collections.Generic;
using Mirilix.Apple.PDF;
using Mirilix.Framework;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Support.Undo.Recovery;
using Mirilix.Framework.Util;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.FormFields;
using Mirilix.PDF.JavaScript;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Remote;
using Mirilix.PDF.Util;
using SelleTro.Logging;
using PlatformCommon;

namespace PlatformCommon.Support.Undo {
    public class UndoManager : IUndoManager {
        /// <summary>
        /// Keyed by Document instance. An entry is added on open or recovery init and removed on
        /// close; every lookup below uses TryGetValue, so untracked documents quietly give false or
        /// empty results.
        /// </summary>
        Dictionary<Document, UndoDocument> m_oUndoDocDict;
        /// <summary>
        /// Stays null until RecoverFileSystemInitialize runs; every use is null-checked.
        /// </summary>
        RecoverManager m_oRecoverManager;
        /// <summary>
        /// Holds one transaction that ended for a new document before its UndoDocument existed. It
        /// is replayed and cleared in Documents_OnDocOpen, and a later arrival overwrites it.
        /// </summary>
        DocumentTransaction m_oHoldNewDocTrans;
        
        public UndoManager() {
            m_oUndoDocDict = new Dictionary<Document, UndoDocument>();
            
            m_oRecoverManager = null;
            
            Documents oDocs = Redline.Core.Documents;
            
            //hook up events
            oDocs.OnAnnotationBeforeAdd += Documents_OnAnnotationBeforeAdd;
            oDocs.OnAnnotationAddCancel += Documents_OnAnnotationAddCancel;
            oDocs.OnAnnotationAdd += Documents_OnAnnotationAdd;
            
            oDocs.OnAnnotationBeforeDelete += Documents_OnAnnotationBeforeDelete;
            oDocs.OnAnnotationDelete += Documents_OnAnnotationDelete;
            
            oDocs.OnAnnotationBeforeUpdate += Documents_OnAnnotationBeforeUpdate;
            oDocs.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
            
            oDocs.OnFormFieldBeforeUpdate += Documents_OnFormFieldBeforeUpdate;
            oDocs.OnFormFieldUpdate += Documents_OnFormFieldUpdate;
            
            oDocs.OnDocTransEnd += new HandlerDocumentTransaction( Documents_OnDocTransEnd );
            
            oDocs.OnDocOpen += new HandlerDocumentBool( Documents_OnDocOpen );
            oDocs.OnDocClose += new HandlerDocument( Documents_OnDocClose );
            oDocs.OnDocSaved += new HandlerDocument( Documents_OnDocSaved );
            oDocs.OnRemoteDocumentMarkupLoadComplete += Documents_OnRemoteDocumentMarkupLoadComplete;
        }
        
        public void RecoverFileSystemInitialize( bool pPrimary ) {
            m_oRecoverManager = new RecoverManager( this, pPrimary );
            m_oRecoverManager.Setup();
            
            // Unsubscribing before subscribing means that calling initialize more than once still
            // leaves a single terminate handler.
            Redline.Core.OnApplicationTerminate -= new Handler( m_oRedline_OnRedlineClosing );
            Redline.Core.OnApplicationTerminate += new Handler( m_oRedline_OnRedlineClosing );
        }
        
        /// <summary>
        /// Drops the reference without calling Shutdown, so the terminate handler then does
        /// nothing.
        /// </summary>
        public void ResetRecoveryManager()
        {
            m_oRecoverManager = null;
        }
        
        private void m_oRedline_OnRedlineClosing() {
            if( m_oRecoverManager != null )
                m_oRecoverManager.Shutdown();
        }
        
        public RecoverManager RecoveryManager {
            get {
                return m_oRecoverManager;
            }
        }
        
        public void DocumentRecoverInit( Document pDocument ) {
            try {
                UndoDocument oUndoDoc = new UndoDocument( pDocument );
                // The indexer replaces any existing entry for this document, which discards its
                // earlier history.
                m_oUndoDocDict[ pDocument ] = oUndoDoc;
            
                if( m_oRecoverManager != null )
                    m_oRecoverManager.DocumentOpen( oUndoDoc );
            } catch( Exception e ) {
                PDFUtil.Report.Err( e );
            }
        }
        
        #region Documents events
        // whn the document is loaded
        void Documents_OnDocOpen( Document pDocument, bool pFocus ) {
            try {
                UndoDocument oUndoDoc = null;
            
                //no need to create a new UndoDoc when new doc from recovery
                if( m_oUndoDocDict.ContainsKey( pDocument ) && !pDocument.IsNew ) {
                    oUndoDoc = m_oUndoDocDict[ pDocument ];
                } else {
                    oUndoDoc = new UndoDocument( pDocument );
                    m_oUndoDocDict[ pDocument ] = oUndoDoc;
                    
                    // if new doc from recovery, we need to mark it modified
                    if( m_oRecoverManager != null )
                        m_oRecoverManager.DocumentOpen( oUndoDoc );
                }
                
                // in case recovery comes back before we have the UndoDocument
                if( m_oHoldNewDocTrans != null && pDocument == m_oHoldNewDocTrans.Document && pDocument.IsNew )
                    Documents_OnDocTransEnd( pDocument, m_oHoldNewDocTrans );

                // Cleared on every open, even when it was held for another document, so a held
                // transaction is replayed at most once.
                m_oHoldNewDocTrans = null;
            } catch( Exception e ) {
                PDFUtil.Report.Err( e );
            }
        }
            
        void Documents_OnDocSaved( Document pDocument ) {
            MarkDocumentSaved( pDocument );
        }
        
        public void MarkDocumentSaved() {
            MarkDocumentSaved( AApplicationBase.Core.ActiveDocumentContext.Document );
        }
        
        public void MarkDocumentSaved( Document pDocument ) {
            try {
                UndoDocument oUndoDoc;
                if( m_oUndoDocDict.TryGetValue( pDocument, out oUndoDoc ) )
                    oUndoDoc.DocumentSaved();

                // Forces a full garbage collection after every save, including for documents that
                // have no undo entry.
                GC.Collect();
            } catch( Exception e ) {
                PDFUtil.Report.Err( e );
            }
        }
        
        public void Documents_OnRemoteDocumentMarkupLoadComplete( ARemoteDocument pDocument ) {
			// Once remote markup finishes loading, the target document's undo history is cleared;
			// a null wrapper or document is ignored.
			if( pDocument != null && pDocument.Document != null )
				Clear( pDocument.Document );
		}
        
        void Documents_OnDocClose( Document pDocument ) {
            try {
                UndoDocument oUndoDoc;
                if( m_oUndoDocDict.TryGetValue( pDocument, out oUndoDoc ) ) {
                    oUndoDoc.DocumentClose();
                    // Removing the entry makes a later open of the same instance build a new
                    // UndoDocument.
                    m_oUndoDocDict.Remove( pDocument );
                }
            } catch( Exception e ) {
                PDFUtil.Report.Err( e );
            }
        }
        
        //when doc trans for markups is done, try to record transaction
        void Documents_OnDocTransEnd( Document pDoc, DocumentTransaction pDocTrans ) {
            // A null transaction is ignored entirely and leaves any held transaction in place.
            if( pDocTrans != null ) {
                m_oHoldNewDocTrans = null;
                
                if( pDoc == null )
                    return;
                
                UndoDocument oUndoDoc;
                if( m_oUndoDocDict.TryGetValue( pDoc, out oUndoDoc ) ) {
                    // Text that starts with "*" still passes through AddUndo and then clears the
                    // history. For example "*Flatten" is added and then cleared, while "Add Line"
                    // is only added.
                    if( pDocTrans.Text.StartsWith( "*" ) ) {
                        oUndoDoc.AddUndo( pDocTrans );
                        oUndoDoc.Clear();
                    } else {
                        oUndoDoc.AddUndo( pDocTrans );
                    }
                } else {
                    //if doc was created through recovery
                    if( pDoc.IsNew )
                        m_oHoldNewDocTrans = pDocTrans;
                }
            }
        }
        
        #region Annotation Event
        // this event will have page on an add, but not an annotation
        void Documents_OnAnnotationBeforeAdd( Page pPage ) {
            // Starts the transaction that Documents_OnAnnotationAdd ends or
            // Documents_OnAnnotationAddCancel cancels. Both of those use the same temp check, so
            // the start and its closing call stay paired.
            if( pPage != null && !pPage.Document.IsTemp ) {
                DocumentContext ctx = AApplicationBase.Core.FindDocumentContext( pPage.Document );
                // The current page position is stored with the transaction when a context exists;
                // otherwise null is passed.
                DocumentContext.PagePosition pp = ctx != null ? ctx.GetPagePosition() : null;
                
                pPage.Document.TransactionStart( "Add Markup", DocTransRebuildEnum.TR_ED_CHANGED, pp );
            }
        }
        
        void Documents_OnAnnotationAddCancel( Annotation pAnnotation ) {
            if( pAnnotation != null && !pAnnotation.Document.IsTemp )
                pAnnotation.Document.TransactionCancel();
        }
        
        void Documents_OnAnnotationAdd( Annotation pAnnotation ) {
            if( pAnnotation != null ) {
                Document oDocument = pAnnotation.Document;
                // The graphics factory is created before the temp check, so it is built even when
                // nothing is recorded.
                IPDFGraphicsFactory oPDFGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
                if( oDocument != null && !oDocument.IsTemp ) {
                    IBBImage oImage = AnnotationImages.GetImage( pAnnotation );
                    // Labels the transaction with the StrAddX text formatted with the annotation's
                    // display text, and attaches the annotation's image converted for drawing, or
                    // null when there is no image.
                    oDocument.TransactionEnd( string.Format( Mirilix.Apple.Resources.Resources.StrAddX, pAnnotation.DisplayText ), oImage != null ? oImage.ToADrawImage( oPDFGraphicsFactory ) : null );
                }
            }
        }
        
        void Documents_OnAnnotationBeforeUpdate( Annotation pAnnotation ) {
            if( pAnnotation != null ) {
                Document oDoc = pAnnotation.Document;
                if( oDoc != null && !oDoc.IsTemp ) {
                    DocumentContext ctx = AApplicationBase.Core.FindDocumentContext( oDoc );
                    DocumentContext.PagePosition pp = ctx != null ? ctx.GetPagePosition() : null;
                    // Opens the edit transaction that Documents_OnAnnotationUpdate closes; both
                    // use the same null and temp checks.
                    oDoc.TransactionStart( string.Format( Mirilix.Apple.Resources.Resources.StrEditX, pAnnotation.DisplayText ), DocTransRebuildEnum.TR_ED_CHANGED, pp );
                }
            }
        }
        
        void Documents_OnAnnotationUpdate( Annotation pAnnotation ) {
            if( pAnnotation != null ) {
                Document oDoc = pAnnotation.Document;
                if( oDoc != null && !oDoc.IsTemp ) {
                	// Logs the open transaction's text, or "null", just before it is ended.
                	LoggerUtilities.Logger.Log(String.Format("OnAnnotationUpdate TransactionText: {0}", oDoc.TransactionText == null ? "null" : oDoc.TransactionText));
                    oDoc.TransactionEnd();
                }
            }
        }
        
        #endregion
        
        #region Form field events
        void Documents_OnFormFieldBeforeUpdate( Document pDoc, string pText, bool pHideTransaction )
        {
            // Both halves of the form-field transaction run through the main thread, matching
            // Documents_OnFormFieldUpdate.
            MainThreadInvoker.ExecuteOnMainThread(() => {
            if( pDoc != null && !pDoc.IsTemp ) {
                DocumentContext ctx = AApplicationBase.Core.FindDocumentContext( pDoc );
                DocumentContext.PagePosition pp = ctx != null ? ctx.GetPagePosition() : null;
                DocumentTransaction tr = pDoc.TransactionStart( pText, DocTransRebuildEnum.TR_ED_CHANGED, pp );
                // A hidden transaction is still started and recorded; only its Visible flag is
                // cleared.
                tr.Visible = !pHideTransaction;
            } });
        }
        
        void Documents_OnFormFieldUpdate( Document pDoc, string pText )
        {
            MainThreadInvoker.ExecuteOnMainThread(() => {
            if( pDoc != null && !pDoc.IsTemp ) {
                // A non-empty text replaces the label chosen at start; null or empty keeps it.
                if( !string.IsNullOrEmpty( pText ) )
                    pDoc.TransactionEnd( pText, null );
                else
                    pDoc.TransactionEnd();
                
                // The display is refreshed only when the changed document is the active one.
                if( pDoc == PlatformRedlineBase.Platform.ActiveDocument )
                    AApplicationBase.Core.RefreshDocumentDisplay();
            } });
        }
        #endregion
        
        void Documents_OnAnnotationBeforeDelete( Annotation pAnnotation ) {
            if( pAnnotation != null ) {
                Document oDoc = pAnnotation.Document;
                if( oDoc != null && !oDoc.IsTemp ) {
                    DocumentContext ctx = AApplicationBase.Core.FindDocumentContext( oDoc );
                    DocumentContext.PagePosition pp = ctx != null ? ctx.GetPagePosition() : null;
                    oDoc.TransactionStart( string.Format( Mirilix.Apple.Resources.Resources.StrDeleteX, pAnnotation.DisplayText ), DocTransRebuildEnum.TR_ED_CHANGED, pp );
                }
            }
        }
        
        void Documents_OnAnnotationDelete( Annotation pAnnotation ) {
            if( pAnnotation != null ) {
                Document oDoc = pAnnotation.Document;
                if( oDoc != null && !oDoc.IsTemp )
                    oDoc.TransactionEnd();
            }
        }
        
        #endregion
        
        /// <summary>
        /// Gives null when the core is missing or no rich text editor is active, which lets the
        /// checks below fall through.
        /// </summary>
        RichTextEditor RichTextEditor
        {
            get
            {
                if( Redline.Core == null )
                    return null;
                
                return Redline.Core.RichTextManager.ActiveEditor;
            }
        }
        
        public bool CanUndo() {
            return CanUndo( PlatformRedlineBase.Platform.ActiveDocument );
        }
        
        public bool CanUndo( Document pDocument )
        {
            RichTextEditor oRTEditor = RichTextEditor;
            
            // rich text editing takes priority
            if( oRTEditor != null )
                return oRTEditor.CanUndo;
            
            if( pDocument != null ) {
                AInteractionBase oInteraction = AApplicationBase.Core.InputManagerInterface.CurrentInteraction;
                // An interaction that intercepts but answers Default falls through to the
                // document history.
                if(oInteraction.InterceptsUndoRedo &&
                   oInteraction.CanUndo != AInteractionBase.UndoRedoRetVal.Default) {
                    return oInteraction.CanUndo == AInteractionBase.UndoRedoRetVal.Yes;
                }

                UndoDocument oUndoDoc;
                if( m_oUndoDocDict.TryGetValue( pDocument, out oUndoDoc ) )
                    return oUndoDoc.CanUndo;
            }

            return false;
        }
        
        public bool CanRedo() {
            return CanRedo( PlatformRedlineBase.Platform.ActiveDocument );
        }
        
        public bool CanRedo( Document pDocument )
        {
            RichTextEditor oRTEditor = RichTextEditor;
            
            // rich text editing takes priority
            if( oRTEditor != null )
                return oRTEditor.CanRedo;
            
            if( pDocument != null ) {
                AInteractionBase oInteraction = AApplicationBase.Core.InputManagerInterface.CurrentInteraction;
                if(oInteraction.InterceptsUndoRedo &&
                   oInteraction.CanRedo != AInteractionBase.UndoRedoRetVal.Default) {
                    return oInteraction.CanRedo == AInteractionBase.UndoRedoRetVal.Yes;
                }
                
                UndoDocument oUndoDoc;
                if( m_oUndoDocDict.TryGetValue( pDocument, out oUndoDoc ) )
                    return oUndoDoc.CanRedo;
            }

            return false;
        }
        
        public bool Undo() {
            return Undo( PlatformRedlineBase.Platform.ActiveDocument );
        }
        
        public bool Undo( Document pDoc ) {
            // Reads the active editor directly instead of through the RichTextEditor property, so
            // it skips that property's core null check.
            RichTextEditor oRTEditor = Redline.Core.RichTextManager.ActiveEditor;

            // rich text editing takes priority
            if( oRTEditor != null )
                return oRTEditor.Undo();

            // If the interaction reports that it consumed the undo, the document history is left
            // untouched and true is returned.
            if( AApplicationBase.Core.InputManagerInterface.CurrentInteraction.InterceptUndo() ) {
                return true;
            }

            UndoDocument oUndoDoc;
            if( m_oUndoDocDict.TryGetValue( pDoc, out oUndoDoc ) )
                return oUndoDoc.Undo();

            return false;
        }
        
        public bool UndoAll() {
            return UndoAll( PlatformRedlineBase.Platform.ActiveDocument );
        }
        
        /// <summary>
        /// Goes straight to the document history, skipping both the rich text editor and the
        /// current interaction.
        /// </summary>
        public bool UndoAll( Document pDoc ) {
            UndoDocument oUndoDoc;
            if( m_oUndoDocDict.TryGetValue( pDoc, out oUndoDoc ) )
                return oUndoDoc.UndoAll();
            return false;
        }
        
        public bool Redo() {
            return Redo( PlatformRedlineBase.Platform.ActiveDocument );
        }
        
        public bool Redo( Document pDoc ) {
            RichTextEditor oRTEditor = Redline.Core.RichTextManager.ActiveEditor;

            // rich text editing takes priority
            if( oRTEditor != null )
                return oRTEditor.Redo();

            // If the interaction reports that it consumed the redo, the document history is left
            // untouched.
            if( AApplicationBase.Core.InputManagerInterface.CurrentInteraction.InterceptRedo() ) {
                return true;
            }

            UndoDocument oUndoDoc;
            if( m_oUndoDocDict.TryGetValue( pDoc, out oUndoDoc ) )
                return oUndoDoc.Redo();

            return false;
        }
        
        public void Clear( Document pDocument ) {
            UndoDocument oUndoDoc;
            if( m_oUndoDocDict.TryGetValue( pDocument, out oUndoDoc ) )
                oUndoDoc.Clear();
        }
        
        public List<UndoItem> GetUndoItems( Document pDoc ) {
            List<UndoItem> oItems = new List<UndoItem>();

            UndoDocument oUndoDoc;
            if( m_oUndoDocDict.TryGetValue( pDoc, out oUndoDoc ) ) {
                // Copies the list and then reverses the copy, so the caller gets UndoDocument's
                // order backwards without changing it. For example, [a, b, c] comes back as [c, b,
                // a].
                oItems = new List<UndoItem>( oUndoDoc.UndoItems );
                oItems.Reverse();
                return oItems;
            }

            // An untracked document gives an empty list, never null.
            return oItems;
        }
        
        public List<UndoItem> GetRedoItems( Document pDoc ) {
            List<UndoItem> oItems = new List<UndoItem>();

            UndoDocument oUndoDoc;
            if( m_oUndoDocDict.TryGetValue( pDoc, out oUndoDoc ) ) {
                // Same copy-and-reverse as GetUndoItems, applied to the redo list.
                oItems = new List<UndoItem>( oUndoDoc.RedoItems );
                oItems.Reverse();
                return oItems;
            }

            return oItems;
        }
        
        /// <summary>
        /// Forwards a clicked undo or redo item to its document's history; untracked documents
        /// ignore the click.
        /// </summary>
        public void UndoRedoItemHandler( UndoItem pItem, Document pDoc ) {
            UndoDocument oUndoDoc;
            if( m_oUndoDocDict.TryGetValue( pDoc, out oUndoDoc ) )
                oUndoDoc.UndoRedoItemClickHandler( pItem );
        }
    }
}
