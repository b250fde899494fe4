/*
 * Shows the Studio dialogs on macOS. Each view model or callback is wrapped in an AppKit dialog,
 * panel or NSAlert, which is run modally, and the outcome is passed back by reading the dialog's
 * result properties after RunModal returns. Several methods keep the most recent dialog in a field
 * so that a matching Dismiss method can close it later. The add-server, edit-server and
 * change-password dialogs open as sheets on the manage-servers window, so that dialog must have
 * been presented first. Panels and alerts report 1 for the confirming button, and the code turns
 * that into results or callback calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Framework.Util;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using static Mirilix.PDF.Documents;
using Mirilix.Studio.Client.SDK;
using Foundation;
using MacUIControls;
using AppKit;
using Mirilix.Core.Application.Helpers;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Types.Core.Enums;
using Mac.Common.Application;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using PlatformCommon;

namespace Mac.Common
{
    /// <summary>
    /// Apart from the latest instance of each dialog that has a Dismiss counterpart, the class
    /// holds no state. Each Present call replaces the stored reference, so Dismiss only reaches the
    /// most recently created dialog.
    /// </summary>
    public class StudioDialogService : IStudioDialogService
    {
        /// <summary>
        /// Set by PresentLoginDialog and closed by DismissLoginDialog. It stays null until a login
        /// dialog is first shown, which is why the dismiss path checks for null.
        /// </summary>
        StudioLoginDialog _loginDialog;
        /// <summary>
        /// Sheet parent for the add-server, edit-server and change-password dialogs. Those methods
        /// use its window directly, so PresentManageServersDialog must have run before them.
        /// </summary>
        ManageServersDialog _manageDialog;
        CreateAccountDialog _creatAccountDialog;
        /// <summary>
        /// Also read by PresentDirtySave, which closes this dialog when the save prompt returns
        /// false.
        /// </summary>
        CreateSessionDialog _createSessionDialog;
        SessionSettingsDialog _sessionSettingsdialog;
        AttendeeAccessDialog _attendeeAccessDialog;
        GroupManagementDialog _groupManagementDialog;
        FileRevisionHistoryDialog _fileRevisionHistoryDialog;

        public StudioDialogService ()
        {

        }

        /// <summary>
        /// Switches to the Studio tab through the feature manager before the modal appears. The
        /// callback is handed to the dialog, and the dialog decides when to invoke it.
        /// </summary>
        public void PresentLoginDialog ( LoginDialogViewModel pViewModel, Func<Task> pCallback )
        {
            AApplicationMac.Core.FeatureManager["ShowStudioTab"].Execute ( null, EventArgs.Empty );

            // The field is assigned before RunModal, so a Dismiss call made while the modal
            // session is active finds this instance.
            _loginDialog = new StudioLoginDialog ( pViewModel, pCallback );
            _loginDialog.RunModal ();
        }

        public void DismissLoginDialog ()
        {
            // Calling Dismiss before any Present does nothing. A repeated Dismiss calls Close
            // again on the same stored instance.
            if ( _loginDialog != null )
            {
                _loginDialog.Close ();
            }
        }

        /// <summary>
        /// Uses the same Studio-tab switch and store-then-run-modal order as the login dialog, so
        /// DismissCreateAccountDialog can reach it.
        /// </summary>
        public void PresentCreateAccountDialog ( CreateAccountViewModel pViewModel, Func<Task> pCallback )
        {
            AApplicationMac.Core.FeatureManager["ShowStudioTab"].Execute ( null, EventArgs.Empty );

            _creatAccountDialog = new CreateAccountDialog ( pViewModel, pCallback );
            _creatAccountDialog.RunModal ();
        }

        public void DismissCreateAccountDialog ()
        {
            if ( _creatAccountDialog != null )
            {
                _creatAccountDialog.Close ();
            }
        }

        public void PresentJoinByIDDialog ( JoinByIDViewModel pViewModel )
        {
            // This dialog is not kept in a field, so DismissJoinByIDDialog has nothing to close.
            var dialog = new JoinByIDDialog ( pViewModel );

            dialog.RunModal ();
        }


        public void PresentCreateSessionDialog ( CreateSessionViewModel pViewModel )
        {
            // ShowRegistration gates the dialog. When it returns false, nothing is created and
            // _createSessionDialog keeps whatever value it had before.
            if ( !AApplicationMac.Core.ShowRegistration () )
            {
                return;
            }

            _createSessionDialog = new CreateSessionDialog ( pViewModel );

            _createSessionDialog.RunModal ();
        }

        public void PresentCreateProjectDialog ( Action<string> pAction )
        {
            // Uses the same registration gate as session creation. When the gate passes, the
            // chosen project name reaches the caller through pAction from inside the dialog.
            if ( !AApplicationMac.Core.ShowRegistration () )
            {
                return;
            }

            var dialog = new CreateProjectDialog ( pAction );
            dialog.RunModal ();
        }

        /// <summary>
        /// Runs a shared open panel that accepts only PDFs and allows multiple selection. Because
        /// the method is async void, callers cannot await the completion command.
        /// </summary>
        public async void PresentSystemFileBrowser ( Func<IEnumerable<FileModel>, Task> pCompletionCommand, string pExtension = null, bool pDMSBrowser = false, bool pIsFromSession = false )
        {
            var openPanel = BBOpenPanel.OpenPanel;

            openPanel.AllowedFileTypes = new [] { "pdf" };
            openPanel.AllowsMultipleSelection = true;

            var result = openPanel.RunModal ();

            // A result other than 1 means the panel was dismissed without confirming. In that
            // case, or when Urls is null, the completion command is never called.
            if ( result == 1 && openPanel.Urls != null )
            {
                var items = new List<FileModel> ();

                foreach ( var pUrl in openPanel.Urls )
                {
                    // Each FileModel carries only the local path. The remaining fields are filled
                    // with empty strings and false.
                    items.Add ( new FileModel ( pUrl.Path, string.Empty, false, string.Empty, string.Empty ) );
                }

                await pCompletionCommand ( items );
            }
        }

        public void PresentSystemFileBrowserWithProjects ( Func<IEnumerable<FileModel>, Task> pCompletionCommand )
        {
            // Passes the default argument values through to the plain PDF browser above.
            PresentSystemFileBrowser ( pCompletionCommand, null, false, false );
        }

        public void PresentAttendeeInvitationDialog ( AttendeeInvitationViewModel pViewModel )
        {
            var dialog = new AttendeeInvitationDialog ( pViewModel );

            dialog.RunModal ();
        }
        /// <summary>
        /// Precondition: PresentCreateSessionDialog must have created a dialog at least once before
        /// this is called.
        /// </summary>
        public void DismissCreateSessionDialog ()
        {
            _createSessionDialog.Close ();
        }

        /// <summary>
        /// Does nothing, because the join dialog is only held in a local variable.
        /// </summary>
        public void DismissJoinByIDDialog ()
        {
        }

        /// <summary>
        /// Does nothing, because the invitation dialog is only held in a local variable.
        /// </summary>
        public void DismissAttendeeInvitationDialog ()
        {
        }


        public void PresentSessionOptionsDialog ( CreateSessionViewModel pViewModel )
        {

        }

        public void DismissSessionOptionsDialog ()
        {

        }

        /// <summary>
        /// Looks up the agreement text by resource name with the txt extension in the main bundle.
        /// PathForResource returns null when the resource is absent, and that value is passed on to
        /// the dialog as it is.
        /// </summary>
        public void PresentAgreementDialog ( StudioAgreementViewModel pViewModel, Func<Task> pCallback )
        {
            var agreementPath = NSBundle.MainBundle.PathForResource ( ResourcesMac.MirilixStudioAgreement, "txt" );
            var dialog = new StudioAgreementDialog ( pViewModel, agreementPath, pCallback );
            dialog.RunModal ();
        }

        public void DismissAgreementDialog ()
        {
        }

        public void PresentPasswordDialog ( Document pDocument, PromptPasswordEventArgs e )
        {
            // Passes both the document and the prompt's event args to the dialog.
            var dialog = new DocumentPasswordDialog ( pDocument, e );
            dialog.RunModal ();
        }

        public void CopyInvitation ( string pMessage )
        {
            // Puts the invitation text on the application's pasteboard.
            AApplicationMac.Core.Pasteboard.SetText ( pMessage );
        }

        /// <summary>
        /// The dialog's Result is a plain bool here, so the nullable return value is always true or
        /// false, never null.
        /// </summary>
        public bool? PresentDirtySave ( List<Document> pDirtyDocList, bool pKeepDocsOpen = false )
        {

            var dialog = new SaveChangesDialog ( pDirtyDocList );
            dialog.RunModal ();

            // When the save prompt ends with a false result and a create-session dialog has been
            // shown, that dialog is closed too.
            if ( !dialog.Result && _createSessionDialog != null)
            {
                DismissCreateSessionDialog ();
            }

            return dialog.Result;
        }

        public void PresentManageServersDialog ( StudioManageServersViewModel pViewModel )
        {
            // Stored so that later sheets can attach to this dialog's window.
            _manageDialog = new ManageServersDialog ( pViewModel );

            _manageDialog.RunModal ();

        }

        public void PresentAddServerDialog ( AddOrEditServerViewModel pViewModel )
        {
            var addDialog = new AddOrEditServerDialog ( pViewModel );
            // Opens as a sheet on the manage-servers window rather than as its own modal window.
            addDialog.BeginSheet ( _manageDialog.ContentView.Window );
        }

        public void PresentEditServerDialog ( AddOrEditServerViewModel pViewModel )
        {
            var editDialog = new AddOrEditServerDialog ( pViewModel );
            // Uses the same AddOrEditServerDialog type as adding; the view model determines the
            // content.
            editDialog.BeginSheet ( _manageDialog.ContentView.Window );
        }

        public void PresentSessionSettingsDialog ( SessionSettingsViewModel pViewModel )
        {
            // Stored before RunModal so that DismissSessionSettingsDialog can close it.
            _sessionSettingsdialog = new SessionSettingsDialog ( pViewModel );
            _sessionSettingsdialog.RunModal ( );
        }

        public void DismissSessionSettingsDialog ()
        {
            if ( _sessionSettingsdialog != null )
            {
                _sessionSettingsdialog.Close ();
            }
        }

        public void PresentAttendeeAccessDialog ( AttendeeAccessViewModel pViewModel )
        {
            // Stored before RunModal so that DismissAttendeeAccessDialog can close it.
            _attendeeAccessDialog = new AttendeeAccessDialog ( pViewModel );
            _attendeeAccessDialog.RunModal ();
        }

        public void DismissAttendeeAccessDialog ()
        {
            if ( _attendeeAccessDialog != null )
            {
                _attendeeAccessDialog.Close ();
            }
        }

        /// <summary>
        /// This method contains no await, so the returned task is already complete when the panel
        /// closes.
        /// </summary>
        public async Task<SaveFileDialogResult> PresentSaveFileDialog ( string pFilename, string pExtension )
        {

            var savePanel = BBSavePanel.SavePanel;
            savePanel.ExtensionHidden = false;

            // Removes every dot, not just a leading one. For example, ".pdf" becomes "pdf" and
            // ".tar.gz" becomes "targz".
            var strippedExtension = pExtension.Replace ( ".", string.Empty );

            savePanel.AllowedFileTypes = new [] { strippedExtension };
            savePanel.NameFieldStringValue = pFilename;


            var result = savePanel.RunModal ();

            // OK is true only for result 1. FileName is null when the panel has no URL, for
            // example after Cancel.
            return new SaveFileDialogResult
            {
                OK = result == 1,
                FileName = savePanel.Url?.Path
            };
        }
        /// <summary>
        /// RunModal blocks until the dialog closes. ExitedWithOkay then reports how it was closed.
        /// </summary>
        public bool PresentSessionReportDialog ( SessionReportViewModel pViewModel )
        {

            var dialog = new SessionReportDialog ( pViewModel );
            dialog.RunModal ();
            return dialog.ExitedWithOkay;
        }

        public FailedUploadProcessEnum PresentSessionUploadIssueDialog ( PendingItem pPendingItem )
        {
            var dialog = new SessionUploadIssueDialog ( pPendingItem );
            dialog.RunModal ();
            // Returns whichever upload-failure option the dialog holds after it closes.
            return dialog.FailedUploadProcessOption;
        }

        public bool PresentFinishSessionDialog ( FinalizeSessionViewModel pViewModel )
        {
            var sessiondialog = new FinishSessionDialog ( pViewModel );
            sessiondialog.RunModal ();
            return sessiondialog.ExitedWithOkay;
        }

        /// <summary>
        /// Runs the alert on the main thread. It has a fixed Studio title, a single OK button, and
        /// the message as informative text.
        /// </summary>
        public async Task PresentMessage ( string pMessage, DialogMessageEnum pMessageType = DialogMessageEnum.Exclamation )
        {
            MainThreadInvoker.ExecuteInvokeOnMainThread ( () =>
           {
               var alert = NSAlert.WithMessage (Resources.StrStudioAlert, Resources.StrOk, null, null, pMessage);
               alert.RunModal ( );
           } );
        }

        public void PresentSelectUsersAndGroupsDialog ( List<Group> pGroups, Action<List<Group>> pCompleteAction )
        {
            // If any group has Type User, the add-users-and-groups title is used. For example, two
            // groups plus one user gives StrAddUsersAndGroups, while an empty list or groups only
            // gives StrSelectGroups.
            bool hasUsers = pGroups.FirstOrDefault ( p => p.Type == GroupTypeEnum.User ) != null;
            string titleDialog = hasUsers ? Resources.StrAddUsersAndGroups : Resources.StrSelectGroups;

            PresentSelectUsersAndGroupsDialog (titleDialog, pGroups, pCompleteAction);
        }

        /// <summary>
        /// The completion action runs only when the dialog exposes a non-null selection after
        /// closing. A null selection skips the callback entirely.
        /// </summary>
        void PresentSelectUsersAndGroupsDialog ( string pTitle, List<Group> pGroups, Action<List<Group>> pCompleteAction )
        {
            var dialog = new SelectUsersAndGroupsDialog ( pGroups, pTitle );
            dialog.RunModal ();

            var selectedUsersAndGroups = dialog.SelectedGroupsAndUsers;

            if ( selectedUsersAndGroups != null )
            {
                pCompleteAction ( selectedUsersAndGroups );
            }
        }

        public async Task<SessionAccessGrantedWaitResult> PresentPendingAttendeeAccessWaitDialog ( System.Threading.SemaphoreSlim accessGranted, System.Threading.CancellationToken linkedCancelToken )
        {
            // The dialog is captured in a local so it can be read after the main-thread block. The
            // Cancelled check below relies on ExecuteInvokeOnMainThread having run that block
            // before it returns.
            PendingAccessDialog dialog = null;
            MainThreadInvoker.ExecuteInvokeOnMainThread ( () =>
            {
                dialog = new PendingAccessDialog ( accessGranted, linkedCancelToken );
                dialog.RunModal ();

            } );
            // A cancelled wait is reported as OperationCanceledException, so the result returned
            // below always has Cancelled set to false.
            if ( dialog.Cancelled )
            {
                throw new OperationCanceledException ( );
            }

            return new SessionAccessGrantedWaitResult { Cancelled = dialog.Cancelled };
        }

        public bool PresentPendingAttendeeDialogQuestion ( )
        {
            // The result stays 0 unless the alert assigns it. Continue is the first button, so
            // only that choice returns true; Cancel or any other code gives false.
            int result = 0;
            MainThreadInvoker.ExecuteInvokeOnMainThread ( () =>
            {
                var alert = NSAlert.WithMessage (Resources.StrAttendeeAccess, Resources.StrContinue, Resources.Cancel, null, Resources.StrUninvitedAttendeesJoinMsg);
                result = ( int ) alert.RunModal ( );
            } );

            return result == 1; // native cocoa button starts with 1 instead of 0
        }


        /// <summary>
        /// Unlike the two-argument overload, this one passes the extension through unchanged, so it
        /// should not start with a dot. When a title is given, it becomes both the panel title and
        /// the confirm button label.
        /// </summary>
        public async Task<SaveFileDialogResult> PresentSaveFileDialog ( string pFilename, string pExtension, string pInitialDirectory, string pTitle = null )
        {

            var savePanel = BBSavePanel.SavePanel;
            savePanel.Directory = pInitialDirectory;
            savePanel.ExtensionHidden = false;
            savePanel.AllowedFileTypes = new [] { pExtension };
            savePanel.NameFieldStringValue = pFilename;
            if ( pTitle != null )
            {
                savePanel.Title = pTitle;
                savePanel.Prompt = pTitle;
            }


            var result = savePanel.RunModal ();

            return new SaveFileDialogResult
            {
                OK = result == 1,
                FileName = savePanel.Url?.Path
            };
        }
        /// <summary>
        /// Uses an open panel restricted to directories as a folder picker. The chosen folder's
        /// path comes back in FileName.
        /// </summary>
        public async Task<SaveFileDialogResult> PresentSaveFolderDialog ( string pTitle = null )
        {
            var savePanel = new BBOpenPanel ();
            savePanel.CanChooseFiles = false;
            savePanel.CanChooseDirectories = true;
            if ( pTitle != null )
            {
                savePanel.Title = pTitle;
                savePanel.Prompt = pTitle;
            }
            var result = savePanel.RunModal ();

            return new SaveFileDialogResult
            {
                OK = result == 1,
                FileName = savePanel.Url?.Path
            };
        }

        public void PresentProgressDialog ( StudioProgressViewModel pViewModel )
        {
            // The view model's own Title is used as the dialog title.
            var dialog = new ProgressStudioDialog ( pViewModel, pViewModel.Title );
            dialog.RunModal ();
        }

        /// <summary>
        /// Delegates to the application's yes/no alert. The caller learns of a yes only through
        /// pYesAction.
        /// </summary>
        public void PresentYesNoDialog ( string pTitle, string pQuestion, Action pYesAction, YesNoDialogType Type )
        {
        AApplicationMac.Core.PresentAlertViewYesNo(pTitle, pQuestion, pYesAction);
        }



        /// <summary>
        /// Buttons are added in the order Yes, Cancel, No. NSAlert's classic return codes are 1 for
        /// the default button, 0 for the alternate and -1 for the other.
        /// </summary>
        public void PresentYesNoCancelDialog ( string pTitle, string pQuestion, Action pYesAction, Action pNoAction )
        {
            var alert = NSAlert.WithMessage (pTitle,
                Resources.Yes,
                Resources.Cancel,
                Resources.No,
                pQuestion);

            var result = alert.RunModal ();
            // So 1 (Yes) runs pYesAction, -1 (No) runs pNoAction, and 0 (Cancel) runs neither.
            if ( result == 1 )
            {
                pYesAction ( );
            }
            if ( result == -1 )
            {
                pNoAction ( );
            }
        }

        public void PresentChangePasswordDialog ( ChangePasswordViewModel pViewModel )
        {
            var dialog = new ChangePasswordDialog ( pViewModel );
            // Opens as a sheet on the manage-servers window and has the same precondition as the
            // server sheets.
            dialog.BeginSheet ( _manageDialog.ContentView.Window );
        }

        public void PresentAlertAttendeeDialog ( AlertAttendeeOrGroupViewModel pViewModel )
        {
        }

        public void DismissAlertAttendeeDialog ()
        {
        }

        public void PresentAddProjectFolderDialog ( AddProjectFolderViewModel pViewModel )
        {
            var dialog = new AddProjectFolderDialog ( pViewModel );
            dialog.RunModal ();
        }

        /// <summary>
        /// Collects the local paths of every chosen file and passes them, with the target folder
        /// node, to the view model's upload command. If the panel is cancelled, the command does
        /// not run.
        /// </summary>
        public void PresentUploadProjectFilesDialog ( StudioProjectViewModel pViewModel, ProjectFolderNode pParent )
        {
            var openPanel = new BBOpenPanel ();
            openPanel.CanChooseFiles = true;
            openPanel.CanChooseDirectories = false;
            openPanel.AllowsMultipleSelection = true;

            var result = openPanel.RunModal ();

            if ( result == 1 )
            {
                var filesToUpload = new List<string> ();
                foreach ( var file in openPanel.Urls )
                {
                    filesToUpload.Add ( file.Path );
                }

                var args = new AddProjectFilesArgs ( pParent, filesToUpload );
                pViewModel.UploadFileCommand.Execute ( args );
            }
        }

        /// <summary>
        /// Allows exactly one directory. Its path and the parent node go to the folder upload
        /// command.
        /// </summary>
        public void PresentUploadProjectFolderDialog ( StudioProjectViewModel pViewModel, ProjectFolderNode pParent )
        {
            var openPanel = new BBOpenPanel ();
            openPanel.CanChooseFiles = false;
            openPanel.CanChooseDirectories = true;
            openPanel.AllowsMultipleSelection = false;

            var result = openPanel.RunModal ();

            if ( result == 1 )
            {
                var available = new UploadProjectFolderArgs ( openPanel.Url.Path, pParent );
                pViewModel.UploadFolderCommand.Execute ( available );
            }
        }

        public void PresentGroupManagementDialog ( GroupManagementViewModel pViewModel, bool pIsRealOnly = false )
        {
            // Stored before RunModal so that DismissGroupManagementDialog can close it.
            _groupManagementDialog = new GroupManagementDialog ( pViewModel );
            _groupManagementDialog.RunModal ();
        }

        public void DismissGroupManagementDialog ()
        {
            if ( _groupManagementDialog != null )
            {
                _groupManagementDialog.Close ();
            }
        }

        public void PresentInputDialog ( string pTitle, Action<string> pCompletionAction, string pInputText, string pStatement, string pPrompt, DialogInputValidation pInputValidation = DialogInputValidation.ValidateAllInput )
        {
            // Prefills the dialog with pInputText. The entered text comes back through
            // pCompletionAction.
            var dialog = new InputDialog ( pTitle, pCompletionAction, pInputText );
            dialog.RunModal ();
        }

        public void PresentInputDialog ( string pTitle, Action<string> pCompletionAction, string pInputText, string pStatement, string pPrompt, Func<string, Task<bool>> pCheckValidInputFunction )
        {
            // Also passes the async validity check to the dialog.
            var dialog = new InputDialog ( pTitle, pCompletionAction, pInputText, pCheckValidInputFunction );
            dialog.RunModal ();
        }

        public void PresentSessionDocumentPropertiesDialog ( SessionDocumentPropertiesViewModel pViewModel )
        {
            
        }

        public void PresentRenameDialog ( Action<string> pAction, ProjectFileTreeViewItem pProjectItem, string pCurrentName )
        {
            // The dialog starts with the current name, and the new name is delivered through
            // pAction.
            var dialog = new RenameProjectItemDialog ( pAction, pCurrentName);
            dialog.RunModal ();
        }

        public void PresentCheckinCommentDialog ( Action<string> pAction, string pUrl )
        {
            // The comment text the user enters is delivered through pAction.
            var dialog = new CheckinCommentDialog ( pAction );
            dialog.RunModal ();
        }

        public void PresentFileRevisionHistoryDialog ( FileRevisionHistoryViewModel pViewModel )
        {
            // Stored before RunModal so that DismissFileRevisionHistoryDialog can close it.
            _fileRevisionHistoryDialog = new FileRevisionHistoryDialog ( pViewModel );
            _fileRevisionHistoryDialog.RunModal ();
        }

        public void DismissFileRevisionHistoryDialog ()
        {
            // Returns early when no revision history dialog has ever been shown.
            if ( _fileRevisionHistoryDialog == null )
                return;
            _fileRevisionHistoryDialog.Close ();
        }

        public void PresentCheckoutReviewDialog ( CheckoutReviewViewModel pViewModel )
        {
            var dialog = new CheckoutReviewDialog ( pViewModel );
            dialog.RunModal ();
        }

        public void PresentShareLinkDialog ( ShareLinkViewModel pViewModel )
        {
            var shareLinkDialog = new ShareLinkDialog ( pViewModel );
            shareLinkDialog.RunModal ();
        }

        public void PresentShareLinkResultDialog ( ShareLinkViewModel pViewModel )
        {
            var shareLinkDialog = new ShareLinkResultDialog ( pViewModel );
            shareLinkDialog.RunModal ();
        }

        /// <summary>
        /// yesClicked is set only inside the callback. The value returned is whatever it holds when
        /// the alerter call returns.
        /// </summary>
        public async Task<bool> PresentShowAgainDialog ( string pTitle, string pStatement, DialogMessageEnum pMessageEnum = DialogMessageEnum.Warning )
        {
            bool yesClicked = false;
            AApplicationMac.Core.Alerter.PresentAlertViewYesNoWithSuppression ( pTitle, pStatement, () =>
             {
                 yesClicked = true;
             } );

            return yesClicked;
        }

        /// <summary>
        /// Goes through the files to download, asking the user only while the behavior is still
        /// Show. Once the helper returns another choice, no further prompt appears, so that choice
        /// applies to every remaining file. For example, answering Overwrite on the first file
        /// downloads all later files without asking, and Keep reloads each one from the local cache
        /// instead.
        /// </summary>
        public async Task PresentFileOverwriteDialog ( string pTitle, string pMessage, DownloadCopyArgs pArgs, Func<IStudioProjectFile, string, Task> pDownloadAction, System.Threading.CancellationTokenSource pCancellationToken )
        {
            var behavior = FileOverwriteEnum.Show;
            var cancelled = false;

            foreach ( var file in pArgs.Files )
            {
                // The token is checked before each file, and only the token ends the loop early.
                if ( pCancellationToken.IsCancellationRequested )
                {
                    break;
                }

                if ( behavior == FileOverwriteEnum.Show )
                {
                    // Item1 is the chosen behavior and Item2 is the cancelled flag. Both keep
                    // their values across iterations.
                    var result = await Mac.Common.Helpers.OverwriteDialogHelper.ShowFileOverwriteDialog (file.Key.Name, true);
                    behavior = result.Item1;
                    cancelled = result.Item2;
                }

                if ( behavior == FileOverwriteEnum.Overwrite )
                {
                    await pDownloadAction ( file.Key, file.Value );
                }
                else if ( behavior == FileOverwriteEnum.Keep )
                {
                    // Keep existing file. Let reactive cache handle this.
                    await pArgs.Vm.StudioFileManager.ReloadLocalCachedFile ( file.Key, file.Value );
                }
                else if ( behavior == FileOverwriteEnum.Skip || cancelled )
                {
                    // Skip, or a cancelled prompt, leaves the file alone and moves on to the next
                    // one without downloading.
                    continue;
                }
            }
        }


        public void PresentCloseCheckedOutFileDialog ( CloseCheckedOutFileViewModel pViewModel )
        {
            var dialog = new CloseCheckedOutFileDialog ( pViewModel );
            dialog.RunModal ();
        }

        public void PresentProjectDocumentPropertiesDialog ( ProjectDocumentPropertiesViewModel pViewModel )
        {
            var dialog = new ProjectDocumentPropertiesDialog ( pViewModel );
            dialog.RunModal ();
        }

        public void ShowStudioTab ()
        {
            // Runs the same feature-manager command that the login and account dialogs run before
            // they open.
            AApplicationBase.Core.FeatureManager["ShowStudioTab"].Execute (null, EventArgs.Empty);
        }

        public bool PresentSwitchServersDialog ( string pServer )
        {
            var doSwitch = false;
            // Returns true only if the yes callback ran before PresentYesNoDialog returned. The
            // server name is formatted into the question text.
            PresentYesNoDialog ( Resources.StrSwitchServers, string.Format( Resources.StrServerSwitchOnLink, pServer ), () =>
             {
                 doSwitch = true;
             }, YesNoDialogType.Normal );
            return doSwitch;
        }

        public bool PresentSwitchProjectsDialog (string pServer)
        {
            var doSwitch = false;
            // Uses the same pattern as server switching, with the project-switch text formatted
            // around pServer.
            PresentYesNoDialog ( Resources.StrSwitchProjects, string.Format ( Resources.StrProjectSwitchOnLink, pServer ), () =>
            {
                doSwitch = true;
            }, YesNoDialogType.Normal );
            return doSwitch;
        }

        public async Task<bool> PresentAlertViewYesNoAsync ( string pTitle, string pQuestion, YesNoDialogType Type )
        {         
                // The result is captured by the yes callback. The returned task holds whatever
                // value it had when PresentYesNoDialog returned.
                var result = false;
                PresentYesNoDialog ( pTitle, pQuestion, () => {
                    result = true;
                }, Type );
                return result;            
        }
        public async Task ShowBrowserDialog ( string url, Func<string, BrowserNavigationResult> onNavigated, Func<Task<bool>> AttemptLogin )
        {
            // Opens the authentication dialog at url under the Studio login title, passing the
            // navigation handler and login attempt through to it.
            var dialog = new WebAuthenticationDialog (Resources.StrStudioLogin, url, onNavigated, AttemptLogin);

            dialog.RunModal ();
        }

        /// <summary>
        /// Does nothing, and DismissAvailableSessionDialog below likewise does nothing.
        /// </summary>
        public void PresentAvailableSessionDialog ( SessionListingViewModel pViewModel )
        {
        }

        public void DismissAvailableSessionDialog ()
        {
        }
    }
}
