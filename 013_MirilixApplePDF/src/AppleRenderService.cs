namespace Mirilix.Apple.PDF
{
    using System.Linq;
    using global::Foundation;
    using Core.Application.Rendering;

    /// <summary>
    /// Renders pages to bitmaps on a serial operation queue.
    /// </summary>
    public class AppleRenderService : IRenderService, IBatchRenderService
    {
        /// <summary>
        /// One operation at a time, so renders never overlap and run in queue priority order rather
        /// than in parallel.
        /// </summary>
        private readonly NSOperationQueue _dispatchQueue;

        /// <summary>
        /// Creates the service and its operation queue.
        /// </summary>
        public AppleRenderService()
        {
            _dispatchQueue = new NSOperationQueue
            {
                MaxConcurrentOperationCount = 1,
                QualityOfService = NSQualityOfService.UserInteractive
            };
        }

        /// <inheritdoc />
        public void RenderToBitmap(RenderRequest request, RenderComplete complete, RenderFailed failed)
        {
            // A matching thumbnail render still pending takes this request's callbacks, so no new
            // operation is queued; the pending one was made under this same token, registered already.
            if (FulfilledWithPreviouslyEnqueuedOperation(request, complete, failed))
            {
                return;
            }

            var operation = new DrawOperation(request, complete, failed);

            // If the token is already cancelled, Register runs this at once, so the operation is
            // cancelled before RenderOnQueue sees it.
            request.Token.Register(() =>
            {
                if (!operation.IsCancelled && !operation.IsFinished)
                {
                    operation.Cancel();
                }
            });

            RenderOnQueue(operation);
        }

        /// <inheritdoc />
        public void RenderToBitmaps(BatchRenderRequest request, BatchRenderComplete complete, BatchRenderFailed failed)
        {
            var operation = new MultiPageDrawOperation(request, complete, failed);

            request.Token.Register(() =>
            {
                if (!operation.IsCancelled && !operation.IsFinished)
                {
                    operation.Cancel();
                }
            });

            RenderOnQueue(operation);
        }

        /// <summary>
        /// Returns true when a pending, uncancelled and unfinished DrawOperation for the same page,
        /// thumbnail type and token has taken the callbacks; only the first match is used.
        /// </summary>
        private bool FulfilledWithPreviouslyEnqueuedOperation(RenderRequest request, RenderComplete complete, RenderFailed failed)
        {
            // Different thumbnail sizes taken at the same time can be fulfilled with the same render
            var previous = _dispatchQueue.Operations
                .Where(o => o is DrawOperation && ((DrawOperation)o).DoesFulfillRequest(request) && !o.IsCancelled && !o.IsFinished)
                .ToList();

            if (previous.Count > 0)
            {
                ((DrawOperation)previous.First()).AddCallbacks(request, complete, failed);
                return true;
            }

            return false;
        }

        private void RenderOnQueue(DrawOperationBase operation)
        {
            // An operation cancelled before queueing is disposed and never added; its Cancel has
            // already reported Cancelled to the failure callback.
            if (operation.IsCancelled)
            {
                operation.Dispose();
                return;
            }
            _dispatchQueue.AddOperation(operation);
        }
    }
}
