/*
 * Wraps a cloud storage account for display by copying its name, its credential username and its
 * icon into bindable properties. Every setter raises a change notification, even when the value is
 * unchanged. The account itself is held only through a weak reference, so this view model does not
 * keep it alive.
 */
using Mirilix.Framework.Doc.Interface;
using System;
using Mirilix.Apple.PDF;
using SelleTro.Framework;

namespace Platform.Common
{
    public class DocumentManagerAccountViewModel : Mirilix.Core.Application.ViewModel.BaseViewModel
    {
        private WeakReference<ACloudStorageAccount> _account;
        private string _accountName;
        private string _username;
        private float _items;
        private DateTime _lastModified;
        private Boolean _outOfSync;
        private IBBImage _image;

        /// <summary>
        /// Values are copied once here, so later changes to the account's name, credentials or icon
        /// show only if these properties are set again. Items starts at 0 and LastModified at the
        /// local time of construction. A null account throws on its first dereference.
        /// </summary>
        public DocumentManagerAccountViewModel(ACloudStorageAccount pAccount)
        {
            Account = pAccount;
            AccountName = pAccount.AccountName;
            Username = Account.Credentials.Username;
            Items = 0;
            LastModified = DateTime.Now;
            DisplayImage = Account.Icon;
        }

        public ACloudStorageAccount Account
        {
            get { return _account.GetTarget(); }
            set { _account = new WeakReference<ACloudStorageAccount>(value); NotifyPropertyChanged("Account"); }
        }

        public string AccountName
        {
            get { return _accountName; }
            set { _accountName = value; NotifyPropertyChanged("AccountName"); }
        }

        public string Username
        {
            get { return _username; }
            set { _username = value; NotifyPropertyChanged("Username"); }
        }

        public float Items
        {
            get { return _items; }
            set { _items = value; NotifyPropertyChanged("Items"); }
        }

        public DateTime LastModified
        {
            get { return _lastModified; }
            set { _lastModified = value; NotifyPropertyChanged("LastModified"); }
        }

        public Boolean OutOfSync
        {
            get { return _outOfSync; }
            set { _outOfSync = value; NotifyPropertyChanged("OutOfSync"); }
        }

        public IBBImage DisplayImage
        {
            get { return _image; }
            set { _image = value; NotifyPropertyChanged("DisplayImage"); }
        }
    }
}
