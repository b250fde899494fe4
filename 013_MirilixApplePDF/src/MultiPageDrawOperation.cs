/*
 * Draws every page request of a batch in order on the render queue and reports the whole batch
 * through one completion or one failure callback. Each page goes through the base TryDrawPage, and
 * drawn pages are collected until all succeed. Cancellation flows through a token source linked to
 * the batch token, so cancelling this operation does not cancel the caller's token.
 */
namespace Mirilix.Apple.PDF
{
    using Mirilix.Core.Application.Rendering;
    using Mirilix.PDF;
    using Mirilix.PDF.Util;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <inheritdoc />
    public class MultiPageDrawOperation : DrawOperationBase
    {
        private BatchRenderRequest _requests;
        private readonly BatchRenderComplete _completionAction;
        private readonly BatchRenderFailed _failureAction;

        /// <inheritdoc />
        public MultiPageDrawOperation(
            BatchRenderRequest requests,
            BatchRenderComplete completionHandler,
            BatchRenderFailed failureActionHandler) : base(CancellationTokenSource.CreateLinkedTokenSource(requests.Token))
        {
            _requests = requests;
            _completionAction = completionHandler;
            _failureAction = failureActionHandler;
            QualityOfService = global::Foundation.NSQualityOfService.UserInteractive;
            // View batches get High queue priority and any other type Low, so on the serial queue
            // waiting View work is started first.
            QueuePriority = DetermineQueuePriority(requests.Type);
        }

        /// <inheritdoc />
        public override void Main()
        {
            // Declared outside the try so the catch can dispose bitmaps already drawn.
            var responses = new List<PageResponse>();
            try
            {
                // If cancelled before starting, Cancel already invoked the failure callback
                // because the operation was not executing.
                if (IsCancelled)
                {
                    return;
                }

                foreach (var request in _requests.Requests)
                {
                    var (result, responsePacket) = TryDrawPage(request);
                    if (result == DrawResult.OK)
                    {
                        responses.Add(responsePacket);
                    }
                    else
                    {
                        // The first non-OK page ends the batch. For results OK, OK, Cancelled, two
                        // bitmaps are disposed and the batch fails with Cancelled.
                        foreach (var resp in responses)
                        {
                            if(resp == null)
                            {
                                continue;
                            }

                            resp.Bitmap?.Dispose();
                        }

                        _failureAction?.Invoke(_requests, result);
                        return;
                    }
                }

                // Responses are in the same order as _requests.Requests.
                _completionAction?.Invoke(new BatchRenderResponse(_requests, responses));
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                foreach (var resp in responses)
                {
                    resp?.Bitmap?.Dispose();
                }

                if (IsCancelled)
                {
                    _failureAction?.Invoke(_requests, DrawResult.Cancelled);
                }
                else
                {
                    _failureAction?.Invoke(_requests, DrawResult.Fail);
                }
            }
        }

        /// <inheritdoc />
        public override void Cancel()
        {
            base.Cancel();

            if (_cancellationTokenSource.IsCancellationRequested != true)
            {
                // TryDraw hands this source to the render handler, so cancelling it also stops a
                // draw in progress.
                _cancellationTokenSource.Cancel();
            }

            // if not executing then info main finds out
            if (IsExecuting != true)
            {
                // While executing, Main reports the outcome itself, so the callback is not invoked
                // here.
                _failureAction?.Invoke(_requests, DrawResult.Cancelled);
            }
        }
    }
}
