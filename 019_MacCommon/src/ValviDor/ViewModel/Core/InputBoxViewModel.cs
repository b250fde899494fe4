using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;

namespace ValviDor.ViewModel.Core
{
    /// <summary>
    /// Asks for one value: a title, a statement, a prompt beside the text field holding Value.
    /// OK closes with BBDialogResult.OK, Cancel (or closing the window) with BBDialogResult.Cancel.
    /// </summary>
    public class InputBoxViewModel : WindowViewModel
    {
        private string _value;

        #region Instancing methods
        public InputBoxViewModel(string pTitle, string pStatement, string pPrompt)
        {
            Title = pTitle;
            Statement = pStatement;
            Prompt = pPrompt;

            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK));
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Properties
        public string Title { get; private set; }

        public string Statement { get; private set; }

        public string Prompt { get; private set; }

        public string Value
        {
            get { return _value; }
            set
            {
                if (_value == value) { return; }
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion
    }
}
