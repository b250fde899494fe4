using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;
using Strings = Mirilix.Core.Localization.Properties.Resources;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// A message with a header, an optional picture, its buttons and an optional "do not show
    /// again" box. Clicking a button closes the box with that button's result; closing it any other
    /// way leaves the default result.
    /// </summary>
    public class MessageBoxViewModel : WindowViewModel
    {
        /// <summary>
        /// One button of the box: its text and the result it closes the box with.
        /// </summary>
        public class ButtonViewModel
        {
            public ButtonViewModel(string pText, BBDialogResult pResult)
            {
                Text = pText;
                Result = pResult;
            }

            public string Text { get; private set; }

            public BBDialogResult Result { get; private set; }
        }

        private bool _isDoNotShowAgainChecked;

        #region Instancing methods
        /// <summary>
        /// The icon kind is taken for the callers' sake; the box shows only the picture at
        /// pImageSource.
        /// </summary>
        public MessageBoxViewModel(string pMessageHeader, string pMessage, AlertButtons pButtons, AlertIcons pIcon,
            bool showDoNotShowAgain = false, string imageSource = null, BBDialogResult defaultResult = BBDialogResult.Cancel)
        {
            MessageHeader = pMessageHeader;
            Message = pMessage;
            IsDoNotShowAgainVisible = showDoNotShowAgain;
            BodyIcon = imageSource;
            Result = defaultResult;
            Buttons = CreateButtons(pButtons);

            ClickCommand = new RelayCommand(pArgs =>
            {
                var button = pArgs as ButtonViewModel;
                if (button != null)
                {
                    Close(button.Result);
                }
            });
        }
        #endregion

        #region Properties
        public string MessageHeader { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// The picture shown beside the message; null shows none.
        /// </summary>
        public string BodyIcon { get; private set; }

        public IList<ButtonViewModel> Buttons { get; private set; }

        /// <summary>
        /// Takes the clicked ButtonViewModel.
        /// </summary>
        public ICommand ClickCommand { get; private set; }

        public bool IsDoNotShowAgainVisible { get; private set; }

        public string DoNotShowAgainText
        {
            get { return Strings.StrDoNotShowAgain; }
        }

        public bool IsDoNotShowAgainChecked
        {
            get { return _isDoNotShowAgainChecked; }
            set
            {
                if (_isDoNotShowAgainChecked == value) { return; }
                _isDoNotShowAgainChecked = value;
                OnPropertyChanged(nameof(IsDoNotShowAgainChecked));
            }
        }
        #endregion

        #region Private methods
        private static IList<ButtonViewModel> CreateButtons(AlertButtons pButtons)
        {
            var buttons = new List<ButtonViewModel>();
            switch (pButtons)
            {
                case AlertButtons.OKCancel:
                    buttons.Add(new ButtonViewModel(Strings.StrOK1, BBDialogResult.Ok));
                    buttons.Add(new ButtonViewModel(Strings.StrCancel, BBDialogResult.Cancel));
                    break;
                case AlertButtons.YesNo:
                    buttons.Add(new ButtonViewModel(Strings.StrYes, BBDialogResult.Yes));
                    buttons.Add(new ButtonViewModel(Strings.StrNo, BBDialogResult.No));
                    break;
                case AlertButtons.YesNoCancel:
                    buttons.Add(new ButtonViewModel(Strings.StrYes, BBDialogResult.Yes));
                    buttons.Add(new ButtonViewModel(Strings.StrNo, BBDialogResult.No));
                    buttons.Add(new ButtonViewModel(Strings.StrCancel, BBDialogResult.Cancel));
                    break;
                default:
                    buttons.Add(new ButtonViewModel(Strings.StrOK1, BBDialogResult.Ok));
                    break;
            }
            return buttons;
        }
        #endregion
    }
}
