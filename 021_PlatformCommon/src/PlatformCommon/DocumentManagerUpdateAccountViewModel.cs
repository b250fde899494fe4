/*
 * Holds editable copies of an account's name and password for an update dialog. When the rename
 * command runs, it writes them to the parent's CurrentEditAccount. The constructor seeds the
 * fields from the given account, then stores the parent weakly and creates the commands. Saving,
 * dismissing and reacting to edits are empty virtual steps for subclasses, and they run in the
 * order write, SaveInfo, DismissDialog.
 */
using System;
using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Framework.Doc.Interface;
using SelleTro.Framework;
using Platform.Common;

namespace PlatformCommon
{
    public class DocumentManagerUpdateAccountViewModel : BaseViewModel
    {
        #region Properties
        #region Commands
        public ICommand RenameAccountPressed { get; private set; }
        public ICommand DismissDialogPressed { get; private set; }
        #endregion
        #region Get/Set
        public ACloudStorageAccount Account { get; set; }
        /// <summary>
        /// Setting an equal value does nothing, while a new value is stored and Update runs. No
        /// property-changed notification is raised here, unlike UpdateButtonEnabled.
        /// </summary>
        public string AccountName
        {
            get
            {
                return _accountName;
            }
            set
            {
                if (_accountName == value)
                {
                    return;
                }
                _accountName = value;
                Update();
            }
        }
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password == value)
                {
                    return;
                }
                _password = value;
                Update();
            }
        }
        public DocumentManagerViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel.GetTarget();
            }
        }
        public bool UpdateButtonEnabled
        {
            get
            {
                return _updateButtonEnabled;
            }
            set
            {
                _updateButtonEnabled = value;
                NotifyPropertyChanged("UpdateButtonEnabled");
            }
        }
        #endregion
        #endregion
        #region Members
        /// <summary>
        /// Assigned after AccountName and Password, so Update calls made during construction run
        /// before ParentViewModel can be read.
        /// </summary>
        protected readonly WeakReference<DocumentManagerViewModel> _parentViewModel;
        private bool _updateButtonEnabled;
        private string _accountName;
        private string _password;
        #endregion
        #region Init
        public DocumentManagerUpdateAccountViewModel(ACloudStorageAccount pAccount, DocumentManagerViewModel pParentViewModel)
        {
            Account = pAccount;
            // These assignments go through the setters and call Update, except when the account's
            // value is null, which equals the unset field.
            AccountName = Account.AccountName;
            Password = Account.Credentials.Password;
            _parentViewModel = new WeakReference<DocumentManagerViewModel>(pParentViewModel);
            SetupCommands();
        }
        #endregion
        #region Methods
        protected void SetupCommands()
        {
            RenameAccountPressed = new RelayCommand(RenameAccountPressedExecute, this);
            DismissDialogPressed = new RelayCommand(DismissDialog, this);
        }
        /// <summary>
        /// Writes to the parent's CurrentEditAccount, not to Account, then saves and dismisses in
        /// that order.
        /// </summary>
        private void RenameAccountPressedExecute(object pObject)
        {
            ParentViewModel.CurrentEditAccount.AccountName = AccountName;
            ParentViewModel.CurrentEditAccount.Credentials.Password = Password;
            SaveInfo();
            DismissDialog(null);
        }
        /// <summary>
        /// Empty here, like SaveInfo and Update below; each does nothing unless a subclass
        /// overrides it.
        /// </summary>
        protected virtual void DismissDialog(object pObject)
        {
        }
        protected virtual void SaveInfo()
        {
        }
        protected virtual void Update()
        {
        }
        #endregion
    }
}
