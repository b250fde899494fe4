/*
 * Removes a vertex from a poly markup from the context menu. The command is offered only when a
 * control point lies under the pointer and EditPolyBase allows removing it. When run, it finds
 * that point, switches to the EditPoly interaction to delete it, and then restores the default
 * interaction.
 */
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Views;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common.User
{
    /// <summary>
    /// Context-menu command that removes the poly markup's vertex under the pointer.
    /// </summary>
    public class SubtractControlPointFeature : AControlPointFeature
    {
        public SubtractControlPointFeature() :
                base("Sub.Control.Point",
                     string.Empty,
                     Resources.StrFeatureSubControlPoint) { }

        protected override void FeatureHandlerLogic(AnnotationPolyBase pAnnPoly)
        {
            IDocumentCanvas canvas = AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;
            BBPointF screenPoint = canvas.PDFToScreen(AApplicationMac.Core.InputManager.CurrentPDFPoint);
            // Looked up before the interaction changes, since the hit test asks the current one.
            ControlPoint controlPoint = GetControlPoint(pAnnPoly, screenPoint);

            AApplicationMac.Core.InputManager.SetCurrentInteraction("EditPoly");
            EditPolyBase interaction = AApplicationMac.Core.InputManager.CurrentInteraction as EditPolyBase;
            // Nothing is removed if the switch left no EditPolyBase current or if no point was
            // hit; the default interaction is still restored below.
            if (interaction != null && controlPoint != null)
            {
                interaction.SubtractPoint(pAnnPoly, controlPoint);
            }
            AApplicationMac.Core.InputManager.SetDefaultInteraction();
        }

        protected override bool EnabledLogic(IDocumentCanvas pDocCanvas, AnnotationPolyBase pAnnPoly, BBPointF pCurrScreenPoint, ControlPoint pControlPoint)
        {
            // A null control point short-circuits before CanSubtractPoint is asked.
            return pControlPoint != null && EditPolyBase.CanSubtractPoint(pDocCanvas, pControlPoint, false, true);
        }
    }
}
