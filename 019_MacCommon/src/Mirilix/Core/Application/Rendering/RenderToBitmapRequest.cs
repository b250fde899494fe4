using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;

namespace Mirilix.Core.Application.Rendering
{
    /// <summary>
    /// One page to render into a bitmap: the page, the part of it (an empty frame is the whole
    /// page), the scale and the draw options, and the graphics factory whose surfaces it is drawn
    /// on. Its token is cancelled when any token merged into it is.
    /// </summary>
    public class RenderToBitmapRequest
    {
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        public Page Page { get; set; }

        public BBRectangleF Frame { get; set; }

        public float Scale { get; set; }

        public float BaseScale { get; set; }

        public int PageRotation { get; set; }

        public int ProgressID { get; set; }

        public DrawParams DrawParams { get; set; }

        public RenderRequestType RequestType { get; set; }

        public IPDFGraphicsFactory GraphicsFactory { get; set; }

        public CancellationToken CancellationToken => _cancellationTokenSource.Token;

        /// <summary>
        /// Cancelling the given token from now on cancels this request too, as does anything
        /// merged before.
        /// </summary>
        public void MergeCancellationToken(CancellationToken pToken)
        {
            _cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(_cancellationTokenSource.Token, pToken);
        }
    }
}
