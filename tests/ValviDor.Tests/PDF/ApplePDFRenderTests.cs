/*
 * Drives the Apple render service, image row provider, bitmap surface and graphics adapter
 * directly, without the launched program. Each render test first hands PDFFactory a RenderFactory,
 * then builds its requests on in-memory documents. The service answers through a success callback
 * and a failure callback. The tests turn these into tasks with TaskCompletionSource, or into
 * captured locals when the answer must come before the call returns.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CoreGraphics;
using ElriLio.PDF.Adapter;
using Mirilix.Apple.PDF;
using Mirilix.Apple.PDF.PDFGraphicsApple.DrawImage;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Xunit;

namespace ValviDor.Tests.PDF
{
    /// <summary>
    /// The engine's Apple layer (013 render service and image rows, 010 graphics adapter) driven through the
    /// PDF engine stand-in.
    /// </summary>
    public class ApplePDFRenderTests
    {
        /// <summary>
        /// Builds a View request for the only page (100 by 200) of a new document, with an empty
        /// rectangle and the given scale.
        /// </summary>
        static RenderRequest RequestFor(float pScale, CancellationToken pToken)
        {
            var documents = new Documents(null);
            var document = documents.CreateNewDocument("render.pdf", false);
            document.Pages.Add(new Page(document, 100, 200));
            return new RenderRequest(document.Pages[0], BBRectangleF.Empty, pScale, 1f, 0, false, -1, new DrawParams(), RenderRequestType.View, pToken);
        }

        [Fact]
        public async Task RenderServiceDrawsAPageIntoABitmapOfItsScaledSize()
        {
            // Called before the service is made, so the engine's graphics factory is
            // RenderFactory's Apple one.
            PDFFactory.Create(new RenderFactory());
            var done = new TaskCompletionSource<RenderResponse>();
            // A failure turns its DrawResult into an exception, so the awaited task throws with
            // the result in its message.
            new AppleRenderService().RenderToBitmap(RequestFor(2f, CancellationToken.None),
                r => done.TrySetResult(r),
                (rq, result) => done.TrySetException(new Exception(result.ToString())));

            // The ten-second limit makes a render that never calls back fail the test instead of
            // hanging it.
            var response = await done.Task.WaitAsync(TimeSpan.FromSeconds(10));
            // The 100 by 200 page at scale 2 gives a 200 by 400 bitmap.
            Assert.Equal(200, response.Bitmap.Width);
            Assert.Equal(400, response.Bitmap.Height);
        }

        [Fact]
        public void ARequestCancelledBeforeItIsQueuedIsReportedCancelledAndNeverDrawn()
        {
            PDFFactory.Create(new RenderFactory());
            var cancel = new CancellationTokenSource();
            cancel.Cancel();
            bool completed = false;
            DrawResult? failed = null;
            // The captured locals are checked as soon as the call returns, so the Cancelled result
            // must be reported synchronously.
            new AppleRenderService().RenderToBitmap(RequestFor(1f, cancel.Token), r => completed = true, (rq, result) => failed = result);

            Assert.Equal(DrawResult.Cancelled, failed);
            Assert.False(completed);
        }

        [Fact]
        public async Task AMergedThumbnailIsAnsweredWithItsOwnRequestAndAnotherCallersCancelLeavesItDrawn()
        {
            PDFFactory.Create(new RenderFactory());
            var document = new Documents(null).CreateNewDocument("thumbs.pdf", false);
            document.Pages.Add(new Page(document, 100, 200));
            document.Pages.Add(new Page(document, 100, 200));
            RenderRequest Request(int pIndex, RenderRequestType pType, CancellationToken pToken) =>
                new RenderRequest(document.Pages[pIndex], BBRectangleF.Empty, 1f, 1f, 0, false, -1, new DrawParams(), pType, pToken);
            var service = new AppleRenderService();
            var shared = new CancellationTokenSource();
            var cancelled = new CancellationTokenSource();
            // Same page, type and token as the thumbnail queued at 104, so the two can be merged
            // while both wait.
            var merged = Request(0, RenderRequestType.Thumbnail, shared.Token);
            var other = Request(1, RenderRequestType.Thumbnail, CancellationToken.None);
            var mergedDone = new TaskCompletionSource<RenderResponse>();
            var otherDone = new TaskCompletionSource<RenderResponse>();

            // A view render waiting on the page lock keeps the thumbnails queued while they are asked for.
            Assert.True(document.Pages.PriorityLockEnter(0f, null, false));
            service.RenderToBitmap(Request(0, RenderRequestType.View, CancellationToken.None), r => { }, (rq, result) => { });
            service.RenderToBitmap(Request(0, RenderRequestType.Thumbnail, shared.Token), r => { }, (rq, result) => { });
            service.RenderToBitmap(merged, r => mergedDone.TrySetResult(r), (rq, result) => mergedDone.TrySetException(new Exception(result.ToString())));
            service.RenderToBitmap(Request(1, RenderRequestType.Thumbnail, cancelled.Token), r => { }, (rq, result) => { });
            service.RenderToBitmap(other, r => otherDone.TrySetResult(r), (rq, result) => otherDone.TrySetException(new Exception(result.ToString())));
            // The token is cancelled only after both page-1 thumbnails are queued, so the page-1
            // thumbnail without a token must still be drawn.
            cancelled.Cancel();
            // Releasing the lock lets the view render and then the queued thumbnails run.
            document.Pages.PriorityLockExit(0f);

            // Assert.Same checks that the response carries the caller's own request object, not
            // the one it was merged with.
            Assert.Same(merged, (await mergedDone.Task.WaitAsync(TimeSpan.FromSeconds(10))).Request);
            Assert.Same(other, (await otherDone.Task.WaitAsync(TimeSpan.FromSeconds(10))).Request);
        }

        [Fact]
        public void ImageRowsAreReadWholeAndInvertedWhenAsked()
        {
            var rows = new MemoryStream(new byte[] { 0x0F, 0xF0, 0x00, 0xFF });
            // The last argument asks for inversion, so each byte comes back as its complement:
            // 0x0F becomes 0xF0.
            var provider = new DirectImageDataProvider(rows, 16, 2, 1, 1, true);
            var row = new byte[2];

            // SizeInBytes covers the whole stream, both two-byte rows.
            Assert.Equal(4, provider.SizeInBytes);
            // Each DecodeRow reads the next row from the stream: first 0F F0, then 00 FF.
            provider.DecodeRow(row);
            Assert.Equal(new byte[] { 0xF0, 0x0F }, row);
            provider.DecodeRow(row);
            Assert.Equal(new byte[] { 0xFF, 0x00 }, row);
        }

        [Fact]
        public void ACloneKeepsItsOwnPixelsWhenTheOriginalIsDrawnOnOrDisposed()
        {
            var surface = new BitmapSurfaceCG(2, 2);
            // Writes 7 into the first pixel byte before cloning. The 9 written afterwards must not
            // reach the clone's buffer.
            System.Runtime.InteropServices.Marshal.WriteByte(surface.LockBits(), 0, 7);
            var clone = surface.Clone();
            System.Runtime.InteropServices.Marshal.WriteByte(surface.LockBits(), 0, 9);

            Assert.Equal(7, System.Runtime.InteropServices.Marshal.ReadByte(clone.LockBits()));
            // After the original is disposed, the clone still locks a non-null buffer of its own.
            surface.Dispose();
            Assert.NotEqual(IntPtr.Zero, clone.LockBits());
        }

        [Fact]
        public void ASurfaceSavedToAFileIsWrittenInTheFormatAsked()
        {
            string path = Path.GetTempFileName();
            try
            {
                using (var file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                    new BitmapSurfaceCG(2, 2).Save(file, PDFImageFormat.Jpeg);
                // FF D8 is the JPEG start-of-image marker.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(path)[..2]);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void GraphicsAdapterIsUnboundedUntilGivenASurface()
        {
            var adapter = new GraphicsAdapterMac();
            // With no surface, the adapter reports the size of BBRectangleF.Infinant.
            Assert.Equal(BBRectangleF.Infinant.Size, adapter.Size);

            // The CGSize given becomes the adapter's size, 30 by 40.
            adapter.SetGraphicsParameters(new CGSize(30, 40), true, 1f);
            Assert.Equal(new BBSizeF(30, 40), adapter.Size);
        }
    }
}
