using Mirilix.Core.Application;
using Mirilix.Framework.Util;
using PlatformCommon;
using AppKit;

namespace Mac.Common
{
    /// <summary>
    /// Policy for displaying progress dialog on Mac.
    /// </summary>
    public class ProgressDialogPolicyMac : IProgressDialogPolicy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressDialogPolicyMac"/> class.
        /// </summary>
        public ProgressDialogPolicyMac()
        {
        }

        /// <summary>
        /// Shows the progress dialog.
        /// </summary>
        /// <param name="pViewModel">The <see cref="ProgressDialogViewModel"/>.</param>
        public void ShowProgressDialog(ProgressDialogViewModel pViewModel)
        {
            // Building and showing the dialog runs on the main thread, so this method can be
            // called from any thread.
            MainThreadInvoker.ExecuteOnMainThread(() =>
            {
                var progressDlg = new ProgressDialog(pViewModel, string.Empty);
                // If the work has already finished, the modal dialog is skipped, because nothing
                // would close it.
                if (!pViewModel.Finished)
                {
                    progressDlg.RunModal();
                }
            });
        }
    }
}
