/*
 * Converts a poly annotation segment to an arc at the pointer position by briefly switching to the
 * EditPoly interaction and calling its conversion. Whether the feature is enabled is decided by
 * EditPolyBase.CanConvertToArc, and its visibility follows a freshly created
 * ControlPointFeatureGroup.
 */
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Framework.User;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;
using Mac.Common.Application;
using PlatformCommon;

namespace Mac.Common.User
{
    public class ConvertToArcFeature : AControlPointFeature
    {
        public ConvertToArcFeature() : 
                base("Convert.To.Arc", 
                     ResourcesMac.ConvertToArc, 
                     Resources.StrConvertToArc) { }

        protected override void FeatureHandlerLogic(AnnotationPolyBase pAnnPoly)
        {         
            AApplicationMac.Core.InputManager.SetCurrentInteraction("EditPoly");
            // The cast yields null if the interaction set by name is not an EditPolyBase; then no
            // conversion happens, but the default interaction is still restored below.
            EditPolyBase interaction = AApplicationMac.Core.InputManager.CurrentInteraction as EditPolyBase;
            IDocumentCanvas canvas = AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;
            // The pointer's current PDF point is converted to screen coordinates, the form that
            // ConvertToArc and CanConvertToArc take.
            BBPointF screenPoint = canvas.PDFToScreen(AApplicationMac.Core.InputManager.CurrentPDFPoint);
            if (interaction != null)
            {
                interaction.ConvertToArc(pAnnPoly, screenPoint);

            }
            // Runs on both paths, so the temporary EditPoly interaction does not outlast this
            // call.
            AApplicationMac.Core.InputManager.SetDefaultInteraction();
        }

        protected override bool EnabledLogic(IDocumentCanvas pDocCanvas, AnnotationPolyBase pAnnPoly, BBPointF pCurrScreenPoint, ControlPoint pControlPoint)
        {
            return EditPolyBase.CanConvertToArc(pDocCanvas, pAnnPoly, pCurrScreenPoint);
        }

        public override bool Visible
        {
            get
            {
                ControlPointFeatureGroup _addGroup = new ControlPointFeatureGroup();
                return _addGroup.Enabled;
            }
        }
    }

}
