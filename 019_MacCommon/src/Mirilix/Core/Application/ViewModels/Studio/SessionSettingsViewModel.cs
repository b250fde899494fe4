/*
 * Gathers the page view models of a settings dialog for a session or a project, and tells the view
 * which optional pages to show. Each optional page is shown only when its view model was given.
 * The attendee page is also shown only when Model is a SessionModel. The commands are assigned
 * from outside. Dispose passes on only to the attendee view model; the other pages are not
 * disposed here.
 */
using System;
using System.Windows.Input;
using Mirilix.Core.Application.API.Studio.Models;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The settings of a session or a project. The General page is always there; the attendee,
    /// permissions and folder-permissions pages only when their view model was given, and the
    /// attendee page only for a session.
    /// </summary>
    public class SessionSettingsViewModel : AStudioDialogViewModel, IDisposable
    {
        public SessionSettingsViewModel(IStudioItemModel pModel, SessionSettingsGeneralViewModel pGeneralViewModel, AttendeeAccessViewModel pAttendeeAccessViewModel, SessionSettingsUserPermissionsViewModel pPermissionViewModel, SessionSettingsFolderPermissionsViewModel pFolderPermissionViewModel)
        {
            Model = pModel;
            GeneralViewModel = pGeneralViewModel;
            AttendeeAccessViewModel = pAttendeeAccessViewModel;
            PermissionViewModel = pPermissionViewModel;
            FolderPermissionViewModel = pFolderPermissionViewModel;
        }

        public IStudioItemModel Model { get; private set; }

        public SessionSettingsGeneralViewModel GeneralViewModel { get; private set; }

        public AttendeeAccessViewModel AttendeeAccessViewModel { get; private set; }

        public SessionSettingsUserPermissionsViewModel PermissionViewModel { get; private set; }

        public SessionSettingsFolderPermissionsViewModel FolderPermissionViewModel { get; private set; }

        public string AttendeeAccessLabel
        {
            // Read from the resources on every get rather than stored.
            get { return Mirilix.Apple.Resources.Resources.StrAttendeeAccess; }
        }

        public ICommand ApplyCommand { get; set; }

        public ICommand OkCommand { get; set; }

        public bool ShouldShowAttendeeAccess()
        {
            // A project model hides the attendee page even when its view model was given.
            return Model is SessionModel && AttendeeAccessViewModel != null;
        }

        public bool ShouldShowPermissions()
        {
            return PermissionViewModel != null;
        }

        public bool ShouldShowFolderPermissions()
        {
            return FolderPermissionViewModel != null;
        }

        public void Dispose()
        {
            // The null check covers dialogs built without an attendee view model.
            if (AttendeeAccessViewModel != null)
            {
                AttendeeAccessViewModel.Dispose();
            }
        }
    }
}
