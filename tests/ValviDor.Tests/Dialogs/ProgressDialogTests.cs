/*
 * Checks that the progress dialog's bar follows the view model's Increment. It also checks that
 * the dialog's cancel marks the work as cancelled and runs the view model's cancel command.
 */
using Mac.Common;
using Mirilix.Core.Application;
using Mirilix.Core.Framework;
using Xunit;

namespace ValviDor.Tests.Dialogs
{
    public class ProgressDialogTests
    {
        class Dialog : ProgressDialog
        {
            public Dialog(ProgressDialogViewModel pViewModel) : base(pViewModel, "Working") { }
            /// <summary>
            /// Reads the base dialog's bar value so the test can see what is shown.
            /// </summary>
            public double Shown => _progressBar.DoubleValue;
        }

        [Fact]
        public void TheDialogShowsTheWorksProgressAndItsCancelStopsTheWork()
        {
            bool stopped = false;
            var progress = new ProgressDialogViewModel { Message = "Erasing" };
            progress.CancelPressedProgressDialogCommand = new RelayCommand(obj => stopped = true, progress);
            var dialog = new Dialog(progress);

            progress.Increment = 0.25f;
            // An Increment of 0.25 must show 0.25 on the bar, compared to three decimal places.
            Assert.Equal(0.25, dialog.Shown, 3);

            dialog.CancelPressed();
            Assert.True(progress.UserCancelled);
            Assert.True(stopped);
        }
    }
}
