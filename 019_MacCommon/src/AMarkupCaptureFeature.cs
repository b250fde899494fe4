/*
 * Base class for menu features that attach captured media to a markup annotation. Its Enabled
 * override allows the feature only while commenting is permitted and the annotations are neither
 * locked nor read-only; subclasses add to this through base.Enabled. GetPrimaryActiveAnnotation
 * picks the one markup a capture belongs to. Subclasses call it first, and a null result makes
 * them take their fallback path instead of opening a capture flow.
 */
using System;
using System.Collections.Generic;

using Mirilix.PDF;
using Mirilix.PDF.Framework.User;
using Mac.Common.User;
using Mirilix.Framework.Menu;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.UI;
using Mirilix.Framework.Views;
using Mirilix.Core.Framework;
using Mirilix.PDF.Framework;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mac.Common.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.PDFFramework;

namespace Mac.Common
{
    public abstract class AMarkupCaptureFeature : Feature
    {
        #region Constructors
        public AMarkupCaptureFeature(string pKey, string pImagePath, string pDisplayString, EventHandler pHandler = null, FeatureToolbarType pType = FeatureToolbarType.kFeatureToolbarType_None) :
            base(pKey, pImagePath, pDisplayString, pHandler, pType)
        {
        }
        #endregion

        #region Base overrides
        public override bool Enabled
        {
            get
            {
                // All three checks must pass; one failing state provider flag is enough to disable
                // every subclass.
                return AApplicationMac.Core.ActiveAnnotationsStateProvider.CanComment &&
                    !AApplicationMac.Core.ActiveAnnotationsStateProvider.IsLocked &&
                    !AApplicationMac.Core.ActiveAnnotationsStateProvider.IsReadOnly;
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Returns null when there is no document context, no active list, an empty list, a single
        /// item that is not a markup, or several items that do not form one group.
        /// </summary>
        protected AnnotationMarkup GetPrimaryActiveAnnotation()
        {
            IDocumentContext context = AApplicationMac.Core.ActiveDocumentContext;
            AnnotationMarkup primaryAnnotation = null;

            if (context != null)
            {
                List<Annotation> activeAnnotations = context.ActiveAnnotations;

                if (activeAnnotations != null)
                {
                    if (activeAnnotations.Count == 1)
                    {
                        primaryAnnotation = activeAnnotations[0] as AnnotationMarkup;
                    }
                    else if (activeAnnotations.Count > 1)
                    {
                        Annotation parentAnnotation = null;
                        List<AnnotationMarkup> childMarkups = null;
                        // With several selected annotations, only the parent reported by
                        // IsGroupOnly becomes primary, and only if that parent is itself a markup.
                        if (AnnotationMarkup.IsGroupOnly(activeAnnotations, out parentAnnotation, out childMarkups))
                        {
                            primaryAnnotation = parentAnnotation as AnnotationMarkup;
                        }
                    }
                }
            }

            return primaryAnnotation;
        }
        #endregion
    }
}
