/*
 * Removes a leader from a callout free-text annotation at the pointer position. The handler acts
 * only when there is an active document context whose active annotation is an AnnotationFreeText.
 * Enabled checks the first annotation in the active state against AddLeader.CanDeleteLeader at the
 * same screen point, and Visible follows the callout flag.
 */
using PlatformCommon;
using Mirilix.MacCommon.Properties;
using Mirilix.Apple.Resources;
using Mirilix.Core.Registration;
using Mac.Common.Application;
using Mirilix.PDF.Framework.User;

namespace Mac.Common.User
{
	public class DeleteLeaderFeature : Feature
	{
        public DeleteLeaderFeature() : base("Delete.Leader", ResourcesMac.LeaderDelete, Resources.StrDeleteLeader) { }

        protected override void FeatureHandler(object sender, System.EventArgs e)
        {
            var context = AApplicationBase.Core.ActiveDocumentContext;
            // The canvas is null when there is no context; it is used only inside the context
            // check below.
            var canvas = context == null ? null : context.DocumentCanvas as ADocumentCanvas;

            if (context != null)
            {
                var annotation = context.ActiveAnnotation as Mirilix.PDF.Annotations.AnnotationFreeText;
                if (annotation != null)
                {
                    // The current PDF pointer position is converted to screen coordinates so
                    // AddLeader can find the leader under it.
                    var currScreenPoint = canvas.PDFToScreen(AApplicationBase.Core.InputManagerInterface.CurrentPDFPoint);
                    AddLeader.DeleteLeader(annotation, currScreenPoint);
                }
            }
        }

        public override bool Enabled
        {
            get
            {
                // With no annotations there is nothing to delete, so the feature is disabled
                // before any indexing.
                if (AApplicationMac.Core.ActiveAnnotationsStateProvider.Annots == null ||
                    AApplicationMac.Core.ActiveAnnotationsStateProvider.Annots.Count == 0)
                    return false;

                bool bIsCallout = AApplicationMac.Core.ActiveAnnotationsStateProvider.IsCallout;
                // Only the first annotation is examined; it is null here when that annotation is
                // not free text.
                Mirilix.PDF.Annotations.AnnotationFreeText annot = AApplicationMac.Core.ActiveAnnotationsStateProvider.Annots[0] as Mirilix.PDF.Annotations.AnnotationFreeText;

                var context = AApplicationBase.Core.ActiveDocumentContext;
                var canvas = context.DocumentCanvas as ADocumentCanvas;
                var currScreenPoint = canvas.PDFToScreen(AApplicationMac.Core.InputManager.CurrentPDFPoint);

                // Both the callout flag and AddLeader's test at the pointer must pass.
                return bIsCallout && AddLeader.CanDeleteLeader(canvas, annot, currScreenPoint);
            }
        }

        public override bool Visible
        {
            get
            {
                return AApplicationMac.Core.ActiveAnnotationsStateProvider.IsCallout;
            }
        }
    }
}
