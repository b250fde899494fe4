/*
 * Shows a progress panel with a message label and a progress bar from 0 to 1, kept in step with a
 * StudioProgressViewModel through its PropertyChanged events. A new message updates the label,
 * Title and Progress are copied across, and Finished cancels the local token source and closes the
 * panel. Cancel marks the model finished and cancels the model's token. A lost projects connection
 * cancels that token and runs the base cancel handling. DialogClosed removes both subscriptions.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using MacUIControls;
using Constants = MacUIControls.Constants;

namespace Mac.Common
{
    public class ProgressStudioDialog : BBPanel
	{
        private NSProgressIndicator _progressBar;
        private BBLabel _messageLabel;

        /// <summary>
        /// Source of every displayed value; it also reaches the authenticated connection through
        /// StudioViewModel.StudioUser.
        /// </summary>
        private StudioProgressViewModel _viewModel;
        private Task _animationTask;
        private CancellationTokenSource _cancelTokenSource;
        public ProgressStudioDialog (StudioProgressViewModel pViewModel, String pTitle) : base (pTitle)
        {
            _viewModel = pViewModel;
            // Width is the overridden 400, so the title wraps at 380 points.
            TitleField.PreferredMaxLayoutWidth = Width - 20;
            _viewModel.PropertyChanged += ProgressPropertyChanged;
                
            // Removed again either in HandleConnectionLost or in DialogClosed.
            _viewModel.StudioViewModel.StudioUser.authenticatedConnection.LostProjectsConnection += HandleConnectionLost;

            SetupElements ();
            // Shows the latest message at once if the model already holds any. With an empty
            // Messages list the label stays blank.
            ShowMessage ();
        }

        private void StartAnimation (CancellationToken pCancelToken)
        {
            _animationTask = Task.Factory.StartNew(() => {
                StringBuilder pTextAccumulated = new StringBuilder (_viewModel.LastMessage);
                StringBuilder pDots = new StringBuilder(String.Empty);
                int pCount = 0;

                while (true)
                {
                    if (pCancelToken.IsCancellationRequested) {
                        break;
                    }

                    if (pCount > 3) {
                        pCount = 0;
                    }

                    for (int i = 0; i < pCount; i ++) {
                        pDots.Append (".");
                    }

                    pCount ++;
                    pTextAccumulated.Append (pDots);
                    _messageLabel.StringValue = pTextAccumulated.ToString ();
                    Display ();

                    pTextAccumulated.Remove(pTextAccumulated.Length - pDots.Length, pDots.Length); // Clean the text before appending dots on the next iteration of the cycle
                    pDots.Replace (".", String.Empty);

                    System.Threading.Thread.Sleep(1000);
                }
            }, pCancelToken);
        }


        private void ShowMessage ()
        {
            // With no messages, this returns before touching the label or the token source.
            if (_viewModel.Messages.Count == 0) {
                return;
            }

            _messageLabel.StringValue = _viewModel.LastMessage;
            // TruncatingMiddle keeps both the start and the end of a long message visible.
            _messageLabel.LineBreakMode = NSLineBreakMode.TruncatingMiddle;

            // The old source is cancelled only when an animation task also exists. In every
            // non-empty case it is then replaced, so each new message gets a fresh source.
            if (_animationTask != null && _cancelTokenSource != null) { // An existing task needs to cancel and then ..
                _cancelTokenSource.Cancel ();
            }

            _cancelTokenSource = new CancellationTokenSource (); // Create a new one
        }

        private void ProgressPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Names are matched as literal strings, so they must equal the names the model raises.
			switch (e.PropertyName)
			{
                case "Messages":
                    ShowMessage ();
                    break;
				case "Title":
					this.Title = _viewModel.Title;
					break;
				case "Progress":
					SetProgress(_viewModel.Progress);
					break;
				// Only a change to true acts: the local token is cancelled first, then the panel
				// closes.
				case "Finished":
                    if (_viewModel.Finished)
					{
                        if(_cancelTokenSource != null)
						{
                            _cancelTokenSource.Cancel();
                        }
                        Close();
                    }
					break;
				default:
					break;
			}
		}

        private void HandleConnectionLost(object sender, EventArgs e)
        {
			// Passing false to Cancel lets every registered callback run, with any exceptions
			// gathered into one AggregateException.
			_viewModel.CancellationTokenSource.Cancel(false);
            // This calls the base handling, not the override, so Finished is not set on this path.
            base.CancelPressed();

            // Unsubscribes at once so a repeated loss event does not cancel again. DialogClosed
            // makes the same null check before its own removal.
            if (_viewModel.StudioViewModel.StudioUser.authenticatedConnection != null)
            {
                _viewModel.StudioViewModel.StudioUser.authenticatedConnection.LostProjectsConnection -= HandleConnectionLost;
            }
        }

        protected override void DialogClosed()
		{
			_viewModel.PropertyChanged -= ProgressPropertyChanged;
			if (_viewModel.StudioViewModel.StudioUser.authenticatedConnection != null)
			{
				_viewModel.StudioViewModel.StudioUser.authenticatedConnection.LostProjectsConnection -= HandleConnectionLost;
			}
			base.DialogClosed();
		}

		public override  void CancelPressed() {
			// Finished is set before the model's token is cancelled; then the base cancel handling
			// runs.
			_viewModel.Finished = true;
			_viewModel.CancellationTokenSource.Cancel();
			base.CancelPressed();
		}

		#region Layout Functions

		/// <summary>
		/// Expects a value from 0 to 1, matching the bar's MinValue and MaxValue; for example, 0.25
		/// fills a quarter of the bar.
		/// </summary>
		public void SetProgress(double pProgress)
		{
			_progressBar.DoubleValue = pProgress;
		}

		protected void SetupElements()
		{
			// The order matters: SetupProgressBar places the bar relative to _messageLabel, so the
			// label must exist first.
			SetupTypeLabel();
			SetupProgressBar();
		}


		protected void SetupTypeLabel()
		{
			_messageLabel = new BBLabel (String.Empty);
            _messageLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            _messageLabel.Alignment = NSTextAlignment.Left;
            _messageLabel.PreferredMaxLayoutWidth = Width - 20;

            ContentView.AddSubview(_messageLabel);
            AddFullWidthConstraint (_messageLabel);
			LayoutViewAboveButtons(_messageLabel);
		}

		#endregion

		protected void SetupProgressBar()
		{
			_progressBar = new NSProgressIndicator();
			_progressBar.TranslatesAutoresizingMaskIntoConstraints = false;
			_progressBar.MinValue = 0;
			_progressBar.MaxValue = 1.0;
			_progressBar.DoubleValue = 0;
			_progressBar.Indeterminate = false;
            _progressBar.AddComponent (ContentView, _messageLabel, 17, 20, 20, 140);
		}

		/// <summary>
		/// With no OK button, the user can only cancel; the panel otherwise closes when Finished
		/// becomes true.
		/// </summary>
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

		protected override bool HasDefaultsButton {
			get
			{
				return false;
			}
		}

        /// <summary>
        /// Width 400 and Height 95 fix the panel size. Width also sets the 380-point wrap widths of
        /// the title and the message.
        /// </summary>
        protected override int Width
        {
            get
            {
                return 400;
            }
        }

        protected override int Height
        {
            get
            {
                return 95;
            }
        }
    }
}
