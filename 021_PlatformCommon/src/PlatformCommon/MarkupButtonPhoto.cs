/*
 * Markup button that draws a fixed image and opens the capture viewer, offered only for markups
 * with at least one attachment.
 */
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Attachments;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics;
using Mirilix.Apple.PDF;
using Foundation;
using Mirilix.Core.Framework.DocumentView;

namespace PlatformCommon
{
    public class MarkupButtonPhoto : AMarkupButton
    {
        private readonly IBBImage _image;

        public MarkupButtonPhoto(IBBImage pImage)
        {
            _image = pImage;
        }

        public override bool IsSupported(AnnotationMarkup pAnnMarkup)
        {
            return pAnnMarkup.Attachments.Count > 0 ? true : false;
        }

        public override void Paint(APDFGraphics pGraphics, BBRectangleF pBoundingBox)
        {
            // The rectangle is mirrored because of the -1 Y scale below. For example, a box at Y
            // 20 with height 40 gives Y -60, and the scale maps -60 to -20 back onto 20 to 60. The
            // image therefore fills the box's area with its vertical axis inverted.
            BBRectangleF oRect = new BBRectangleF(pBoundingBox.X, -(pBoundingBox.Y + pBoundingBox.Height), pBoundingBox.Width, pBoundingBox.Height);

            // Pushing the graphics state before the flip and popping it after keeps the scale from
            // affecting later drawing.
            pGraphics.PushGS(GSCloneEnum.Clone_Context);
            pGraphics.ScaleTransform(1.0f, -1.0f);
            pGraphics.DrawImage(_image.ToADrawImage(pGraphics.PDFGraphicsFactory), oRect, true);
            pGraphics.PopGS();
        }

        public override void Execute(IDocumentCanvasCore pDocumentCanvas, AnnotationMarkup pAnnMarkup)
        {
            AApplicationBase.Core.PresentCaptureViewer(pDocumentCanvas, pAnnMarkup);
        }
    }
}
