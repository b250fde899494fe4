/*
 * Builds the panel that edits a PDF's password, permission and encryption settings, and keeps its
 * controls and a ChangePermissionsViewModel in step both ways. The constructor builds the child
 * views, lays them out, copies the view-model state into them, then subscribes to events and sizes
 * the panel from the children's intrinsic sizes. User actions flow from control events into
 * view-model properties and commands. View-model changes flow back through
 * ViewModelPropertyChanged and the commands' CanExecuteChanged events. DialogClosed removes every
 * subscription that HookViewModel added.
 */
using System;
using MacUIControls;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModel;
using AppKit;
using System.ComponentModel;
using Mirilix.PDF.Security;
using Mirilix.Apple.Resources;
using static Mirilix.Apple.Resources.Resources;
using CoreGraphics;


namespace Mac.Common
{
    public class ChangePermissionsDialog : BBPanel
    {
        #region Constants

        /// <summary>
        /// Vertical gap and left inset between stacked sections, and the fixed height of the
        /// encryption row; it is also added once more to the panel height.
        /// </summary>
        const int COMPONENT_HEIGHT = 20;
        /// <summary>
        /// Fixed width of the encryption pop-up.
        /// </summary>
        const int COMBO_WIDTH = 125;
        /// <summary>
        /// Added to both the computed panel width and height in the constructor.
        /// </summary>
        const int HEIGHT_PADDING = 40;
        const int NUM_OF_HEIGHT_COMPONENTS = 5;
        /// <summary>
        /// Extra width added to the measured encryption label text so the text is not clipped.
        /// </summary>
        const int TEXT_PADDING = 5;

        #endregion


        #region Members

        /// <summary>
        /// Encryption label width, set in InitComponents and read by SetConstraints, so
        /// InitComponents must run first.
        /// </summary>
        int _labelWidth;

        #endregion


        #region Constructor

        /// <summary>
        /// Order matters: the view model must be assigned before InitValues and HookViewModel read
        /// it, and the child views must exist before constraints, values and sizing touch them.
        /// </summary>
        public ChangePermissionsDialog(ChangePermissionsViewModel pViewModel) : base(StrPdfSecurity)
        {
            ViewModel = pViewModel;

            InitComponents();
            SetConstraints();
            InitValues();

            // Subscriptions are added only after the controls hold the initial values.
            HookViewModel();

            // The panel is as wide as the wider of the password and save-settings sections plus
            // 40. For example, if the password view reports 480 and the save view 510, the widths
            // become 520 and 550, and 550 is used.
            int passwordTemp = (int)SetPasswordView.IntrinsicContentSize.Width + HEIGHT_PADDING;
            int saveTemp = (int)SaveSettingsView.IntrinsicContentSize.Width + HEIGHT_PADDING;
            int width = passwordTemp > saveTemp ? passwordTemp : saveTemp;
            // Height adds the three sections' intrinsic heights, then 20 for the encryption row, a
            // fixed 100 and 40 for gaps and margins.
            int height = (int)SaveSettingsView.IntrinsicContentSize.Height + (int)SetPasswordView.IntrinsicContentSize.Height + (int)SetPermissionsView.IntrinsicContentSize.Height + COMPONENT_HEIGHT + 100 + HEIGHT_PADDING;

            SetContentSize(new CGSize(width, height));
        }

        #endregion


        #region Properties

        public ChangePermissionsSaveSettingsView SaveSettingsView
        {
            get;
            private set;
        }

        public ChangePermissionsSetPasswordsView SetPasswordView
        {
            get;
            private set;
        }

        public ChangePermissionsSetPermissionsView SetPermissionsView
        {
            get;
            private set;
        }

        public NSTextField EncryptionLabel
        {
            get;
            private set;
        }

        public NSPopUpButton EncryptionPopUp
        {
            get;
            private set;
        }

        /// <summary>
        /// Set only in the constructor; every handler reads and writes through it.
        /// </summary>
        public ChangePermissionsViewModel ViewModel
        {
            get;
            private set;
        }

        #endregion


        #region Events

        /// <summary>
        /// Copies one changed view-model property into its control, or all of them when the
        /// property name is null. A named change updates its matching control and returns at once.
        /// A null name skips every return and falls through each branch in turn, so the whole form
        /// is refreshed. A name that matches no branch changes nothing.
        /// </summary>
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool all = (e.PropertyName == null);

            if (e.PropertyName == "RequirePassword" || all)
            {
                SetPasswordView.RequireCheckBox.State = ViewModel.RequirePassword ? NSCellStateValue.On : NSCellStateValue.Off;

                if (!all)
                    return;
            }
            if (e.PropertyName == "OpenPassword" || all)
            {
                SetPasswordView.OpenPasswordField.StringValue = ViewModel.OpenPassword;

                if (!all)
                    return;
            }
            if (e.PropertyName == "OpenPasswordConfirm" || all)
            {
                SetPasswordView.OpenConfirmField.StringValue = ViewModel.OpenPasswordConfirm;

                if (!all)
                    return;
            }
            if (e.PropertyName == "EnablePermissions" || all)
            {
                SetPasswordView.EnableCheckBox.State = ViewModel.EnablePermissions ? NSCellStateValue.On : NSCellStateValue.Off;

                if (!all)
                    return;
            }
            if (e.PropertyName == "MasterPassword" || all)
            {
                SetPasswordView.MasterPasswordField.StringValue = ViewModel.MasterPassword;

                if (!all)
                    return;
            }
            if (e.PropertyName == "MasterPasswordConfirm" || all)
            {
                SetPasswordView.MasterConfirmField.StringValue = ViewModel.MasterPasswordConfirm;

                if (!all)
                    return;
            }
            if (e.PropertyName == "AllowPrinting" || all)
            {
                SetPermissionsView.PrintingCheck.State = ViewModel.AllowPrinting ? NSCellStateValue.On : NSCellStateValue.Off;

                if (!all)
                    return;
            }
            if (e.PropertyName == "PrintingQuality" || all)
            {
                // The enum's integer value is used directly as the item index, so the combo's item
                // order must follow the enum's order.
                nint index = (nint)(int)ViewModel.PrintingQuality;

                SetPermissionsView.PrintingCombo.SelectItem(index);

                if (!all)
                    return;
            }
            if (e.PropertyName == "AllowChanges" || all)
            {
                SetPermissionsView.ChangesCheck.State = ViewModel.AllowChanges ? NSCellStateValue.On : NSCellStateValue.Off;

                if (!all)
                    return;
            }
            if (e.PropertyName == "ChangeType" || all)
            {
                nint index = (nint)(int)ViewModel.ChangeType;

                SetPermissionsView.ChangesCombo.SelectItem(index);

                if (!all)
                    return;
            }
            if (e.PropertyName == "AllowCopying" || all)
            {
                SetPermissionsView.CopyingCheck.State = ViewModel.AllowCopying ? NSCellStateValue.On : NSCellStateValue.Off;

                if (!all)
                    return;
            }
            if (e.PropertyName == "AllowExtracting" || all)
            {
                SetPermissionsView.ExtractCheck.State = ViewModel.AllowExtracting ? NSCellStateValue.On : NSCellStateValue.Off;

                if (!all)
                    return;
            }
            if (e.PropertyName == "MessageLabel" || all)
            {
                SetPasswordView.MessageLabel.StringValue = ViewModel.MessageLabel;

                if (!all)
                    return;
            }
            if (e.PropertyName == "AllowPrintingEnabled" || all)
            {
                SetPermissionsView.PrintingCheck.Enabled = ViewModel.AllowPrintingEnabled;

                if (!all)
                    return;
            }
            if (e.PropertyName == "PrintingQualityEnabled" || all)
            {
                SetPermissionsView.PrintingCombo.Enabled = ViewModel.PrintingQualityEnabled;

                if (!all)
                    return;
            }
            if (e.PropertyName == "AllowChangesEnabled" || all)
            {
                SetPermissionsView.ChangesCheck.Enabled = ViewModel.AllowChangesEnabled;

                if (!all)
                    return;
            }
            if (e.PropertyName == "ChangeTypeEnabled" || all)
            {
                SetPermissionsView.ChangesCombo.Enabled = ViewModel.ChangeTypeEnabled;

                if (!all)
                    return;
            }
            if (e.PropertyName == "AllowCopyingEnabled" || all)
            {
                SetPermissionsView.CopyingCheck.Enabled = ViewModel.AllowCopyingEnabled;

                if (!all)
                    return;
            }
            if (e.PropertyName == "AllowExtractingEnabled" || all)
            {
                SetPermissionsView.ExtractCheck.Enabled = ViewModel.AllowExtractingEnabled;

                if (!all)
                    return;
            }
            if (e.PropertyName == "EncryptionLevel" || all)
            {
                // The level is cast to an index in the same way as the combo boxes, matching the
                // three items added in InitComponents.
                EncryptionPopUp.SelectItem((nint)(int)ViewModel.EncryptionLevel);

                if (!all)
                    return;
            }
            // Only this branch rebuilds a list. It is last, so it has no early return of its own.
            if (e.PropertyName == "SavedModels" || all)
            {
                // Clearing first stops the saved entries from being duplicated each time the list
                // is republished.
                SaveSettingsView.PopUpButton.RemoveAllItems();

                for (int i = 0; i < ViewModel.SavedSettings.Count; i++)
                    SaveSettingsView.PopUpButton.AddItem(ViewModel.SavedSettings[i]);

                // Restores the view model's current selection after the items have been re-added.
                SaveSettingsView.PopUpButton.SelectItem(ViewModel.CurrentSettingIndex);
            }
        }

        /// <summary>
        /// Unhooks before the base close logic runs, so the view model's events no longer reference
        /// this dialog or its controls.
        /// </summary>
        protected override void DialogClosed()
        {
            UnhookViewModel();
            base.DialogClosed();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Creates the three section views and the encryption row and adds them to the content
        /// view. Autoresizing masks are turned off on every view so that only the constraints from
        /// SetConstraints place them.
        /// </summary>
        void InitComponents()
        {
            SaveSettingsView = new ChangePermissionsSaveSettingsView();
            SaveSettingsView.TranslatesAutoresizingMaskIntoConstraints = false;
            ContentView.AddSubview(SaveSettingsView);

            SetPasswordView = new ChangePermissionsSetPasswordsView();
            SetPasswordView.TranslatesAutoresizingMaskIntoConstraints = false;
            ContentView.AddSubview(SetPasswordView);

            SetPermissionsView = new ChangePermissionsSetPermissionsView();
            SetPermissionsView.TranslatesAutoresizingMaskIntoConstraints = false;

            // Item order gives the index that is cast to and from
            // ChangePermissionsViewModel.Printing.
            SetPermissionsView.PrintingCombo.AddItem(StrLowResolution);
            SetPermissionsView.PrintingCombo.AddItem(StrHighResolution);

            // These four items are indexed in the order of ChangePermissionsViewModel.Changes, so
            // adding or reordering items must match that enum.
            SetPermissionsView.ChangesCombo.AddItem(StrFillingInFormFieldsIncludingSigning);
            SetPermissionsView.ChangesCombo.AddItem(StrFillingInFormFieldsAndAddingMarkups);
            SetPermissionsView.ChangesCombo.AddItem(StrInsertDeleteRotatePages);
            SetPermissionsView.ChangesCombo.AddItem(StrAllModificationsExceptExtractingPages);

            ContentView.AddSubview(SetPermissionsView);

            // Measured before the label is created so SetConstraints can give it a fixed width.
            _labelWidth = (int)TextRenderingUtilities.MeasureText(StrEncryptionColon).Width + TEXT_PADDING;
            EncryptionLabel = new NSTextField();
            EncryptionLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            EncryptionLabel.StringValue = StrEncryptionColon;
            EncryptionLabel.Editable = false;
            EncryptionLabel.Bezeled = false;
            EncryptionLabel.DrawsBackground = false;
            ContentView.AddSubview(EncryptionLabel);

            EncryptionPopUp = new NSPopUpButton();
            EncryptionPopUp.TranslatesAutoresizingMaskIntoConstraints = false;
            // Item positions 0, 1 and 2 are cast directly to and from EncryptionLevelEnum.
            EncryptionPopUp.AddItem(Str128RC4);
            EncryptionPopUp.AddItem(Str128AES);
            EncryptionPopUp.AddItem(Str256AES);
            ContentView.AddSubview(EncryptionPopUp);
        }

        /// <summary>
        /// Stacks the save, password and permission sections top to bottom with 20-point gaps and a
        /// 20-point left inset. The encryption label and pop-up form a last row beneath them.
        /// </summary>
        void SetConstraints()
        {
            ConstraintUtilities.SetPositionFromTop(ContentView, SaveSettingsView, COMPONENT_HEIGHT);
            ConstraintUtilities.SetPositionFromLeft(ContentView, SaveSettingsView, COMPONENT_HEIGHT);

            ConstraintUtilities.SetPositionBelowReference(ContentView, SaveSettingsView, SetPasswordView, COMPONENT_HEIGHT);
            ConstraintUtilities.SetPositionFromLeft(ContentView, SetPasswordView, COMPONENT_HEIGHT);

            ConstraintUtilities.SetPositionBelowReference(ContentView, SetPasswordView, SetPermissionsView, COMPONENT_HEIGHT);
            ConstraintUtilities.SetPositionFromLeft(ContentView, SetPermissionsView, COMPONENT_HEIGHT);

            ConstraintUtilities.SetPositionBelowReference(ContentView, SetPermissionsView, EncryptionLabel, COMPONENT_HEIGHT);
            ConstraintUtilities.SetComponentWidth(ContentView, EncryptionLabel, _labelWidth);
            ConstraintUtilities.SetComponentHeight(ContentView, EncryptionLabel, COMPONENT_HEIGHT);
            ConstraintUtilities.SetPositionFromLeft(ContentView, EncryptionLabel, COMPONENT_HEIGHT);

            // Anchored to the same view as the label, not below the label, so both sit on one row.
            ConstraintUtilities.SetPositionBelowReference(ContentView, SetPermissionsView, EncryptionPopUp, COMPONENT_HEIGHT);
            ConstraintUtilities.SetComponentWidth(ContentView, EncryptionPopUp, COMBO_WIDTH);
            ConstraintUtilities.SetComponentHeight(ContentView, EncryptionPopUp, COMPONENT_HEIGHT);
            // The pop-up is placed horizontally relative to the label, using the same call pattern
            // as the save-settings view.
            ConstraintUtilities.SetPositionToRightOfReference(ContentView, EncryptionLabel, EncryptionPopUp, -20);
        }

        /// <summary>
        /// Pushes the current view-model state into every control once, before events are hooked.
        /// This covers button enablement, the saved-settings list, checkbox states, text fields,
        /// enabled flags and combo selections.
        /// </summary>
        void InitValues()
        {
            // Commands are queried with a null parameter here and everywhere else in this dialog.
            SaveSettingsView.SaveButton.Enabled = ViewModel.SavePressedCommand.CanExecute(null);
            SaveSettingsView.DeleteButton.Enabled = ViewModel.DeletePressedCommand.CanExecute(null);

            // The list is filled without clearing it, because the pop-up is still empty at this
            // point; only later refreshes clear it first.
            for (int i = 0; i < ViewModel.SavedSettings.Count; i++)
                SaveSettingsView.PopUpButton.AddItem(ViewModel.SavedSettings[i]);

            SetPasswordView.RequireCheckBox.State = ViewModel.RequirePassword ? NSCellStateValue.On : NSCellStateValue.Off;
            SetPasswordView.OpenPasswordField.StringValue = ViewModel.OpenPassword;
            SetPasswordView.OpenConfirmField.StringValue = ViewModel.OpenPasswordConfirm;

            SetPasswordView.EnableCheckBox.State = ViewModel.EnablePermissions ? NSCellStateValue.On : NSCellStateValue.Off;
            SetPasswordView.MasterPasswordField.StringValue = ViewModel.MasterPassword;
            SetPasswordView.MasterConfirmField.StringValue = ViewModel.MasterPasswordConfirm;

            SetPermissionsView.PrintingCheck.State = ViewModel.AllowPrinting ? NSCellStateValue.On : NSCellStateValue.Off;
            SetPermissionsView.PrintingCheck.Enabled = ViewModel.AllowPrintingEnabled;
            SetPermissionsView.PrintingCombo.Enabled = ViewModel.PrintingQualityEnabled;

            nint indexPrinting = (nint)(int)ViewModel.PrintingQuality;

            SetPermissionsView.PrintingCombo.SelectItem(indexPrinting);

            SetPermissionsView.ChangesCheck.State = ViewModel.AllowChanges ? NSCellStateValue.On : NSCellStateValue.Off;
            SetPermissionsView.ChangesCheck.Enabled = ViewModel.AllowChangesEnabled;
            SetPermissionsView.ChangesCombo.Enabled = ViewModel.ChangeTypeEnabled;

            nint indexChange = (nint)(int)ViewModel.ChangeType;

            SetPermissionsView.ChangesCombo.SelectItem(indexChange);

            SetPermissionsView.CopyingCheck.State = ViewModel.AllowCopying ? NSCellStateValue.On : NSCellStateValue.Off;
            SetPermissionsView.CopyingCheck.Enabled = ViewModel.AllowCopyingEnabled;
            SetPermissionsView.ExtractCheck.State = ViewModel.AllowExtracting ? NSCellStateValue.On : NSCellStateValue.Off;
            SetPermissionsView.ExtractCheck.Enabled = ViewModel.AllowExtractingEnabled;

            EncryptionPopUp.SelectItem((nint)(int)ViewModel.EncryptionLevel);
        }

        /// <summary>
        /// Connects each control's user event to a handler that writes into the view model. It also
        /// connects view-model notifications back to the controls. Every line here has a matching
        /// removal in UnhookViewModel.
        /// </summary>
        void HookViewModel()
        {
            ViewModel.PropertyChanged += new PropertyChangedEventHandler(ViewModelPropertyChanged);

            SaveSettingsView.PopUpButton.Activated += new EventHandler(PopUpButtonActivated);
            ViewModel.SavePressedCommand.CanExecuteChanged += new EventHandler(SavePressedCommandCanExecuteChanged);
            SaveSettingsView.SaveButton.Activated += new EventHandler(SaveButtonActivated);
            ViewModel.DeletePressedCommand.CanExecuteChanged += new EventHandler(DeletePressedCommandCanExecuteChanged);
            SaveSettingsView.DeleteButton.Activated += new EventHandler(DeleteButtonActivated);

            SetPasswordView.RequireCheckBox.Activated += new EventHandler(RequireCheckBoxActivated);
            // Text fields use Changed rather than Activated, so the view model is updated as the
            // user edits, not only when Enter is pressed.
            SetPasswordView.OpenPasswordField.Changed += new EventHandler(OpenPasswordFieldActivated);
            SetPasswordView.OpenConfirmField.Changed += new EventHandler(OpenConfirmFieldActivated);
            SetPasswordView.EnableCheckBox.Activated += new EventHandler(EnableCheckBoxActivated);
            SetPasswordView.MasterPasswordField.Changed += new EventHandler(MasterPasswordFieldActivated);
            SetPasswordView.MasterConfirmField.Changed += new EventHandler(MasterConfirmFieldActivated);

            SetPermissionsView.PrintingCheck.Activated += new EventHandler(PrintingCheckActivated);
            SetPermissionsView.PrintingCombo.Activated += new EventHandler(PrintingComboActivated);
            SetPermissionsView.ChangesCheck.Activated += new EventHandler(ChangesCheckActivated);
            SetPermissionsView.ChangesCombo.Activated += new EventHandler(ChangesComboActivated);
            SetPermissionsView.CopyingCheck.Activated += new EventHandler(CopyingCheckActivated);
            SetPermissionsView.ExtractCheck.Activated += new EventHandler(ExtractCheckActivated);

            EncryptionPopUp.Activated += new EventHandler(EncryptionPopUpActivated);

            // OK-button enablement is updated only when the command reports a change.
            ViewModel.OkPressedCommand.CanExecuteChanged += new EventHandler(OkCommandCanExecuteChanged);
        }

        /// <summary>
        /// Mirrors HookViewModel line for line. Removal works with freshly built delegates because
        /// delegates compare equal when they have the same target and method.
        /// </summary>
        void UnhookViewModel()
        {
            ViewModel.PropertyChanged -= new PropertyChangedEventHandler(ViewModelPropertyChanged);

            SaveSettingsView.PopUpButton.Activated -= new EventHandler(PopUpButtonActivated);
            ViewModel.SavePressedCommand.CanExecuteChanged -= new EventHandler(SavePressedCommandCanExecuteChanged);
            SaveSettingsView.SaveButton.Activated -= new EventHandler(SaveButtonActivated);
            ViewModel.DeletePressedCommand.CanExecuteChanged -= new EventHandler(DeletePressedCommandCanExecuteChanged);
            SaveSettingsView.DeleteButton.Activated -= new EventHandler(DeleteButtonActivated);

            SetPasswordView.RequireCheckBox.Activated -= new EventHandler(RequireCheckBoxActivated);
            SetPasswordView.OpenPasswordField.Changed -= new EventHandler(OpenPasswordFieldActivated);
            SetPasswordView.OpenConfirmField.Changed -= new EventHandler(OpenConfirmFieldActivated);
            SetPasswordView.EnableCheckBox.Activated -= new EventHandler(EnableCheckBoxActivated);
            SetPasswordView.MasterPasswordField.Changed -= new EventHandler(MasterPasswordFieldActivated);
            SetPasswordView.MasterConfirmField.Changed -= new EventHandler(MasterConfirmFieldActivated);

            SetPermissionsView.PrintingCheck.Activated -= new EventHandler(PrintingCheckActivated);
            SetPermissionsView.PrintingCombo.Activated -= new EventHandler(PrintingComboActivated);
            SetPermissionsView.ChangesCheck.Activated -= new EventHandler(ChangesCheckActivated);
            SetPermissionsView.ChangesCombo.Activated -= new EventHandler(ChangesComboActivated);
            SetPermissionsView.CopyingCheck.Activated -= new EventHandler(CopyingCheckActivated);
            SetPermissionsView.ExtractCheck.Activated -= new EventHandler(ExtractCheckActivated);

            EncryptionPopUp.Activated -= new EventHandler(EncryptionPopUpActivated);

            ViewModel.OkPressedCommand.CanExecuteChanged -= new EventHandler(OkCommandCanExecuteChanged);
        }

        /// <summary>
        /// Functions for user changed events
        /// </summary>

        #region Save Settings

        void DeleteButtonActivated(object sender, EventArgs e)
        {
            // Button clicks only run the command; the view model decides whether anything changes.
            ViewModel.DeletePressedCommand.Execute(null);
        }

        void DeletePressedCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // Re-queries the command each time it signals a change, so the button follows the view
            // model's rules.
            SaveSettingsView.DeleteButton.Enabled = ViewModel.DeletePressedCommand.CanExecute(null);
        }

        void SaveButtonActivated(object sender, EventArgs e)
        {
            ViewModel.SavePressedCommand.Execute(null);
        }

        void SavePressedCommandCanExecuteChanged(object sender, EventArgs e)
        {
            SaveSettingsView.SaveButton.Enabled = ViewModel.SavePressedCommand.CanExecute(null);
        }

        void PopUpButtonActivated(object sender, EventArgs e)
        {
            // The selected pop-up position becomes the view model's current-setting index. AppKit
            // reports -1 when nothing is selected, and that value is passed on unchanged.
            ViewModel.CurrentSettingIndex = (int)SaveSettingsView.PopUpButton.IndexOfSelectedItem;
        }

        #endregion

        void OkCommandCanExecuteChanged(object sender, EventArgs e)
        {
            // OKButton comes from the base panel; this handler keeps it in step with the OK
            // command.
            OKButton.Enabled = ViewModel.OkPressedCommand.CanExecute(null);
        }

        #region Encrypt Document

        void EncryptionPopUpActivated(object sender, EventArgs e)
        {
            // The selected position is cast straight to the enum, so position 2 becomes the enum
            // value whose integer is 2.
            ViewModel.EncryptionLevel = (EncryptionLevelEnum)(int)EncryptionPopUp.IndexOfSelectedItem;
        }

        #endregion

        #region Security Settings

        void ExtractCheckActivated(object sender, EventArgs e)
        {
            // Only the On state counts as allowed; Off or a mixed state maps to false.
            ViewModel.AllowExtracting = SetPermissionsView.ExtractCheck.State == NSCellStateValue.On ? true : false;
        }

        void CopyingCheckActivated(object sender, EventArgs e)
        {
            ViewModel.AllowCopying = SetPermissionsView.CopyingCheck.State == NSCellStateValue.On ? true : false;
        }

        void ChangesComboActivated(object sender, EventArgs e)
        {
            // The combo position is cast to the Changes enum, for example the third item becomes
            // value 2.
            ChangePermissionsViewModel.Changes type = (ChangePermissionsViewModel.Changes)(int)SetPermissionsView.ChangesCombo.IndexOfSelectedItem;

            ViewModel.ChangeType = type;
        }

        void ChangesCheckActivated(object sender, EventArgs e)
        {
            ViewModel.AllowChanges = SetPermissionsView.ChangesCheck.State == NSCellStateValue.On ? true : false;
        }

        void PrintingComboActivated(object sender, EventArgs e)
        {
            ChangePermissionsViewModel.Printing printing = (ChangePermissionsViewModel.Printing)(int)SetPermissionsView.PrintingCombo.IndexOfSelectedItem;

            ViewModel.PrintingQuality = printing;
        }

        void PrintingCheckActivated(object sender, EventArgs e)
        {
            ViewModel.AllowPrinting = SetPermissionsView.PrintingCheck.State == NSCellStateValue.On ? true : false;
        }

        #endregion

        #region Password

        void MasterConfirmFieldActivated(object sender, EventArgs e)
        {
            ViewModel.MasterPasswordConfirm = SetPasswordView.MasterConfirmField.StringValue;
        }

        void MasterPasswordFieldActivated(object sender, EventArgs e)
        {
            ViewModel.MasterPassword = SetPasswordView.MasterPasswordField.StringValue;
        }

        void EnableCheckBoxActivated(object sender, EventArgs e)
        {
            // Any state other than On disables permissions.
            bool state = SetPasswordView.EnableCheckBox.State == NSCellStateValue.On ? true : false;

            ViewModel.EnablePermissions = state;
        }

        void OpenConfirmFieldActivated(object sender, EventArgs e)
        {
            ViewModel.OpenPasswordConfirm = SetPasswordView.OpenConfirmField.StringValue;
        }

        void OpenPasswordFieldActivated(object sender, EventArgs e)
        {
            ViewModel.OpenPassword = SetPasswordView.OpenPasswordField.StringValue;
        }

        void RequireCheckBoxActivated(object sender, EventArgs e)
        {
            bool state = SetPasswordView.RequireCheckBox.State == NSCellStateValue.On ? true : false;

            ViewModel.RequirePassword = state;
        }

        #endregion

        /// <summary>
        /// The view model's OK command runs first, then the base panel's OK handling.
        /// </summary>
        public override void OkPressed()
        {
            ViewModel.OkPressedCommand.Execute(null);
            base.OkPressed();
        }

        /// <summary>
        /// Tells the base panel to include a cancel button.
        /// </summary>
        protected override bool HasCancelButton
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
