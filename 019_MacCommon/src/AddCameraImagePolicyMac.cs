/*
 * Policy that shows an image-only capture viewer over the document view and, when a file arrives,
 * places it as an image at the view centre. The interaction owns this policy and the policy points
 * back through a weak reference, so the policy alone does not keep the interaction alive. Every
 * callback ends by restoring the default interaction.
 */
using System;
using System.IO;
using PlatformCommon;
using WeakReferenceExtensions = SelleTro.Framework.WeakReferenceExtensions;
using Mirilix.PDF.UI;
using Mirilix.PDF.UI.Mac;
using Mac.Common.Application;
using Mirilix.PDF.Util;
using Mirilix.PDF;
using Mirilix.Core.Application;
using CoreGraphics;
using Mirilix.Apple.PDF;
using Mirilix.Core.Application.Annotations;
using static Mirilix.Framework.Redline;

namespace Mac.Common
{
    public class AddCameraImagePolicyMac : AddImagePolicyMac
    {
        private WeakReference<AddCameraImageMac> m_oInteraction;

        public AddCameraImagePolicyMac(AddCameraImageMac pInteraction) : base(pInteraction)
        {
            m_oInteraction = new WeakReference<AddCameraImageMac>(pInteraction);
        }

        public override AddBBImage Interaction
        {
            get { return WeakReferenceExtensions.GetTarget(m_oInteraction); }
        }

        public override void Init()
        {
            // With no annotation passed, CaptureManagerMac.ShowViewer anchors the popover to a 1x1
            // rect at the centre of the view.
            CaptureManagerMac captureManager = new CaptureManagerMac(CaptureStateEnum.Image, AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas, AApplicationMac.Core.DocumentViewManager.View);
            captureManager.OnImageCaptured += this.DoOnImageCaptured;
            captureManager.OnViewerClosedByUser += AApplicationMac.Core.InputManager.SetDefaultInteraction;
            // CaptureManagerMac raises OnCaptureSuccess right after OnImageCaptured, so the viewer
            // closes only after DoOnImageCaptured has placed the image.
            captureManager.OnCaptureSuccess += captureManager.CloseViewer;
            captureManager.ShowViewer();
        }

        public void DoOnImageCaptured(string pFileName)
        {
            if (File.Exists(pFileName))
            {
                SetImage(pFileName);
                var macNSView = AApplicationMac.Core.DocumentViewManager.View;
                // A view 800 by 600 gives the screen centre (400, 300), which is converted to PDF
                // space as the placement point.
                Interaction.TouchPoint = AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas.ScreenToPDF(
                    GraphicUtil.FindCenter(macNSView.Bounds.ToBBRectF()));
                Interaction.PlaceImage();
            }
            else
            {
                PDFUtil.Report.Err("Trying to add a camera image from an invalid file.");
            }
            // Runs on both the success and the error path, so the add-image mode never stays
            // active after a capture.
            AApplicationMac.Core.InputManager.SetDefaultInteraction();
        }
    }
}
