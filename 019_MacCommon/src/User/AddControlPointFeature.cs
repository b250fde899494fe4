/*
 * Adds a vertex to a poly markup from the context menu. The command is offered only where
 * EditPolyBase says a point can be inserted under the pointer. When run, it switches to the
 * EditPoly interaction, maps the pointer to screen coordinates and asks that interaction to add
 * the point there.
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
    /// Context-menu command that inserts a vertex into the poly markup where the pointer is.
    /// </summary>
    public class AddControlPointFeature : AControlPointFeature
    {
        public AddControlPointFeature() :
                base("Add.Control.Point",
                     string.Empty,
                     Resources.StrFeatureAddControlPoint) { }

        protected override void FeatureHandlerLogic(AnnotationPolyBase pAnnPoly)
        {
            // The EditPoly interaction does the insert; the default interaction comes back after.
            AApplicationMac.Core.InputManager.SetCurrentInteraction("EditPoly");
            EditPolyBase interaction = AApplicationMac.Core.InputManager.CurrentInteraction as EditPolyBase;
            IDocumentCanvas canvas = AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;
            // AddPoint is given screen coordinates, so the PDF point held by the input manager is
            // first mapped through the active canvas.
            BBPointF screenPoint = canvas.PDFToScreen(AApplicationMac.Core.InputManager.CurrentPDFPoint);
            if (interaction != null)
            {
                interaction.AddPoint(pAnnPoly, screenPoint);
            }
            // This runs even when the cast above fails, so the default interaction is always
            // restored.
            AApplicationMac.Core.InputManager.SetDefaultInteraction();
        }

        protected override bool EnabledLogic(IDocumentCanvas pDocCanvas, AnnotationPolyBase pAnnPoly, BBPointF pCurrScreenPoint, ControlPoint pControlPoint)
        {
            return EditPolyBase.CanInsertPoint(pDocCanvas, pAnnPoly, pCurrScreenPoint, false, true);
        }
    }
}
