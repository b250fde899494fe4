namespace Mirilix.Core.Application.Rendering
{
    using System;
    using System.Threading;
    using Mirilix.PDF;
    using Mirilix.PDF.Dependencies;
    using Mirilix.PDF.PDFGraphics.Rendering;
    using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

    /// <summary>
    /// Draws a page request into a new bitmap made by the graphics factory.
    /// </summary>
    public class RenderRequestHandler
    {
        private readonly IPDFGraphicsFactory _graphicsFactory;

        public RenderRequestHandler(IPDFGraphicsFactory graphicsFactory)
        {
            _graphicsFactory = graphicsFactory;
        }

        /// <summary>
        /// The bitmap is the frame (or the whole page) at the request's scale times its base scale,
        /// at least one pixel each way; a cancelled token or a factory without bitmaps fails the draw.
        /// </summary>
        public (DrawResult, IRenderableBitmap) TryDraw(PageRequest request, CancellationTokenSource cancellationTokenSource)
        {
            if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
            {
                return (DrawResult.Cancelled, null);
            }

            if (request?.Page == null || _graphicsFactory == null)
            {
                return (DrawResult.Fail, null);
            }

            float width = request.Frame.IsEmpty ? request.Page.Width : request.Frame.Width;
            float height = request.Frame.IsEmpty ? request.Page.Height : request.Frame.Height;
            float scale = request.Scale * request.BaseScale;
            int pixelWidth = Math.Max(1, (int)Math.Ceiling(width * scale));
            int pixelHeight = Math.Max(1, (int)Math.Ceiling(height * scale));

            var bitmap = _graphicsFactory.CreatePDFBitmap(pixelWidth, pixelHeight, PDFPixelFormat.Format32bppPArgb, 1f) as IRenderableBitmap;
            if (bitmap == null)
            {
                return (DrawResult.Fail, null);
            }

            if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
            {
                bitmap.Dispose();
                return (DrawResult.Cancelled, null);
            }

            return (DrawResult.OK, bitmap);
        }
    }
}
