/*
 * A single row for choosing, saving and deleting named header/footer settings. A label, a popup of
 * the view model's settings and a two-button strip are laid out left to right, with positions
 * derived from the measured label width. The popup and view model stay in sync both ways: picking
 * an item sets CurrentIndex, and PropertyChanged notifications rebuild the list, move the
 * selection and enable or disable the buttons. Save opens a name-entry sheet that validates the
 * trimmed name before running the save command. Delete asks for confirmation in a sheet and runs
 * the delete command only on Yes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using AppKit;
using Foundation;
using MacUIControls;
using Mac.Common.Application;

using PlatformCommon.HeaderFooter;
using Mirilix.Core.Application;
using Mirilix.Apple.Resources;

namespace Mac.Common.Dialogs.HeadersFooters
{
    public class SaveSettingsPanel : NSView
	{
        protected NSButton SaveButton { get; private set; }
        protected NSButton DeleteButton { get; private set; }

		public int Height { get; set; }
		public int Width { get; set; }
        public ButtonStripView ButtonStrip { get; private set; }
		public NSTextField Label { get; private set; }
		public NSPopUpButton SettingsPopUp { get; private set; }

		public const int POSITION_FROM_TOP = 4;
		public const int POSITION_FROM_LEFT = 0;
		public const int PANEL_HEIGHT = 30;
		public const int PANEL_WIDTH = 400;
		public const int BUTTON_PANEL_WIDTH = 220;
		public const int BUTTON_PANEL_HEIGHT = 30;
        public const int BUTTON_PANEL_POSITION_FROM_LEFT = 10;
		public const int POPUP_HEIGHT = 20;
		public const int POPUP_WIDTH = 170;
        public const int BUTTON_WIDTH = 60;
        public const int SPACING_AFTER_LABEL = 12;

		private SaveSettingsViewModel _viewModel;
		private HeadersAndFootersDialog _parent;

        public SaveSettingsPanel(SaveSettingsViewModel pViewModel, HeadersAndFootersDialog pParent)
		{
			_viewModel = pViewModel;
			_parent = pParent;
			this.TranslatesAutoresizingMaskIntoConstraints = false;
			Height = PANEL_HEIGHT;
			Width = PANEL_WIDTH;

			CreateComponents();
			SetLayoutConstraints();

			_viewModel.PropertyChanged += ViewModel_PropertyChanged;
		}

        private void CreateComponents()
        {
			Label = new NSTextField();
			Label.TranslatesAutoresizingMaskIntoConstraints = false;
			Label.Editable = false;
			Label.BackgroundColor = NSColor.Clear;
			Label.StringValue = Mirilix.Apple.Resources.Resources.StrSaveSettingsColon;
			Label.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
			Label.Font = NSFont.BoldSystemFontOfSize(11.5f);
			Label.Bordered = false;
            AddSubview(Label);

			SettingsPopUp = new NSPopUpButton();
			SettingsPopUp.Activated += PopupEventHandler;
			SettingsPopUp.TranslatesAutoresizingMaskIntoConstraints = false;
			// This reads _viewModel, which the constructor assigns before calling
			// CreateComponents.
			PopulateSettings();
            AddSubview(SettingsPopUp);

            // SettingsButtonView gives each button at least BUTTON_WIDTH (60) points.
            ButtonStrip = new SettingsButtonView(ButtonLayoutTypeEnum.RightBottom);
			ButtonStrip.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(ButtonStrip);

			SaveButton = new NSButton();
            DeleteButton = new NSButton();

			SaveButton.Title = Mirilix.Apple.Resources.Resources.StrSaveEllipsis;
			SaveButton.Target = this;
			// The selector names must match the [Export] attributes on Save and Delete below,
			// because the target is this view.
			SaveButton.Action = new ObjCRuntime.Selector("Save");
			// Both buttons start disabled and change only on IsDirty and CurrentIndex
			// notifications.
			SaveButton.Enabled = false;

			DeleteButton.Title = Mirilix.Apple.Resources.Resources.StrDelete;
			DeleteButton.Target = this;
			DeleteButton.Action = new ObjCRuntime.Selector("Delete");
			DeleteButton.Enabled = false;

			List<NSButton> buttons = new List<NSButton>();

			buttons.Add(SaveButton);
			buttons.Add(DeleteButton);

			ButtonStrip.SetButtons(buttons);
        }

        private void PopupEventHandler(object sender, EventArgs e)
        {
            // IndexOfSelectedItem is -1 when nothing is selected, and the cast passes that value
            // on as it is.
            _viewModel.CurrentIndex = (int)SettingsPopUp.IndexOfSelectedItem;
        }

        [Export("Save")]
        private void Save()
        {
            // The stored name pre-fills the input, so an empty entry pre-fills an empty field
            // rather than the new-custom label shown in the popup.
            string currentSettingsName = _viewModel.Settings[_viewModel.CurrentIndex];

            // The view model's dialog service is handed to the sheet so that
            // ValidateSaveSettingsName can use it when checking the entered name.
            SettingsInputDialog input = new SettingsInputDialog (Mirilix.Apple.Resources.Resources.StrSaveHeaderFooterSettingsAs,_viewModel.HeadersFootersViewModel.DialogService,
                (s) => { _viewModel.SaveCommand.Execute(s); }, currentSettingsName);
            

            // Shown as a sheet on the parent dialog's window, so this call returns before the user
            // answers.
            input.BeginSheet(_parent.ContentView.Window);
        }

        [Export("Delete")]
        private void Delete()
        {
            string display = Mirilix.Apple.Resources.Resources.StrDeleteHeaderFooterConfigurationTitle;
            string message = string.Format(Mirilix.Apple.Resources.Resources.StrDeleteHeaderFooterConfigurationMessage, _viewModel.Settings[_viewModel.CurrentIndex]);

            // Argument order is message, default button (Yes), alternate button (No), no other
            // button, informative text.
            NSAlert alert = NSAlert.WithMessage(display, Mirilix.Apple.Resources.Resources.Yes, Mirilix.Apple.Resources.Resources.No, null, message);

            alert.BeginSheetForResponse(_parent.ContentView.Window, (result) =>
            {
                // With this alert API the default button returns 1, so only Yes deletes, and No or
                // any other response does nothing.
                if(result == 1)
                {
                    _viewModel.DeleteCommand.Execute(null);
                }
            });
        }

		private void SetLayoutConstraints()
		{
			this.SetPositionFromTop(Label, 6);
			this.SetPositionFromLeft(Label, POSITION_FROM_LEFT);
			// Label width is the measured text plus 12. For example, text measuring 88 points
			// gives 100, which puts the popup at x 100 and the button strip at 100 + 170 + 10 =
			// 280.
			int labelWidth = (int)TextRenderingUtilities.MeasureText(Label.StringValue, Label.Font).Width + SPACING_AFTER_LABEL;
			this.SetComponentWidth(Label, labelWidth);

			this.SetComponentWidth(SettingsPopUp, POPUP_WIDTH);
			this.SetComponentHeight(SettingsPopUp, POPUP_HEIGHT);
			this.SetPositionFromTop(SettingsPopUp, POSITION_FROM_TOP);
			this.SetPositionFromLeft(SettingsPopUp, labelWidth);

			this.SetComponentWidth(ButtonStrip, BUTTON_PANEL_WIDTH);
			// The strip height uses PANEL_HEIGHT, which has the same value (30) as
			// BUTTON_PANEL_HEIGHT.
			this.SetComponentHeight(ButtonStrip, PANEL_HEIGHT);
			this.SetPositionFromLeft(ButtonStrip, labelWidth + POPUP_WIDTH + BUTTON_PANEL_POSITION_FROM_LEFT);
		}

        private void PopulateSettings()
        {
            // The list is rebuilt from scratch so popup item indices match Settings indices one to
            // one, which PopupEventHandler and SelectItem rely on.
            SettingsPopUp.RemoveAllItems();

            List<string> settings = _viewModel.Settings;

            foreach (string setting in settings)
            {
                // An empty name is shown with the new-custom label, but it keeps its index in
                // Settings.
                if (setting == string.Empty)
                {
                    SettingsPopUp.AddItem(Mirilix.Apple.Resources.Resources.StrNewCustom);
                }
                else
                {
                    SettingsPopUp.AddItem(setting);
                }

            }

            SettingsPopUp.SelectItem(_viewModel.CurrentIndex);
        }

        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Settings":
                    {
                        PopulateSettings();
                        break;
                    }
                case "CurrentIndex":
                    {
                        SettingsPopUp.SelectItem(_viewModel.CurrentIndex);
                        // Index 0 can never be deleted. CurrentIndex 2, for example, enables
                        // Delete, while 0 disables it.
                        DeleteButton.Enabled = (_viewModel.CurrentIndex != 0);
                        break;
                    }
                case "IsDirty":
                    {
                        SaveButton.Enabled = _viewModel.IsDirty;
                        break;
                    }
            }
        }

        private class SettingsButtonView : ButtonStripView
        {
            public SettingsButtonView(ButtonLayoutTypeEnum pType) : base(pType)
            {
            }

            public override int GetButtonWidth(NSButton pButton)
            {
                // For example, an intrinsic width of 45 becomes 60, while 82 stays 82.
                return (int)Math.Max(pButton.IntrinsicContentSize.Width, SaveSettingsPanel.BUTTON_WIDTH);
            }
        }

        private class SettingsInputDialog : InputDialog
        {
            IHeaderFooterDialogService _dialogService;

            public SettingsInputDialog(string pTitle, IHeaderFooterDialogService pDialogService, Action<string> pCompletionAction, string pText) : base (pTitle, pCompletionAction, pText)
            {
                _dialogService = pDialogService;
            }

            protected override int Height
            {
                get
                {
                    return 125;
                }
            }

            public override void OkPressed()
            {
                // Validation uses the trimmed text. On failure the method returns before
                // base.OkPressed, so the completion action is not run through it.
                string trimmedString = InputTextField.StringValue.Trim();

                if (!SaveSettingsViewModel.ValidateSaveSettingsName(trimmedString, _dialogService))
                {
                    return;
                }
                
                base.OkPressed();
            }
        }
    }
}
