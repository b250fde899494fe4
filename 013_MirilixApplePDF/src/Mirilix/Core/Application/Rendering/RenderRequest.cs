namespace Mirilix.Core.Application.Rendering
{
    using System.Collections.Generic;
    using System.Threading;
    using Mirilix.Core.Graphics;
    using Mirilix.PDF;
    using Mirilix.PDF.Dependencies;
    using Mirilix.PDF.PDFGraphics;
    using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

    /// <summary>
    /// What a render is for; View renders go ahead of the others in the render queue.
    /// </summary>
    public enum RenderRequestType
    {
        View,
        Thumbnail,
        Preview,
        MemoryBackedBitmap
    }

    /// <summary>
    /// One page to draw: the page, the part of it, the scale and rotation, and the draw options.
    /// </summary>
    public class PageRequest
    {
        /// <summary>
        /// Creates the request for one page.
        /// </summary>
        public PageRequest(Page page, BBRectangleF frame, float scale, float baseScale, int rotation, bool drawForPrint, int progressId, DrawParams drawParams)
        {
            Page = page;
            Frame = frame;
            Scale = scale;
            BaseScale = baseScale;
            Rotation = rotation;
            DrawForPrint = drawForPrint;
            ProgressID = progressId;
            DrawParams = drawParams ?? new DrawParams();
        }

        public Page Page { get; }

        /// <summary>
        /// The part of the page to draw; an empty frame draws the whole page.
        /// </summary>
        public BBRectangleF Frame { get; }

        public float Scale { get; }

        public float BaseScale { get; }

        public int Rotation { get; }

        public bool DrawForPrint { get; }

        public int ProgressID { get; }

        public DrawParams DrawParams { get; }
    }

    /// <summary>
    /// A request to render one page to a bitmap, with its type and cancellation token.
    /// </summary>
    public class RenderRequest
    {
        /// <summary>
        /// Creates the request; the page information is kept as a <see cref="PageRequest"/>.
        /// </summary>
        public RenderRequest(Page page, BBRectangleF frame, float scale, float baseScale, int rotation, bool drawForPrint, int progressId, DrawParams drawParams, RenderRequestType type, CancellationToken token)
        {
            PageInfo = new PageRequest(page, frame, scale, baseScale, rotation, drawForPrint, progressId, drawParams);
            Type = type;
            Token = token;
        }

        public PageRequest PageInfo { get; }

        public Page Page => PageInfo.Page;

        public RenderRequestType Type { get; }

        public CancellationToken Token { get; }
    }

    /// <summary>
    /// A request to render several pages in one operation.
    /// </summary>
    public class BatchRenderRequest
    {
        /// <summary>
        /// Creates the batch; pages are drawn in the order given.
        /// </summary>
        public BatchRenderRequest(IEnumerable<PageRequest> requests, RenderRequestType type, CancellationToken token)
        {
            Requests = new List<PageRequest>(requests);
            Type = type;
            Token = token;
        }

        public IReadOnlyList<PageRequest> Requests { get; }

        public RenderRequestType Type { get; }

        public CancellationToken Token { get; }
    }

    /// <summary>
    /// The bitmap drawn for one page request.
    /// </summary>
    public class PageResponse
    {
        public PageResponse(PageRequest request, IRenderableBitmap bitmap)
        {
            Request = request;
            Bitmap = bitmap;
        }

        public PageRequest Request { get; }

        public IRenderableBitmap Bitmap { get; }
    }

    /// <summary>
    /// The bitmap drawn for a render request.
    /// </summary>
    public class RenderResponse
    {
        public RenderResponse(IRenderableBitmap bitmap, RenderRequest request)
        {
            Bitmap = bitmap;
            Request = request;
        }

        public IRenderableBitmap Bitmap { get; }

        public RenderRequest Request { get; }
    }

    /// <summary>
    /// The bitmaps drawn for a batch, one per page request, in request order.
    /// </summary>
    public class BatchRenderResponse
    {
        public BatchRenderResponse(BatchRenderRequest request, List<PageResponse> responses)
        {
            Request = request;
            Responses = responses;
        }

        public BatchRenderRequest Request { get; }

        public List<PageResponse> Responses { get; }
    }

    public delegate void RenderComplete(RenderResponse response);

    public delegate void RenderFailed(RenderRequest request, DrawResult result);

    public delegate void BatchRenderComplete(BatchRenderResponse response);

    public delegate void BatchRenderFailed(BatchRenderRequest request, DrawResult result);

    /// <summary>
    /// Renders single pages to bitmaps.
    /// </summary>
    public interface IRenderService
    {
        void RenderToBitmap(RenderRequest request, RenderComplete complete, RenderFailed failed);
    }

    /// <summary>
    /// Renders several pages to bitmaps in one operation.
    /// </summary>
    public interface IBatchRenderService
    {
        void RenderToBitmaps(BatchRenderRequest request, BatchRenderComplete complete, BatchRenderFailed failed);
    }
}
