using Mirilix.Core.Graphics;
using Mirilix.Framework.Views;
using Mirilix.PDF.PDFGraphics.Rendering;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// Capture columns specific to the MAC platform
    /// </summary>
    public class CaptureColumnMac : CaptureColumn
    {
        public const int ICON_SIZE = 16;

        /// <summary>
        /// Constructor, passing through to the superclass constructor.
        /// </summary>
        public CaptureColumnMac(string pName, string pSerializationKey, int pWidth, bool pVisible) : base(pName, pSerializationKey, pWidth, pVisible)
        {

        }

        /// <summary>
        /// Draw the button used to take a snapshot.
        /// </summary>
        /// <param name="pGraphics">The <see cref="Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics"/></param>
        /// <param name="pAnnotation">The <see cref="IAnnotationNode"/></param>
        /// <param name="pRect">The extent to draw within.</param>
        protected override void DrawCaptureButton(APDFGraphics pGraphics, IAnnotationNode pAnnotation, BBRectangleF pRect)
        {
            // The icon file is loaded and converted on every draw call and is not cached.
            var image = Mirilix.PDF.Adapter.Adapters.PlatformAdapter.GraphicsAdapter.FromFile(Mirilix.MacCommon.Properties.ResourcesMac.MarkupButtonPhotoIcon).ToADrawImage(pGraphics.PDFGraphicsFactory);

            // The icon is always drawn 16 by 16 from the top-left corner of pRect, whatever the
            // size of pRect.
            var rect = new BBRectangleF(pRect.X, pRect.Y, ICON_SIZE, ICON_SIZE);

            pGraphics.DrawImage(image, rect);
        }

        /// <summary>
        /// Returns true if the column can edit the specified annotation.
        /// </summary>
        public override bool CanEditColumn(IAnnotationNode pAnnotation)
        {
            // Only annotations with at least one attachment can be edited in this column.
            return pAnnotation.Annotation.Attachments.Count > 0;
        }
    }
}
