namespace Mirilix.Apple.PDF
{
    using System;
    using Mirilix.Core.Application.Rendering;
    using Mirilix.PDF;
    using Mirilix.PDF.Util;
    using System.Threading;

    /// <summary>
    /// Represents a draw operation for a specific render request type.
    /// </summary>
    public class DrawOperation : DrawOperationBase
    {
        /// <summary>
        /// The request passed in from a user.
        /// </summary>
        protected readonly RenderRequest _request;

        /// <summary>
        /// Not readonly, because AddCallbacks combines more handlers into these delegates when
        /// identical requests are merged.
        /// </summary>
        private RenderComplete _completionAction;
        private RenderFailed _failureAction;

        /// <summary>
        /// Constructor for a DrawOperation.
        /// </summary>
        /// <param name="request">Represents drawing infomation</param>
        /// <param name="completionHandler">The completion action handler.</param>
        /// <param name="failureActionHandler">The failure action handler.</param>
        public DrawOperation(
            RenderRequest request,
            RenderComplete completionHandler,
            RenderFailed failureActionHandler) : base(CancellationTokenSource.CreateLinkedTokenSource(request.Token))
        {
            _request = request;
            _completionAction = completionHandler;
            _failureAction = failureActionHandler;
            QualityOfService = global::Foundation.NSQualityOfService.UserInteractive;
            QueuePriority = DetermineQueuePriority(request.Type);
        }

        /// <summary>
        /// The index of the page the request is for.
        /// </summary>
        public int RequestPageIndex
        {
            get { return _request.Page.Index; }
        }

        /// <inheritdoc />
        public override void Main()
        {
            try
            {
                // Cancelled before start: Cancel already reported the failure while not executing,
                // so returning here avoids a second report.
                if (IsCancelled)
                {
                    return;
                }

                // The response bitmap goes to the completion callbacks; with merged callbacks
                // every subscriber gets the same bitmap instance.
                var (result, responsePacket) = TryDrawPage(_request.PageInfo);
                if (result == DrawResult.OK)
                {
                    _completionAction?.Invoke(new RenderResponse(responsePacket.Bitmap, _request));
                }
                else
                {
                    _failureAction?.Invoke(_request, result);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                // An exception after cancellation is reported as Cancelled instead of Fail.
                if (IsCancelled)
                {
                    _failureAction?.Invoke(_request, DrawResult.Cancelled);
                }
                else
                {
                    _failureAction?.Invoke(_request, DrawResult.Fail);
                }
            }
        }

        /// <inheritdoc />
        public override void Cancel()
        {
            base.Cancel();

            // Cancels the linked source so the drawing handler, which holds this token source, can
            // stop mid-draw; the caller's token itself is not cancelled.
            if (_cancellationTokenSource.IsCancellationRequested != true)
            {
                _cancellationTokenSource.Cancel();
            }

            // if not executing then info main finds out
            if (IsExecuting != true)
            {
                // Only reports here when not executing; a running Main reports its own result, so
                // the failure callback runs once for that case.
                _failureAction?.Invoke(_request, DrawResult.Cancelled);
            }
        }

        /// <inheritdoc />
        public override bool DoesFulfillRequest(RenderRequest request)
        {
            // Only thumbnail requests are merged; two View requests for one page still render
            // separately. Only a request under the same token is merged, since the pending request's token
            // cancels the render for every merged caller.
            var isTypeSame = request.Type == RenderRequestType.Thumbnail && _request.Type == RenderRequestType.Thumbnail;
            var isSamePage = request.Page == _request.Page;
            return isTypeSame && isSamePage && request.Token == _request.Token;
        }

        /// <summary>
        /// If a new render request comes in that is the same as one currently enqueued, that enqueued operation can fullfil the new request and should subscribe
        /// its callbacks.
        /// </summary>
        public void AddCallbacks(RenderRequest request, RenderComplete complete, RenderFailed failed)
        {
            // Each merged caller is answered with its own request.
            _completionAction += response => complete?.Invoke(new RenderResponse(response.Bitmap, request));
            _failureAction += (pendingRequest, result) => failed?.Invoke(request, result);
        }
    }
}
