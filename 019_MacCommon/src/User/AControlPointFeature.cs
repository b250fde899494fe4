using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common.User
{
    /// <summary>
    /// Base of the context-menu commands that edit the control points of the active poly markup
    /// at the point where the menu was opened.
    /// </summary>
    public abstract class AControlPointFeature : Feature
    {
        protected AControlPointFeature(string pKey, string pImagePath, string pDisplayString) :
            base(pKey, pImagePath, pDisplayString) { }

        protected abstract void FeatureHandlerLogic(AnnotationPolyBase pAnnPoly);

        protected abstract bool EnabledLogic(IDocumentCanvas pDocCanvas, AnnotationPolyBase pAnnPoly, BBPointF pCurrScreenPoint, ControlPoint pControlPoint);

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            var annPoly = AApplicationMac.Core.ActiveDocumentContext?.ActiveAnnotation as AnnotationPolyBase;
            if (annPoly != null)
            {
                FeatureHandlerLogic(annPoly);
            }
        }

        /// <summary>
        /// False without an active poly markup; otherwise the subclass decides from the pointer's
        /// screen point and the control point under it, if any.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var annPoly = AApplicationMac.Core.ActiveDocumentContext?.ActiveAnnotation as AnnotationPolyBase;
                var canvas = AApplicationMac.Core.ActiveDocumentContext?.DocumentCanvas as IDocumentCanvas;
                if (annPoly == null || canvas == null)
                {
                    return false;
                }

                BBPointF screenPoint = canvas.PDFToScreen(AApplicationMac.Core.InputManager.CurrentPDFPoint);
                return EnabledLogic(canvas, annPoly, screenPoint, GetControlPoint(annPoly, screenPoint));
            }
        }

        /// <summary>
        /// The control point of pAnnPoly under pScreenPoint, or null.
        /// </summary>
        protected ControlPoint GetControlPoint(AnnotationPolyBase pAnnPoly, BBPointF pScreenPoint)
        {
            var interaction = AApplicationMac.Core.InputManager.CurrentInteraction;
            return interaction?.TryGetControlPoint(pAnnPoly, pScreenPoint);
        }
    }
}
