namespace Mirilix.Apple.PDF
{
    using System;
    using global::Foundation;
    using Mirilix.Core.Application.Rendering;
    using Mirilix.PDF;
    using Mirilix.PDF.Dependencies;
    using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
    using Mirilix.PDF.Util;
    using System.Threading;

    /// <summary>
    /// Base class for various operations that draw something on a page.
    /// Derived classes can contain the different implementations as necessary
    /// </summary>
    public class DrawOperationBase : NSOperation
    {
        private readonly RenderRequestHandler _handler;

        /// <summary>
        /// Keeps track of the request so the operation can be cancelled from userspace.
        /// </summary>
        protected CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Creates the operation with the token source used to cancel drawing.
        /// </summary>
        public DrawOperationBase(CancellationTokenSource pCancelTokenSource)
        {
            // The graphics factory is taken when the operation is created, not when it runs.
            _handler = new RenderRequestHandler(PDFFactory.Worker.GetActiveGraphicsFactory());
            _cancellationTokenSource = pCancelTokenSource;
        }

        /// <inheritdoc />
        public override bool IsConcurrent { get { return false; } }

        /// <inheritdoc />
        public override bool Asynchronous { get { return false; } }

        /// <summary>
        /// Determine queue priority and and qos
        /// </summary>
        protected static NSOperationQueuePriority DetermineQueuePriority(RenderRequestType type)
        {
            // View requests go ahead of every other type in the serial queue; all others share
            // Low.
            return type == RenderRequestType.View ? NSOperationQueuePriority.High : NSOperationQueuePriority.Low;
        }

        /// <summary>
        /// Create the renderable bitmap object to draw the page on
        /// If a <see cref="RenderRequest"/> is passed in, draws the page.
        /// </summary>
        protected (DrawResult, PageResponse) TryDrawPage(PageRequest pageRequest)
        {
            bool lockTaken = false;
            try
            {
                System.Console.WriteLine(string.Format("DrawOperation: Main starting for page # {0}", pageRequest.Page.Index));

                if (IsCancelled)
                {
                    return (DrawResult.Cancelled, null);
                }

                if (pageRequest.Page.Document.DocCatalog == null)
                {
                    return (DrawResult.Fail, null);
                }

                // Waits on the document's page lock with priority 2; failing to get it counts as
                // Fail, not Cancelled.
                if (!pageRequest.Page.Document.Pages.PriorityLockEnter(2f, pageRequest.Page, false) )
                {
                    System.Console.WriteLine(string.Format("DrawOperation: Failed to lock for page # {0}", pageRequest.Page.Index));
                    return (DrawResult.Fail, null);
                }

                lockTaken = true;

                // Checked again after the lock wait, since cancellation may arrive while waiting.
                if (IsCancelled)
                {
                    return (DrawResult.Cancelled, null);
                }

                // The page is already used above, so a null page would throw before this point and
                // end in the catch.
                if (pageRequest.Page == null)
                {
                    return (DrawResult.Fail, null);
                }

                var (result, bitmap) = _handler.TryDraw(pageRequest, _cancellationTokenSource);
                // A bitmap drawn after cancellation is disposed here, so callers never get one
                // from a cancelled operation.
                if (IsCancelled)
                {
                    bitmap?.Dispose();
                    return (DrawResult.Cancelled, null);
                }

                // Any non-OK result from the handler is passed on unchanged, with the bitmap
                // discarded.
                if (result != DrawResult.OK)
                {
                    System.Console.WriteLine(string.Format("DrawOperation: Bad draw result for page # {0} with result {1}", pageRequest.Page.Index, result));
                    PDFUtil.Report.Warn($"Draw for document {pageRequest.Page.Document?.FileName} and page {pageRequest.Page.Index} failed with result: {result}");
                    bitmap?.Dispose();
                    return (result, null);
                }

                if (IsCancelled)
                {
                    bitmap?.Dispose();
                    return (DrawResult.Cancelled, null);
                }

                return (result, new PageResponse(pageRequest, bitmap));
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                if (IsCancelled)
                {
                    return (DrawResult.Cancelled, null);
                }

                return (DrawResult.Fail, null);
            }
            finally
            {
                // Once the lock was entered, it is released with the same priority on every return,
                // reached through DocCatalog.Pages instead of Document.Pages.
                if (lockTaken)
                {
                    pageRequest?.Page?.Document?.DocCatalog?.Pages?.PriorityLockExit(2f);
                }
            }
        }

        /// <summary>
        /// Checks whether or not this operation fulfills the request.
        /// </summary>
        /// <param name="request">The render request to fullfill</param>
        /// <returns>True if the request matches the pending request.</returns>
        public virtual bool DoesFulfillRequest(RenderRequest request)
        {
            return false;
        }
    }
}
