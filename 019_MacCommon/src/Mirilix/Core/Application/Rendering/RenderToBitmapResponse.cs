using System;
using Mirilix.PDF;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    /// What a render gave back: the result and, when it drew, the surface holding the page.
    /// Disposing the response disposes the surface.
    /// </summary>
    public class RenderToBitmapResponse : IDisposable
    {
        public RenderToBitmapResponse(RenderToBitmapRequest pRequest, DrawResult pResult, IRenderSurface pRenderSurface)
        {
            Request = pRequest;
            Result = pResult;
            RenderSurface = pRenderSurface;
        }

        public RenderToBitmapRequest Request { get; }

        public DrawResult Result { get; }

        public IRenderSurface RenderSurface { get; private set; }

        public void Dispose()
        {
            RenderSurface?.Dispose();
            RenderSurface = null;
        }
    }
}
