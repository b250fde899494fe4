using System.Collections.Generic;
using Mirilix.Core.Application;
using EventsCore = Mirilix.Core.Application.EventsCore;
using Mirilix.Framework;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Security;

namespace PlatformCommon
{
    /// <summary>
    /// The class provides the state (status bar) for annotations (markup)
    /// </summary>
    /// <remarks>
    /// This class listens for various redline events (ie doc, markup, etc)
    /// and updates the annotation state. Events are fired when the annotation state
    /// is refreshed in case UI or other subscribers need notification.
    /// To manually refresh the state call @RefreshState
    /// </remarks>
    public class ActiveAnnotationsStateProvider
    {
        /// <summary>
        /// Every subscribed event recomputes the whole state rather than patching it.
        /// </summary>
        public ActiveAnnotationsStateProvider()
        {
            EventsCore.Dispatcher.OnAnnotationsSwitch += HandleOnAnnotationsSwitch;
            EventsCore.Dispatcher.OnAnnotationPrimarySwitch += HandleOnAnnotationPrimarySwitch;
            Redline.Core.Documents.OnAnnotationUpdate += HandleOnAnnotationUpdate;
            AApplicationBase.Core.OnRefreshDisplay += HandleOnRefreshDisplay;
            Redline.Core.Documents.OnDocSaved += HandleOnDocSaved;
            Redline.Core.BatchAnnotationManager.OnEndBatch += new AnnotationListHandler (Redline_Core_BatchAnnotationManager_OnEndBatch);
        }

        public event Mirilix.PDF.Handler OnStateRefresh;

        // Multi Selection
        public bool IsGroupOnly { get; private set; }
        public Mirilix.PDF.Annotations.AnnotationPropertyEnu AnnProperties { get; private set; }
        public bool IsMarkup { get; private set; }
        public bool IsSingleAnnot { get; private set; }
        /// <summary>
        /// flag markup locked, but not read-only
        /// </summary>
        public bool IsLocked { get; private set; }
        public bool IsReadOnly { get; private set; }
        public bool HasFreeText { get; private set; }
        public bool HasDimension { get; private set; }
        public bool IsCountOnly { get; private set; }
        public bool HasCount { get; private set; }
        public bool IsSequenceOnly { get; private set; }
        /// <summary>
        /// Includes measure, sound, file attachment annotations
        /// </summary>
        public bool HasUnsupportedMarkup { get; private set; }
        /// <summary>
        /// Includes highlight, strikeout and squiggly
        /// </summary>
        public bool HasTextMarkup { get; private set; }
        public bool HasGroup { get; private set; }
        public bool CanModifyControlPoints { get; private set; }
        public bool HasSequence { get; private set; }
        public bool HasToolchestFeature{get; private set;}
        public bool HasHyperlink { get; private set; }
		public bool HasTempRemote { get; private set; }
        public bool CanComment { get; private set; }
        public bool IsFlattenable { get; private set; }
        public int AnnotCount { get; private set; }
        public List<Annotation> Annots { get; private set; }
        public bool CanCopy { get; private set; }
        public bool CanCut { get; private set; }
        public bool CanDelete { get; private set; }
        public DocSecurityFlags DocSecurityFlags { get; private set; }
        public Annotation Primary { get; private set; }
        public bool IsCallout { get; private set; }
        public bool IsCloud9Only { get; private set; }

        void Redline_Core_BatchAnnotationManager_OnEndBatch (List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
        {
            RefreshState();
        }

        /// <summary>
        /// When any save occurs, make sure we update the state
        /// </summary>
        /// <remarks>
        /// Flatten will also cause a save, so it updates flatten state
        /// </remarks>
        void HandleOnDocSaved(Document pDocument) 
        {
            // only update annotation states if the save was for a non-temp document
            if (!pDocument.IsTemp) 
                RefreshState(pDocument);
        }

        void HandleOnRefreshDisplay()
        {
            RefreshState();
        }

        /// <summary>
        /// The event fired when annotations are switched/added/removed
        /// </summary>
        /// <param name="pAnnotations">switches to zero-to-many</param>
        void HandleOnAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            RefreshState();
        }

        void HandleOnAnnotationPrimarySwitch(Annotation pAnnotation)
        {
            RefreshState();
        }

        /// <summary>
        /// Skips the refresh while batch events are still queued; the end-of-batch handler
        /// refreshes once the batch completes.
        /// </summary>
        void HandleOnAnnotationUpdate(Annotation pAnnotation)
        {
            // Make sure last events are processed (ie data loaded and dialog handling completed)
            if (!Redline.Core.BatchAnnotationManager.AnyQueueing)
            {
                // only update annotation states if the annotation was not added to a temp document
                if(!pAnnotation.Document.IsTemp)
                    RefreshState();
            }
        }

        #region State updates and Manual refresh
        /// <remarks>
        /// You can call refresh manually if something doesn't show up right
        /// </remarks>
        public void RefreshState() {
            RefreshState( AApplicationBase.Core.ActiveDocument );
        }

        /// <remarks>
        /// You can call refresh with a specific doc
        /// </remarks>
        public void RefreshState( Document pDoc ) {
            // Without a clipboard manager nothing is updated, so the previous state and flags
            // remain and no event fires.
            if (AApplicationBase.Core.ClipboardManager == null)
                return;
            
            bool bCanCopy, bCanCut, bCanDelete;
            AApplicationBase.Core.ClipboardManager.CanCopyItem( out bCanCopy, out bCanCut, out bCanDelete );
            CanCopy = bCanCopy;
            CanCut = bCanCut;
            CanDelete = bCanDelete;

            // Selection always comes from the active context even when pDoc is another document,
            // while the security flags come from pDoc.
            IDocumentContext ctx = AApplicationBase.Core.ActiveDocumentContext;
            DocSecurityFlags = pDoc != null ? pDoc.DocSecurityFlags : DocSecurityFlags.SECURITY_FLAGS_NONE;

            Annotation primary = ctx != null ? ctx.ActiveAnnotation : null;

            Annots = ctx != null ? ctx.ActiveAnnotations : null;

            // get total count
            AnnotCount = ( Annots != null ) ? Annots.Count : 0;

            // check for only one if there is a group
            Annotation oneAnnot = null;
            List<AnnotationMarkup> children = null;
            IsGroupOnly = false;
            if (Annots != null)
                IsGroupOnly = AnnotationMarkup.IsGroupOnly(Annots, out oneAnnot, out children);
            
            // if group, set single
            Primary = oneAnnot;

            // All flags are reset before the loop; the loop only sets them one way, so each is
            // true if any selected annotation qualifies, or false if any fails.
            AnnProperties = 0L;
            IsMarkup = AnnotCount > 0;
            IsSingleAnnot = AnnotCount == 1 || IsGroupOnly;
            IsLocked = false;
            IsReadOnly = false;
            HasFreeText = false;
            HasDimension = false;
            IsCountOnly = false;
            HasCount = false;
            IsSequenceOnly = false;
            HasUnsupportedMarkup = false;
            HasTextMarkup = false;
            HasGroup = false;
            CanModifyControlPoints = IsMarkup;
            HasSequence = false;
            HasToolchestFeature = false;
            HasHyperlink = false;
			HasTempRemote = false;
            CanComment = DocSecurityFlags.CanComment;
            IsFlattenable = false;
			IsCloud9Only = false;

            if (Annots != null)
            {
                // Both start true for a single selection and are cleared inside the loop when a
                // non-count annotation is found or no sequence is present.
                IsCountOnly = IsSingleAnnot;
                IsSequenceOnly = IsSingleAnnot;

                FlattenMarkupOptions fopt = new FlattenMarkupOptions(Redline.Core.Documents, true, true);
                fopt.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.SELECTED;
                fopt.SelectedAnnots = ctx.ActiveAnnotations;
                
                foreach (Annotation ann in Annots)
                {
                    AnnProperties |= ann.SupportedProperties;

                    if (ann is AnnotationFreeText) {
                        HasFreeText = true;
						if((ann as AnnotationFreeText).IsValidCloud9()) {
							// Assignment inside the test: a valid Cloud9 free text with exactly
							// two selected items sets IsCloud9Only and stops the selection from
							// counting as a group only.
							if(IsCloud9Only = (Annots.Count == 2)) {
								IsGroupOnly = false;
							}
						}
					}
					
                    if (ann is AnnotationLine && (ann as AnnotationLine).LineType == AnnotationLine.LineTypeEnum.DIMENSION)
                        HasDimension = true;

                    // all markup are measurements that support count attribute
                    if (!(ann is AnnotationMeasureCount))
                        IsCountOnly = false;
                    else
                        HasCount = true;

                    if ( !(ann is AnnotationMarkup) )
                    {
                        // No check for comment security is done on file attachments because
                        // only the owner can update the file and the check may fail if the downloader set down
                        // a client revu document but the owner set up a web revu document, which is allowed.
                        IsMarkup = false;
                        if (ann is AnnotationHyperlink)
                        {
                            HasHyperlink = true;
                            // Hyperlinks need edit rights as well as comment rights, so CanComment
                            // can only drop here, never rise.
                            if (CanComment)
                                CanComment = DocSecurityFlags.CanEdit;
                        }
                    }
                    else
                    {
                        AnnotationMarkup m = ann as AnnotationMarkup;

                        if (m.IsTextMarkup)
                            HasTextMarkup = true;
                        if (m.HasToolchestFeature)
                        {
                            HasUnsupportedMarkup = true;
                            HasToolchestFeature = true;
                        }

                        if (m.Sequence != null)
                            HasSequence = true;
                        // We won't flatten since only no one has comment security
                        if (fopt.CheckAnnotation(m))
                            IsFlattenable = true;
                    }

                    // Measure isn't in the anno props selection ..
                    // so check for it manually
                    if( (primary is AnnotationFileAttachment) ||
                       (primary is AnnotationMeasureCount) )
                        HasUnsupportedMarkup = true;

                    if (ann.ReadOnly)
                        IsReadOnly = true;
                    // Read-only counts as locked, so IsLocked is true whenever IsReadOnly is.
                    if (ann.ReadOnly || ann.Locked)
                        IsLocked = true;
                    if (ann.IsGroupedParent)
                        HasGroup = true;
                    
                    // Also tests the primary; a null primary counts as not poly-based, so control
                    // points are disabled.
                    if(!(primary is AnnotationPolyBase) ||
                       primary is AnnotationMeasureCount ||
                       primary is AnnotationMeasureAngle ||
                       primary is AnnotationMeasureRadius)
                        CanModifyControlPoints = false;

		            if (ann.Document.IsTempRemote)
						HasTempRemote = true;
                }

				if( !HasSequence ) {
					IsSequenceOnly = false;
				}
            }

			// The index is safe only because a free text marks the count as at least one and the
			// count check requires exactly one.
			IsCallout = HasFreeText && (AnnotCount == 1) && (Annots[0] as AnnotationFreeText).HasCallout;

            if (OnStateRefresh != null)
                OnStateRefresh();
        }
        #endregion
    }
}
