/*
 * Shows one row per permission in a view model: a label naming the permission and a dropdown of
 * the settings the model currently offers. The view reacts only to the model's PropertyChanged.
 * The first PermissionList change builds the controls and constraints, and every PermissionList
 * change selects each dropdown's current setting. An AvailablePermissionChoices change rebuilds
 * the items of every dropdown. Picking an item converts its title back to a setting and runs the
 * model's set-permission command, with settings and titles converted in both directions through
 * the same localized strings.
 */
using System;
using System.ComponentModel;
using AppKit;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using Mirilix.Studio.API.Model;
using MacUIControls;

namespace Mac.Common
{
    public class DocumentPermissionsView : NSView
    {
        #region Private Members
        /// <summary>
        /// Guards SetupUI so that controls and constraints are created once, on the first
        /// PermissionList notification.
        /// </summary>
        private bool _uiInitialized;

        // Tightly bound
        private readonly SessionSettingsUserPermissionsViewModel _viewModel;
        /// <summary>
        /// Parallel to _dropdowns and to the model's PermissionList: index i of each array refers
        /// to the same permission.
        /// </summary>
        private BBStyledTextLabel[] _labels;
        private BBStyledDropdownButtonDefault[] _dropdowns;
        #endregion

        #region Lifecycle
        public DocumentPermissionsView(SessionSettingsUserPermissionsViewModel pViewModel)
        {
            _viewModel = pViewModel;
            // No controls exist yet. They are built on the first PermissionList change, so that
            // notification has to arrive after this view subscribes.
            _viewModel.PropertyChanged += ViewModel_PropertyChanged;

            TranslatesAutoresizingMaskIntoConstraints = false;

            // This is a workaround to apply the border color because NSBox only supports a single shade for dark and light mode
            WantsLayer = true;
            Layer.BorderColor = DefaultColors.Singleton.DefaultControlOutline.CGColor;
            // A one-point border drawn by the layer; the clear background leaves the parent's
            // color visible.
            Layer.BorderWidth = 1;
            Layer.BackgroundColor = NSColor.Clear.CGColor;
        }

        private void SetupUI()
        {
            if (_uiInitialized)
            {
                return;
            }

            _uiInitialized = true;

            CreateControls();
            CreateConstraints();
        }

        private void CreateControls()
        {
            var permCount = _viewModel.PermissionList.Count;

            _labels = new BBStyledTextLabel[permCount];
            _dropdowns = new BBStyledDropdownButtonDefault[permCount];

            for (int i = 0; i < permCount; ++i)
            {
                IPermissionModel permission = _viewModel.PermissionList[i];
                var label = new BBStyledTextLabel(GetResourceFromEnum(permission));
                AddSubview(label);
                _labels[i] = label;

                var drop = new BBStyledDropdownButtonDefault();
                // The lambda captures this iteration's drop and permission, which are fresh
                // variables on each pass, so each dropdown reports its own permission type.
                drop.Activated += (sender, e) =>
                {
                    // The selected title is mapped back to a setting. For example, choosing the
                    // Resources.StrDeny title yields Deny, and any title other than Allow or Deny
                    // yields Unspecified.
                    var setting = new SetPermissionArg<RESTPermissionSetting>(GetPermissionSetting(drop.SelectedItem.Title), permission.Type);
                    _viewModel.SetPermissionCommand.Execute(setting);
                };
                AddSubview(drop);
                _dropdowns[i] = drop;
            }

            // Fills the new dropdowns with the available choices. Any earlier
            // AvailablePermissionChoices notification found _dropdowns null and did nothing.
            ResetAllDropdowns();
        }

        private void CreateConstraints()
        {
            // Rows are positioned by the dropdowns, and each label is aligned to the dropdown with
            // the same index.
            this.SetPositionFromTop(_dropdowns[0], 10);
            this.ArrangeControlsVertically(10, _dropdowns);

            // Align the labels and the dropdowns.
            for (int i = 0; i < _labels.Length; ++i)
            {
                this.CenterAlignControls(_labels[i], _dropdowns[i]);
            }

            this.RightAlignControlsOnParentsLeft(17, _labels);
            this.SetPositionToRightOfReference(_labels[0], _dropdowns[0], -10);
            this.LeftAlignControlsOnParentsRight(-20, _dropdowns);
            this.SetFullWidthMediumPriorityConstraint(_dropdowns);
        }
        #endregion

        #region Private Methods
        private string GetResourceFromEnum(IPermissionModel pModel)
        {
            // Session permissions and project permissions use different enums, so the model's type
            // decides which switch supplies the label.
            var session = pModel as SessionPermissionModel;

            if (session != null)
            {
                switch (session.Permission.Type)
                {
                    case Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges.SessionPermissionType.AddDocuments:
                        return Resources.StrAddDocumentsColon;
                    case Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges.SessionPermissionType.FullControl:
                        return Resources.StrFullControlColon;
                    case Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges.SessionPermissionType.Markup:
                        return Resources.StrMarkupColon;
                    case Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges.SessionPermissionType.MarkupAlert:
                        return Resources.StrMarkupAlertColon;
                    case Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges.SessionPermissionType.Print:
                        return Resources.StrPrintColon;
                    case Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges.SessionPermissionType.SaveAs:
                        return Resources.StrSaveAsColon;
                    default:
                        break;
                }
            }

            var project = pModel as ProjectPermissionModel;

            if (project != null)
            {
                switch (project.PermissionType)
                {
                    case RESTProjectPermissionType.InviteOthers:
                        return Resources.StrSendInvitationsColon;
                    case RESTProjectPermissionType.ManageUserAccess:
                        return Resources.StrManageUserAccessColon;
                    case RESTProjectPermissionType.ManagePermissions:
                        return Resources.StrManagePermissionsColon;
                    case RESTProjectPermissionType.SendPDFToSession:
                        return Resources.StrSendPDFsToSessionsColon;
                    case RESTProjectPermissionType.RevokeCheckOut:
                        return Resources.StrRevokeCheckOutColon;
                    case RESTProjectPermissionType.CREATEANDMANAGEFILESHARINGLINKS:
                        return Resources.StrShareFileLinksColon;
                    case RESTProjectPermissionType.ALLACCESS:
                        return Resources.StrFullControlColon;
                    default:
                        break;
                }
            }

            return "";
        }
        #endregion

        #region Event Handlers
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_viewModel.AvailablePermissionChoices):
                    // The choice set changed, so every dropdown's items are rebuilt from it.
                    ResetAllDropdowns();
                    break;
                case nameof(_viewModel.PermissionList):
                    // SetupUI runs only once. Later notifications reuse the existing controls and
                    // only update their selections.
                    SetupUI();
                    SetDropdownSelections();
                    break;
            }
        }
        #endregion

        #region Dropdown Helpers
        private void SetPopupValue(BBStyledDropdownButtonDefault pView, RESTPermissionSetting pPermission)
        {
            // Selection is by title, so it depends on GetPermissionString producing the same
            // strings that RefreshItems added as items.
            pView.SelectItem(GetPermissionString(pPermission));
        }

        private void ResetAllDropdowns()
        {
            if (_dropdowns != null)
            {
                foreach (var dropdown in _dropdowns)
                {
                    RefreshItems(dropdown);
                }
            }
        }

        private void SetDropdownSelections()
        {
            for (int i = 0; i < _viewModel.PermissionList.Count; ++i)
            {
                // Allow is cast to the REST setting enum. For example, Deny becomes the
                // Resources.StrDeny title, and that item is selected.
                SetPopupValue(_dropdowns[i], (RESTPermissionSetting) _viewModel.PermissionList[i].Allow);
            }
        }

        private RESTPermissionSetting GetPermissionSetting(string pString)
        {
            if (pString == Resources.StrAllow)
            {
                return RESTPermissionSetting.Allow;
            }
            if (pString == Resources.StrDeny)
            {
                return RESTPermissionSetting.Deny;
            }
            // else must be to inherit.
            return RESTPermissionSetting.Unspecified;
        }

        private string GetPermissionString(RESTPermissionSetting pSetting)
        {
            switch (pSetting)
            {
                case RESTPermissionSetting.Unspecified:
                    return Resources.StrInherit;
                case RESTPermissionSetting.Deny:
                    return Resources.StrDeny;
                case RESTPermissionSetting.Allow:
                    return Resources.StrAllow;
                default:
                    return string.Empty;
            }
        }

        private void RefreshItems(BBStyledDropdownButtonDefault pControl)
        {
            if (pControl != null)
            {
                // Existing items are cleared first, so repeated calls never duplicate entries.
                pControl.RemoveAllItems();
                foreach (RESTPermissionSetting setting in _viewModel.AvailablePermissionChoices)
                {
                    pControl.AddItem(GetPermissionString(setting));
                }
            }
        }
        #endregion
    }
}
