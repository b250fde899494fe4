namespace ElriLio.Registration
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using AppKit;
    using Foundation;

    using MacUIControls;

    using Mirilix.Core.Registration.Dependencies;
    using Mirilix.Core.Utilities.GUI;

    /// <summary>
    /// Shows a determinate bar that fills on a timer while other work runs, and closes when
    /// FinishProgress is called. StartProgress starts a background loop that adds 0.2 on the main
    /// thread every 20 ms. The loop stops when the bar reaches 100, cancel is requested, or
    /// FinishProgress sets _didFinish. Uninterrupted, that is 500 steps, at least about ten
    /// seconds. Result reports Cancel only when the Cancel button fired the token.
    /// </summary>
    public class ProgressDialog : BBPanel, IUIProgressWindow
    {
        private NSProgressIndicator _progress;
        /// <summary>
        /// Shared by the background loop and FinishProgress; setting it ends the loop.
        /// </summary>
        private Boolean _didFinish;
        /// <summary>
        /// Cancelled only in CancelPressed; its state both stops the loop and decides Result.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;

        #region Constructor
        public ProgressDialog(String pTitle) : base(pTitle)
        {
            _progress = new NSProgressIndicator();
            _progress.TranslatesAutoresizingMaskIntoConstraints = false;
            _progress.Style = NSProgressIndicatorStyle.Bar;
            _progress.MinValue = 0.0d;
            _progress.MaxValue = 100.0d;
            _progress.Indeterminate = false;

            ContentView.AddSubview(_progress);
            ApplyWidthConstraint(_progress, 20);
            LayoutViewAboveButtons(_progress);

            _cancelTokenSource = new CancellationTokenSource();
        }
        #endregion

        #region IUIProgressPanel
        public void StartProgress()
        {
            _progress.StartAnimation(this);

            Task.Run(() => {
                while (!_didFinish)
                {
                    InvokeOnMainThread(() => {
                        // The indicator is changed only on the main thread, while the loop itself
                        // runs on a pool thread.
                        _progress.IncrementBy(0.2);
                    });

                    if (_cancelTokenSource.Token.IsCancellationRequested || _progress.DoubleValue >= 100)
                    {
                        _didFinish = true;
                    }

                    Thread.Sleep(20);
                }
            }, _cancelTokenSource.Token);
        }

        public void FinishProgress(Boolean pSuccess)
        {
            // Queued on the main thread, so the stop and close run there after increments already
            // queued.
            BeginInvokeOnMainThread(() => {
                _didFinish = true;
                _progress.StopAnimation(this);
                Close();
            });
        }

        public override void CancelPressed()
        {
            _cancelTokenSource.Cancel();
            base.CancelPressed();
        }
        #endregion

        protected override int Height
        {
            get
            {
                return 110;
            }
        }

        protected override int Width
        {
            get
            {
                return 340;
            }
        }

        public BBDialogResult Result
        {
            get
            {
                // Cancel when the user pressed Cancel, otherwise OK.
                return _cancelTokenSource.IsCancellationRequested ? BBDialogResult.Cancel : BBDialogResult.OK;
            }
        }

        public BBDialogResult ShowModal(IWindow pOwner)
        {
            // Blocks until FinishProgress or the Cancel button closes the panel.
            RunModal();
            return Result;
        }

        protected override bool HasOkButton
        {
            get
            {
                return false;
            }
        }

        protected override bool HasCancelButton
        {
            get
            {
                return true;
            }
        }
    }
}
