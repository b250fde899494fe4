/*
 * Camera capture for markups. The feature is visible only when a camera device exists, and it is
 * enabled only when the base commenting checks also pass. When a primary markup exists, the
 * handler opens a capture viewer anchored to that annotation. The viewer runs in video or image
 * mode according to a preference. Each captured file is attached to the markup, and the viewer is
 * then presented for the result. Without a markup, the handler switches input to another
 * interaction by key.
 */
using System;

using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Application;
using Mac.Common.User;
using Mirilix.Framework;
using Mac.Common.Application;

namespace Mac.Common
{
    public class MarkupCaptureFromCameraFeature : AMarkupCaptureFeature
    {
        #region Constructors
        public MarkupCaptureFromCameraFeature() : base("Markup.CameraImage", ResourcesMac.CaptureCommandBarIcon, Mirilix.Apple.Resources.Resources.StrCapture)
        {
        }
        #endregion

        #region Base overrides
        public override bool Enabled
        {
            get
            {
                // Checks the camera again at enable time because the device can disappear after
                // the menu is built.
                return base.Enabled && CaptureSessionMac.IsCameraDeviceAvailable();
            }
        }

        public override bool Visible
        {
            get
            {
                return (CaptureSessionMac.IsCameraDeviceAvailable());
            }
        }

        public override Mirilix.Framework.Menu.IMenuItem BuildMenuItem()
        {
            Mirilix.Framework.Menu.IMenuItem item = base.BuildMenuItem();
            item.Title = Mirilix.Apple.Resources.Resources.StrFromCameraEllipsis;
            return item;
        }

        #endregion

        #region Internal implementation
        protected override void FeatureHandler(object sender, System.EventArgs e)
        {
            AnnotationMarkup annMarkup = GetPrimaryActiveAnnotation();
            if (annMarkup != null)
            {
                CaptureStateEnum captureState = CaptureStateEnum.Image;
                // Only the value 1 selects video; every other value keeps image mode.
                if (Mirilix.PDF.APreferences.Keg.CameraMode == 1)
                {
                    captureState = CaptureStateEnum.Video;
                }

                CaptureManagerMac captureManager = new CaptureManagerMac(captureState, AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas, AApplicationMac.Core.DocumentViewManager.View, annMarkup);
                captureManager.OnImageCaptured += (pFilePath) =>
                {
                    // The extension passed must match the capture kind: ".jpg" here and ".mp4" for
                    // video.
                    CaptureSupport.AttachMediaFromCameraToMarkup(annMarkup, pFilePath, ".jpg", Mirilix.Framework.Redline.Core.BatchAnnotationManager, true);
                };
                captureManager.OnVideoCaptured += (pFilePath) =>
                {
                    CaptureSupport.AttachMediaFromCameraToMarkup(annMarkup, pFilePath, ".mp4", Mirilix.Framework.Redline.Core.BatchAnnotationManager, true);
                };
                // Assigned with = rather than +=, so it replaces any earlier handler.
                // CaptureManagerMac calls it after the media event, so the file is already
                // attached when the viewer command runs.
                captureManager.OnCaptureSuccess = () =>
                {
                    captureManager.CaptureViewModel.PresentViewerCommand.Execute(null);
                };
                captureManager.ShowViewer();
            }
            else
            {
                // With no markup to attach to, the handler hands off to a separate interaction
                // instead of opening the viewer here.
                AApplicationMac.Core.InputManager.SetCurrentInteraction("AddCameraImage");
            }
        }
        #endregion
    }
}
