/*
 * Annotation property provider that can be aimed at one specific annotation instead of the current
 * selection. Property panels set TargetAnnotation, and UpdateAnnotation then applies edits only to
 * that target inside a batch transaction. After the edit it rebuilds either all active
 * annotations, the cloud plus pair, or just the target. The active list is cached and refilled
 * lazily from the target, and any new assignment of the target clears it.
 */
using System.Collections.Generic;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Util;

namespace Mac.Common
{
    public class TargetedAnnotationPropertyProviderMac : Mac.Common.Support.Annotations.AnnotationPropertyProviderMac, ITargetedAnnotationPropertyProviderMac
    {
        /// <summary>
        /// Cache behind ActiveAnnotations. It holds at most the target unless code outside this
        /// class adds more.
        /// </summary>
        private List<Annotation> _activeAnnotations;
        private Annotation _targetAnnotation;
        /// <summary>
        /// Computed once per target assignment, not on each update.
        /// </summary>
        private bool _isCloudPlus;

        public TargetedAnnotationPropertyProviderMac(IBatchAnnotationManager pAnnotationManager) : base(pAnnotationManager)
        {
            _activeAnnotations = new List<Annotation>();
        }
      
        public Annotation TargetAnnotation
        {
            get
            {
                return _targetAnnotation;
            }
            set
            {
                // Clearing here makes the next ActiveAnnotations read repopulate from the new
                // target.
                _activeAnnotations.Clear();

                _targetAnnotation = value;

                _isCloudPlus = PlatformCommon.EditCloudPlus.IsCloudPlusComplete(_targetAnnotation);
            }
        }

        /// <summary>
        /// Rebuild All Active Annotations this targeted provider knows about, not just the active annotation.
        /// </summary>
        public bool ShouldRebuildAllActiveAnnotations { set; get; }

        /// <summary>
        /// Returns the cached list instance itself. When it is empty and a target exists, the
        /// target is added first; with no target it stays empty.
        /// </summary>
        public override List<Annotation> ActiveAnnotations
        {
            get
            {
                if (_activeAnnotations.Count == 0 && TargetAnnotation != null)
                {
                    _activeAnnotations.Add(_targetAnnotation);
                }

                return _activeAnnotations;
            }
        }

        public override Annotation ActiveAnnotation
        {
            get
            {
                // Falls back to the base provider's active annotation only when no target is set.
                return _targetAnnotation ?? base.ActiveAnnotation;
            }
        }

        public override void UpdateAnnotation(bool pRefresh, AnnotationPropertyEnu pProperty, object pValue, System.Action<Mirilix.PDF.Annotations.Annotation, AnnotationPropertyEnu, object> pUpdater)
        {

            // Without a target, nothing is edited, even if the base provider has an active
            // annotation.
            if (_targetAnnotation == null)
                return;

            // Markup that fails CanEditMarkup is skipped silently, and no transaction is opened.
            if (CanEditMarkup(_targetAnnotation))
            {
                string text = PlatformCommon.EditMarkupBase.ResolveDocTransactionDisplayText(PlatformCommon.EditMarkupBase.EditMarkupTransactionType.Edit, this.ActiveAnnotations);
                // ActiveAnnotation is the non-null target here, so Begin and End in the finally
                // block both use the target's document.
                m_oBatchAnnotationManager.Begin(this.ActiveAnnotation.Document, text);
                try
                {
                    // Flag the annotation as edited-in-place.  This will make sure that modifications to the annotation will be logged.
                    _targetAnnotation.Edit();

                    // The caller-supplied delegate does the actual property change.
                    pUpdater(_targetAnnotation, pProperty, pValue);

                    // This flag takes priority over the cloud plus path.
                    if (ShouldRebuildAllActiveAnnotations)
                    {
                        RebuildActiveAnnotations();
                    }
                    else if (_isCloudPlus)
                    {
                        RebuildCloudPlusAnnotations();
                    }
                    else
                    {
                        _targetAnnotation.Rebuild();
                    }

                    if (pRefresh)
                    {
                        DoViewRefresh();
                    }
                }
                catch (System.Exception ex)
                {
                    // Exceptions are reported and swallowed, so callers see no failure. The
                    // finally block still ends the batch.
                    Mirilix.PDF.Util.PDFUtil.Report.Err(ex);
                }
                finally
                {
                    this.m_oBatchAnnotationManager.End(this.ActiveAnnotation.Document);
                }
            }

        }

        /// <summary>
        /// All four must hold: the annotation is editable, not read-only, not locked, and the
        /// document's security allows commenting.
        /// </summary>
        protected static bool CanEditMarkup(Annotation pAnnotation)
        {
            return pAnnotation.Editable &&
                   !pAnnotation.ReadOnly &&
                   !pAnnotation.Locked &&
                   pAnnotation.Document.DocSecurityFlags.CanComment;
        }

        protected void RebuildActiveAnnotations()
        {
            foreach (Annotation annot in ActiveAnnotations)
            {
                annot.Rebuild();
            }
        }

        protected void RebuildCloudPlusAnnotations()
        {
            // A free text target updates its own cloud start. Otherwise the target is taken as a
            // polygon and the call goes to its Cloud9Friend. The target is rebuilt either way.
            AnnotationFreeText markup = _targetAnnotation as Mirilix.PDF.Annotations.AnnotationFreeText;
            (markup ?? (_targetAnnotation as Mirilix.PDF.Annotations.AnnotationPolygon).Cloud9Friend).UpdateCloud9Start();
            _targetAnnotation.Rebuild();
        }
    }
}
