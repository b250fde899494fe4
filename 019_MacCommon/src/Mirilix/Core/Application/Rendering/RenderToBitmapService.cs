using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Util;

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    /// Renders queued page requests into surfaces of the request's graphics factory, one at a time
    /// on the scheduler it is given, and hands each response to the request's callback.
    /// </summary>
    public class RenderToBitmapService
    {
        private readonly TaskScheduler _scheduler;

        public RenderToBitmapService(TaskScheduler pScheduler)
        {
            _scheduler = pScheduler ?? TaskScheduler.Default;
        }

        public void QueueRenderRequest(RenderToBitmapRequest pRequest, Action<RenderToBitmapResponse> pComplete)
        {
            Task.Factory.StartNew(() => pComplete?.Invoke(Render(pRequest)), CancellationToken.None, TaskCreationOptions.None, _scheduler);
        }

        /// <summary>
        /// The surface is the frame (or the whole page) at the scale times the base scale, at least
        /// one pixel each way. A cancelled request, a request without a page or factory, or a draw
        /// that throws gives no surface.
        /// </summary>
        private static RenderToBitmapResponse Render(RenderToBitmapRequest pRequest)
        {
            if (pRequest.CancellationToken.IsCancellationRequested)
            {
                return new RenderToBitmapResponse(pRequest, DrawResult.Cancelled, null);
            }
            if (pRequest.Page == null || pRequest.GraphicsFactory == null)
            {
                return new RenderToBitmapResponse(pRequest, DrawResult.Fail, null);
            }

            float width = pRequest.Frame.IsEmpty ? pRequest.Page.Width : pRequest.Frame.Width;
            float height = pRequest.Frame.IsEmpty ? pRequest.Page.Height : pRequest.Frame.Height;
            float scale = pRequest.Scale * pRequest.BaseScale;
            IRenderSurface surface = pRequest.GraphicsFactory.CreateRenderSurface(Math.Max(1, (int)Math.Ceiling(width * scale)), Math.Max(1, (int)Math.Ceiling(height * scale)));
            try
            {
                APDFGraphics graphics = pRequest.GraphicsFactory.CreatePDFGraphics(surface, APDFGraphicsType.NotSet);
                bool drawn = pRequest.Page.Draw(graphics, pRequest.Frame, pRequest.ProgressID, pRequest.Scale, pRequest.BaseScale, pRequest.DrawParams);
                if (pRequest.CancellationToken.IsCancellationRequested || !drawn)
                {
                    surface.Dispose();
                    return new RenderToBitmapResponse(pRequest, drawn ? DrawResult.Cancelled : DrawResult.Fail, null);
                }
                return new RenderToBitmapResponse(pRequest, DrawResult.OK, surface);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                surface.Dispose();
                return new RenderToBitmapResponse(pRequest, DrawResult.Fail, null);
            }
        }
    }
}
