/*
 * Builds a tabbed settings panel for either a session or a project, titled by whether the view
 * model's Model is a SessionModel. The General tab is always shown; the Attendees, Permissions and
 * Folder Permissions tabs are added only when the view model asks for them, and their view
 * properties stay null otherwise. The Apply and Manage Groups buttons are created lazily by the
 * overridden button-list getters and send selectors to exported methods that run view model
 * commands. Apply's enabled state follows ApplyCommand.CanExecuteChanged, and closing the panel
 * unhooks the general view and disposes the view model.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using MacUIControls;
using Foundation;
using ObjCRuntime;
using Mirilix.Studio.API.Model;

namespace Mac.Common
{
    public class SessionSettingsDialog : BBPanel
    {
		/// <summary>
		/// The base panel receives the session title when Model is a SessionModel and the project
		/// title for any other model.
		/// </summary>
		public SessionSettingsDialog(SessionSettingsViewModel pViewModel) : base(pViewModel.Model is SessionModel ? Resources.StrSessionSettings : Resources.StrProjectSettings)
        {
            ViewModel = pViewModel;
            ViewModel.ApplyCommand.CanExecuteChanged += ApplyCanExecuteChanged;

            SetupUI();
        }

        public SessionSettingsViewModel ViewModel { get; private set; }
		public GeneralSettingsContainerView GeneralView { get; private set; }
        public AttendeeSettingsView AttendeeView { get; private set; }
        public PermissionsView<RESTPermissionSetting> PermissionsView { get; private set; }
        public PermissionsView<RESTProjectFolderPermissionLevel> FolderPermissionsView { get; private set; }
        public NSButton ApplyButton { get; private set; }
        public NSButton ManageGroupsButton { get; private set; }

        private void SetupUI()
        {
            var tabView = new NSTabView
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };

            // The NSString is the tab's internal identifier; Label is the text the user sees.
            var generalTab = new NSTabViewItem(new NSString("General")) {Label = Resources.StrGeneral};
            GeneralView = new GeneralSettingsContainerView(ViewModel.GeneralViewModel);
            generalTab.View = GeneralView;
            tabView.Add(generalTab);

            // When this returns false, AttendeeView is never assigned and stays null.
            if (ViewModel.ShouldShowAttendeeAccess())
            {
                var accessModeTab = new NSTabViewItem(new NSString("Attendees")) {Label = ViewModel.AttendeeAccessLabel};
                AttendeeView = new AttendeeSettingsView(ViewModel.AttendeeAccessViewModel);
                accessModeTab.View = AttendeeView;
                tabView.Add(accessModeTab);
            }

            if (ViewModel.ShouldShowPermissions())
            {
                var permissionsTab = new NSTabViewItem(new NSString("Permissions")) {Label = Resources.StrPermissions};
                // The permissions list and its PermissionView editor share one
                // PermissionViewModel.
                PermissionsView = new PermissionsView<RESTPermissionSetting>(ViewModel.PermissionViewModel, new PermissionView(ViewModel.PermissionViewModel));
                permissionsTab.View = PermissionsView;
                tabView.Add(permissionsTab);
            }

            if (ViewModel.ShouldShowFolderPermissions())
            {
                var folderPermissionsTab = new NSTabViewItem(new NSString("Folder Permissions")) {Label = Resources.StrFolderPermissions};
                FolderPermissionsView = new PermissionsView<RESTProjectFolderPermissionLevel>(ViewModel.FolderPermissionViewModel, new FolderPermissionsView(ViewModel.FolderPermissionViewModel));
                folderPermissionsTab.View = FolderPermissionsView;
                tabView.Add(folderPermissionsTab);
            }

            // The tab view is added to the content view first so the layout helpers can place it
            // between the title and the button row at full width.
            ContentView.AddSubview(tabView);
            LayoutViewAboveButtons(tabView);
            AddFullWidthConstraint(tabView);
            LayoutViewBelowTitle(tabView);

            // ApplyButton and ManageGroupsButton are created by the Buttons and LeftSideButtons
            // getters, not in SetupUI, so those getters must already have run when these lines
            // execute.
            ApplyButton.Enabled = ViewModel.ApplyCommand.CanExecute(null);
            ManageGroupsButton.Enabled = ViewModel.ShouldShowPermissions(); //the permissions tab is the only thing where this matters, so enable the button only when the tab will be shown
        }

		protected override bool HasCancelButton { get { return true; } }

        void ApplyCanExecuteChanged (object sender, EventArgs e)
        {
            ApplyButton.Enabled = ViewModel.ApplyCommand.CanExecute(null);
        }

        /// <summary>
        /// Returned in the order OK, Cancel, Apply; each read returns a new list but the same
        /// button instances.
        /// </summary>
        protected override List<NSButton> Buttons
        {
            get
            {
                CreateApplyButton();

                var ret = new List<NSButton>();
                ret.Add(OKButton);
                ret.Add(CancelButton);
                ret.Add(ApplyButton);
                return ret;
            }
        }

        protected override List<NSButton> LeftSideButtons
        {
            get
            {
                CreateManageGroupsButton();

                var ret = new List<NSButton>();
                ret.Add(ManageGroupsButton);
                return ret;
            }
        }

        private void CreateApplyButton()
        {
            // The null check keeps the first instance, so repeated reads of Buttons do not replace
            // the button whose Enabled state SetupUI and ApplyCanExecuteChanged set.
            if (ApplyButton == null)
            {
                ApplyButton = new NSButton();
                ApplyButton.Title = Resources.StrApply;
                ApplyButton.TranslatesAutoresizingMaskIntoConstraints = false;
                ApplyButton.BezelStyle = NSBezelStyle.Rounded;
                // "Apply" must match the Export name on Apply below, with this panel as the
                // target.
                ApplyButton.Action = new Selector("Apply");
                ApplyButton.Target = this;
            }
        }

        private void CreateManageGroupsButton()
        {
            if (ManageGroupsButton == null)
            {
                ManageGroupsButton = new NSButton();
                ManageGroupsButton.Title = Resources.StrManageGroups;
                ManageGroupsButton.TranslatesAutoresizingMaskIntoConstraints = false;
                ManageGroupsButton.BezelStyle = NSBezelStyle.Rounded;
                // "ManageGroups" must match the Export name on ManageGroups below.
                ManageGroupsButton.Action = new Selector("ManageGroups");
                ManageGroupsButton.Target = this;
            }
        }

        [Export("Apply")]
        void Apply()
        {
            ViewModel.ApplyCommand.Execute(null);
        }

        [Export("ManageGroups")]
        void ManageGroups()
        { 
            // Runs the group manager command of the Permissions tab's view model.
            PermissionsView.ViewModel.GroupManagerCommand.Execute(null);
        }

        public async override void OkPressed()
        {
            // OK only runs OkCommand.
            ViewModel.OkCommand.Execute(null);
        }

        protected override void DialogClosed()
        {
            // The general view is unhooked before the view model it uses is disposed.
            GeneralView.Unhook();
            ViewModel.Dispose();
        }

        protected override int Height
        {
            get { return 420; }
        }

        protected override int Width
        {
            get { return 630; }
        }
    }
}
