/*
 * Shows a small panel with a message label, a progress bar running from 0 to 1, and only a Cancel
 * button, all driven by a ProgressDialogViewModel's PropertyChanged events. Each Message change
 * cancels any running animation and starts a background loop that adds zero to three dots to the
 * message once a second, posting each text to the main thread. Increment moves the bar, and
 * Finished stops the animation and closes the panel. Cancel stops the animation, sets
 * UserCancelled and runs the view model's cancel command when one is set.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using SelleTro.Framework;
using Foundation;
using MacUIControls;

namespace Mac.Common
{
    public class ProgressDialog : BBPanel
    {
        #region Members
        protected NSProgressIndicator _progressBar;
        protected BBLabel _messageLabel;
        protected ProgressDialogViewModel _viewModel;
        private Task _animationTask;
        /// <summary>
        /// Replaced on every Message change. Cancelling it ends the animation loop on that loop's
        /// next check.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;
        #endregion

        #region Constructors
        /// <summary>
        /// Subscribes to PropertyChanged before the controls are built.
        /// </summary>
        public ProgressDialog(ProgressDialogViewModel pViewModel, string pTitle) : base(pTitle)
        {
            _viewModel = pViewModel;
            _viewModel.PropertyChanged += ProgressPropertyChanged;
            SetupElements();
        }

        /// <summary>
        /// The dialog's title is the view model's message.
        /// </summary>
        public ProgressDialog(ProgressDialogViewModel pViewModel) : this(pViewModel, pViewModel.Message)
        {
        }
        #endregion

        #region Delegates

        /// <summary>
        /// Holds the dialog only through a weak reference, so this delegate does not keep the
        /// dialog alive. On WillClose it forwards to the dialog's HandleWillClose.
        /// </summary>
        private class WindowDelegate : NSWindowDelegate
        {
            #region Members
            private WeakReference<ProgressDialog> m_oDialogRef;
            #endregion

            #region Constructors
            public WindowDelegate(ProgressDialog pDialog)
            {
                m_oDialogRef = new WeakReference<ProgressDialog>(pDialog);
            }
            #endregion

            #region Implementation
            public ProgressDialog Dialog { get { return m_oDialogRef.GetTarget(); } }
            public override void WillClose(NSNotification notification)
            {
                Dialog.HandleWillClose(null, EventArgs.Empty);
            }
            #endregion
        }
        #endregion

        #region Implementation
        /// <summary>
        /// i counts 0, 1, 2, 3 and then wraps. Each pass appends i dots, posts the text, strips the
        /// dots and sleeps one second. For "Saving" this shows "Saving", "Saving.", "Saving..",
        /// "Saving...", then "Saving" again. The token is checked once per pass, and passing it to
        /// StartNew stops a loop that was cancelled before it began.
        /// </summary>
        private void StartAnimation(CancellationToken pCancelToken)
        {
            _animationTask = Task.Factory.StartNew(() =>
            {
                var sb = new StringBuilder(_viewModel.Message);
                int i = 0;
                while (!pCancelToken.IsCancellationRequested)
                {
                    if (i > 3)
                        i = 0;
                    for (int j = 0; j < i; j++)
                        sb.Append(".");
                    i++;
                    // Copies the text into a local on each pass, so the posted closure shows that
                    // pass's text and not the builder as changed later.
                    var str = sb.ToString();
                    BeginInvokeOnMainThread(() =>
                    {
                        _messageLabel.StringValue = str;
                        Display();
                    });
                    // Removes dots only after the message's length, so any dots within the message
                    // itself stay.
                    sb.Replace(".", string.Empty, _viewModel.Message.Length, sb.Length - _viewModel.Message.Length);
                    Thread.Sleep(1000);
                }
            }, pCancelToken);
        }
        protected virtual void ProgressPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Message":
                    // The label is created here when the message was blank at construction.
                    if (_messageLabel == null)
                        SetupTypeLabel();
                    _messageLabel.StringValue = _viewModel.Message;
                    // Cancels the previous loop before a new token source is made, so only one
                    // loop keeps running.
                    if (_animationTask != null && _cancelTokenSource != null)
                    {
                        _cancelTokenSource.Cancel();
                    }
                    _cancelTokenSource = new CancellationTokenSource();
                    StartAnimation(_cancelTokenSource.Token);
                    Display();
                    break;
                case "Finished":
                    if (_viewModel.Finished)
                    {
                        if (_animationTask != null && _cancelTokenSource != null)
                        {
                            _cancelTokenSource.Cancel();
                        }
                        this.Close();
                    }
                    break;
                case "Increment":
                    SetProgress(_viewModel.Increment);
                    break;
            }
        }
        public override void CancelPressed()
        {
            if (_cancelTokenSource != null)
            {
                _cancelTokenSource.Cancel();
            }
            // UserCancelled is set before the command runs, so the command sees it as true.
            _viewModel.UserCancelled = true;
            var command = _viewModel.CancelPressedProgressDialogCommand;
            if (command != null)
                command.Execute(null);
            base.CancelPressed();
        }
        public void SetProgress(double pProgress)
        {
            // Expects a fraction of the 0 to 1 range; for example, 0.25 fills a quarter of the
            // bar.
            _progressBar.DoubleValue = pProgress;
            Display();
        }
        protected void SetupElements()
        {
            // The label is skipped when the message is blank and is built later on the first
            // Message change.
            if (!String.IsNullOrWhiteSpace(_viewModel.Message))
                SetupTypeLabel();
            SetupProgressBar();
        }
        protected void SetupTypeLabel()
        {
            _messageLabel = new BBLabel(string.Empty);
            _messageLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _messageLabel.Alignment = NSTextAlignment.Left;
            // 40 points narrower than the panel, i.e. 360 at the width of 400.
            _messageLabel.PreferredMaxLayoutWidth = Width - 40;
            _messageLabel.LineBreakMode = NSLineBreakMode.TruncatingMiddle;
            _messageLabel.StringValue = _viewModel.Message;
            ContentView.AddSubview(_messageLabel);
            this.AddFullWidthConstraint(_messageLabel);
            ConstraintUtilities.SetPositionBelowReference(ContentView, TitleField, _messageLabel, 10);
        }
        protected virtual void SetupProgressBar()
        {
            _progressBar = new NSProgressIndicator();
            _progressBar.TranslatesAutoresizingMaskIntoConstraints = false;
            // Setup the progress bar to increment up to 100%
            _progressBar.MinValue = 0.0;
            _progressBar.MaxValue = 1.0;
            _progressBar.DoubleValue = 0.0;
            _progressBar.Indeterminate = false;
            ContentView.AddSubview(_progressBar);
            ConstraintUtilities.SetComponentHeight(ContentView, _progressBar, 20);
            ConstraintUtilities.ApplyHorizontalPaddingConstraint(ContentView, _progressBar, 20f);
            ConstraintUtilities.SetPositionBelowReference(ContentView, _messageLabel, _progressBar, 8);
            // Ties the bar's bottom to the button strip's top with a constant of 12, which anchors
            // the bar above the buttons.
            ContentView.AddConstraint(NSLayoutConstraint.Create(_progressBar, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, ButtonStrip, NSLayoutAttribute.Top, 1, 12));
        }
        protected override bool HasOkButton
        {
            get { return false; }
        }
        protected override bool HasCancelButton
        {
            get { return true; }
        }
        protected override bool HasDefaultsButton
        {
            get { return false; }
        }
        protected override int Width
        {
            get { return 400; }
        }
        protected override int Height
        {
            get { return 95; }
        }
        #endregion
    }
}
