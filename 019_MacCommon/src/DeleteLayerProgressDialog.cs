/*
 * Shows a progress dialog with a determinate bar running from 0 to 1, no cancel button and an
 * empty message. The constructor passes the view model and title to ProgressDialog and then blanks
 * the message. SetupProgressBar builds the bar and lays it out with visual-format constraints. The
 * empty ProgressPropertyChanged override replaces the base reaction to view model property changes
 * with nothing.
 */
using System.ComponentModel;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using AppKit;
using Foundation;
using CoreGraphics;
namespace Mac.Common
{
    public class DeleteLayerProgressDialog : ProgressDialog
    {
        public DeleteLayerProgressDialog(ProgressDialogViewModel pViewModel, string pTitle)
            : base(pViewModel, pTitle)
        {
            _viewModel.Message = string.Empty;
        }
        #region protected methods
        protected override void SetupProgressBar()
        {
            _progressBar = new NSProgressIndicator()
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                MinValue = 0,
                MaxValue = 1,
                DoubleValue = 0,
                Indeterminate = false
            };
            ContentView.AddSubview(_progressBar);

            var dict = NSMutableDictionary.FromObjectsAndKeys(
                new NSObject[] { _progressBar },
                new NSObject[] { new NSString("progress") });

            ContentView.AddConstraints(NSLayoutConstraint.FromVisualFormat("H:|-[progress]-|", 0, null, dict));
            // Fixes the bar at 20 points high and pins it to the top and bottom at standard
            // spacing, so the content view's height follows from the bar.
            ContentView.AddConstraints(NSLayoutConstraint.FromVisualFormat("V:|-[progress(==20)]-|", 0, null, dict));

        }
        #endregion

        #region NSDialog overrides
        protected override bool HasCancelButton
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region internal event subscriptions
        protected override void ProgressPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
        #endregion

    }
}
