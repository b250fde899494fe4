using System;
using System.Windows.Input;
using Mirilix.Core.Application.API.Studio.Models;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The General page of the session or project settings: name, id, totals, dates, and the
    /// expiry the host may set.
    /// </summary>
    public class SessionSettingsGeneralViewModel : AStudioDialogViewModel
    {
        string _sessionName;
        bool _expires;
        DateTime? _expirationDate;

        public SessionSettingsGeneralViewModel(IStudioItemModel pModel)
        {
            Model = pModel;
            _sessionName = pModel.Name;
        }

        public IStudioItemModel Model { get; private set; }

        public string SessionID
        {
            get { return Model.ID; }
        }

        public string SessionName
        {
            get { return _sessionName; }
            set { SetValue(ref _sessionName, value); }
        }

        public int TotalUsers { get; set; }

        public int TotalFiles { get; set; }

        public int TotalFolders { get; set; }

        public string TotalSpace { get; set; }

        public string CreatedDate { get; set; }

        public string Version { get; set; }

        public bool Expires
        {
            get { return _expires; }
            set { SetValue(ref _expires, value); }
        }

        /// <summary>
        /// When the item expires; null while no date was set.
        /// </summary>
        public DateTime? ExpirationDate
        {
            get { return _expirationDate; }
            set { SetValue(ref _expirationDate, value); }
        }

        public ICommand ManageNotificationsCommand { get; set; }

        public ICommand ManageSharedLinksCommand { get; set; }
    }
}
