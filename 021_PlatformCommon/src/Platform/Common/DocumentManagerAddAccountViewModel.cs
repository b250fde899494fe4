/*
 * Backs an add-account dialog. Each user edit to the account name or URL text is pushed straight
 * into the CloudAccount being configured. The login and dismiss commands route to virtual methods
 * that do nothing in this class, so subclasses supply the behaviour. CloudAccount must be assigned
 * before any text property changes value, because each such change calls Update, which writes into
 * it. Subclasses signal login progress through OnLoginBegan and OnLoginCompleted.
 */
using Mirilix.Core.Framework;
using Mirilix.Framework.Doc.Interface;
using System;
using System.Windows.Input;

namespace Platform.Common
{
    public class DocumentManagerAddAccountViewModel : Mirilix.Core.Application.ViewModel.BaseViewModel
    {
        private string _userNameText, _accountNameText, _URLText, _passwordText, _projectID;
        private ACloudStorageAccount _cloudAccount;

        public event EventHandler<EventArgs> LoginBegan;
        public event EventHandler<EventArgs> LoginCompleted;

        public DocumentManagerAddAccountViewModel()
        {
            SetupCommands();
        }

        private void SetupCommands()
        {
            DismissDialogPressed = new RelayCommand(DismissDialog, this);
            LoginPressed = new RelayCommand(LoginPressedExecute, this);
        }

        #region Commands
        public ICommand DismissDialogPressed
        {
            get;
            private set;
        }

        public ICommand LoginPressed
        {
            get;
            private set;
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// Raises LoginBegan only when a handler is attached, with this view model as the sender.
        /// </summary>
        protected virtual void OnLoginBegan(EventArgs e)
        {
            if (LoginBegan == null)
                return;

            LoginBegan(this, e);
        }

		protected virtual void OnLoginCompleted(EventArgs e)
		{
            if (LoginCompleted == null)
                return;

            LoginCompleted(this, e);
		}
        #endregion

        #region Accessors
        public string AccountNameText
        {
            get { return _accountNameText; }
            set
            {
                // An equal value returns early, so neither Update nor the change notification
                // runs; every text property below uses the same guard.
                if (_accountNameText == value)
                    return;
                _accountNameText = value;
                Update();
                NotifyPropertyChanged("AccountNameText");
            }
        }
        public string UsernameText
        {
            get { return _userNameText; }
            set
            {
                if (_userNameText == value)
                    return;
                _userNameText = value;
                Update();
                NotifyPropertyChanged("UsernameText");
            }
        }
        public string PasswordText
        {
            get { return _passwordText; }
            set
            {
                if (_passwordText == value)
                    return;
                _passwordText = value;
                Update();
                NotifyPropertyChanged("PasswordText");
            }
        }
        public string URLText
        {
            get { return _URLText; }
            set
            {
                if (_URLText == value)
                    return;
                _URLText = value;
                Update();
                NotifyPropertyChanged("URLText");
            }
        }
        public string ProjectID
        {
            get { return _projectID; }
            set
            {
                if (_projectID == value)
                    return;
                _projectID = value;
                Update();
                NotifyPropertyChanged("ProjectID");
            }
        }
        /// <summary>
        /// Setting a new account immediately calls its UpdateService, so a null value throws there.
        /// No change notification is raised for this property.
        /// </summary>
        public ACloudStorageAccount CloudAccount
        {
            get { return _cloudAccount; }
            set
            {
                _cloudAccount = value;
                CloudAccount.UpdateService();
            }
        }
        /// <summary>
        /// Starts true, and the setter notifies even when the value is the same.
        /// </summary>
        private bool _loginEnabled = true;
		public bool LoginEnabled
		{
			get { return _loginEnabled; }
			set
			{
                _loginEnabled = value;
                NotifyPropertyChanged("LoginEnabled");
			}
		}
        /// <summary>
        /// Runs after every text change and on reset. It does nothing in this class, so
        /// LoginEnabled keeps its last set value unless a subclass computes it here.
        /// </summary>
        protected virtual void UpdateLoginEnabled()
        {
        }
        #endregion

        protected virtual void DismissDialog(object pObject)
        {
        }

        #region Login
        protected virtual void LoginPressedExecute(object pObject)
        {
        }
        #endregion

        /// <summary>
        /// Resets the editing textboxes
        /// </summary>
        public void ResetTextProperties()
        {
            UsernameText = string.Empty;
            AccountNameText = string.Empty;
            URLText = string.Empty;
            PasswordText = string.Empty;
            ProjectID = string.Empty;
            // Called explicitly because the setters skip unchanged values: if every field was
            // already empty, none of them ran Update, and this still refreshes the login state.
            UpdateLoginEnabled();
        }

        private void Update()
        {
            // Only the account name and URL are copied into the account; the username, password
            // and project ID stay in this view model.
            CloudAccount.AccountName = AccountNameText;
            CloudAccount.Domain = URLText;

            UpdateLoginEnabled();
        }
    }
}
