/*
 * A menu feature that ungroups the selected markup group. Visible and Enabled read the
 * active-annotation state provider. The handler finds the group parent again from the active
 * annotations through AnnotationMarkup.IsGroupOnly, then ungroups it inside a batch labelled with
 * the ungroup string. After the batch ends, the canvas is refreshed and the markup list is
 * rebuilt, even if ungrouping throws.
 */
using System;
using Mirilix.PDF.Framework.User;
using Mirilix.Apple.Resources;
using Mirilix.PDF;
using PlatformCommon;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mac.Common.Application;
using Redline = Mirilix.Framework.Redline;

namespace Mac.Common.User
{
    public class UnGroupMarkupsFeature : Feature
    {
        /// <summary>
        /// Constructor for the Markup UnGroup Menu Feature
        /// </summary>
        public UnGroupMarkupsFeature()
            : base("Markup.UnGroup", string.Empty, Resources.StrUnGroupMarkups, null, FeatureToolbarType.None)
        {
            Handler = FeatureMarkupUnGroup;
        }

        public override bool Enabled
        {
            get
            {
                ActiveAnnotationsStateProvider state = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                Document doc = AApplicationMac.Core.ActiveDocument;
                // Commenting must be allowed by both the document's security flags and the state
                // provider, and any selection that contains cloud-plus annotations is excluded.
                return doc != null && doc.DocSecurityFlags.CanComment && state.IsGroupOnly &&
                    !state.HasUnsupportedMarkup && !state.IsLocked && state.CanComment && !EditCloudPlus.ContainsCloudPlus(state.Annots);
            }
            set
            {
                base.Enabled = value;
            }
        }

        public override bool Visible
        {
            get
            {
                ActiveAnnotationsStateProvider state = AApplicationMac.Core.ActiveAnnotationsStateProvider;
                // The item needs more than one selected annotation that forms only a group. The
                // HasCount check hides it for count selections, which matches the handler refusing
                // count parents.
                return state.AnnotCount > 1 && state.IsGroupOnly && !state.HasCount;
            }
            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Event handler assigned to 'FeatureMarkupUnGroup'. It ungroups the selected group.
        /// </summary>
        private void FeatureMarkupUnGroup(Object sender, System.EventArgs e)
        {
            var docContext = AApplicationMac.Core.ActiveDocumentContext;
            if (docContext != null)
            {
                var annots = docContext.ActiveAnnotations;
                Annotation unusedParent;
                System.Collections.Generic.List<AnnotationMarkup> unusedChildren;
                // Only the parent is used; the children output is discarded.
                bool isGroupOnly = AnnotationMarkup.IsGroupOnly(annots, out unusedParent, out unusedChildren);
                if (isGroupOnly)
                {
                    var annotationParent = unusedParent as AnnotationMarkup;

                    // Break otherwise.
                    if (annotationParent != null)
                    {
                        // Count, locked or read-only parents return before the batch begins, so no
                        // batch is opened that would then need ending.
                        if (annotationParent is AnnotationMeasureCount || annotationParent.Locked || annotationParent.ReadOnly)
                            return;

						try
						{
							Redline.Core.BatchAnnotationManager.Begin(docContext.Document, Resources.StrUnGroupMarkups);
							annotationParent.UngroupAnnotations();
						}
						finally
						{
							// Because this runs in finally, the batch is closed and the views are
							// updated even when UngroupAnnotations throws.
							Redline.Core.BatchAnnotationManager.End(docContext.Document);
							if (docContext.DocumentCanvas is IDocumentCanvas)
								((IDocumentCanvas)docContext.DocumentCanvas).Refresh();
							AApplicationMac.Core.MarkupList.RebuildMarkupList();
						}
                    }
                }
            }
        }
    }
}
