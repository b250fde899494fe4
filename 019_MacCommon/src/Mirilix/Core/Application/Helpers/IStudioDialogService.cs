using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;

namespace Mirilix.Core.Application.Helpers
{
    /// <summary>
    /// The platform's dialogs for the Studio client.
    /// </summary>
    public interface IStudioDialogService
    {
        /// <summary>
        /// Asks a yes/no question; true when the user answered yes.
        /// </summary>
        Task<bool> PresentAlertViewYesNoAsync(string pTitle, string pQuestion, YesNoDialogType Type);

        /// <summary>
        /// Shows the finish-session dialog; true when the user confirmed it.
        /// </summary>
        bool PresentFinishSessionDialog(FinalizeSessionViewModel pViewModel);

        /// <summary>
        /// Shows the session report dialog; true when the user confirmed it.
        /// </summary>
        bool PresentSessionReportDialog(SessionReportViewModel pViewModel);

        void PresentAttendeeInvitationDialog(AttendeeInvitationViewModel pViewModel);

        void PresentSessionSettingsDialog(SessionSettingsViewModel pViewModel);

        void PresentAttendeeAccessDialog(AttendeeAccessViewModel pViewModel);

        /// <summary>
        /// Reports a failed upload of the pending item; the answer is what the user chose to do with it.
        /// </summary>
        FailedUploadProcessEnum PresentSessionUploadIssueDialog(PendingItem pPendingItem);

        /// <summary>
        /// Lets the user pick files; the completion is given them only when the user confirms.
        /// </summary>
        void PresentSystemFileBrowser(Func<IEnumerable<FileModel>, Task> pCompletionCommand, string pExtension = null, bool pDMSBrowser = false, bool pIsFromSession = false);

        /// <summary>
        /// Shows a web page modally (an OpenID sign-in page), telling onNavigated each page's
        /// title; AttemptLogin runs unless it answered Cancel, and closes the dialog when true.
        /// </summary>
        Task ShowBrowserDialog(string url, Func<string, BrowserNavigationResult> onNavigated, Func<Task<bool>> AttemptLogin);
    }
}
