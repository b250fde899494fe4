using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The signed-in user's recent sessions and projects, and the order each list is shown in;
    /// the list headers redraw their sort button when an order changes.
    /// </summary>
    public class StudioRecentsViewModel : BaseViewModel
    {
        StudioSortType _sessionSortType;
        StudioSortType _projectSortType;

        public StudioRecentsViewModel()
        {
            SetSessionSortTypeCommand = new AsyncCommand(o => SetSortType(o, true), o => o is StudioSortType, this);
            SetProjectSortTypeCommand = new AsyncCommand(o => SetSortType(o, false), o => o is StudioSortType, this);
        }

        public StudioSortType SessionSortType
        {
            get { return _sessionSortType; }
            private set { _sessionSortType = value; NotifyPropertyChanged("SessionSortType"); }
        }

        public StudioSortType ProjectSortType
        {
            get { return _projectSortType; }
            private set { _projectSortType = value; NotifyPropertyChanged("ProjectSortType"); }
        }

        /// <summary>
        /// Takes the StudioSortType the recent sessions are to be shown in.
        /// </summary>
        public IAsyncCommand SetSessionSortTypeCommand { get; private set; }

        /// <summary>
        /// Takes the StudioSortType the recent projects are to be shown in.
        /// </summary>
        public IAsyncCommand SetProjectSortTypeCommand { get; private set; }

        Task SetSortType(object pSortType, bool pSessions)
        {
            if (pSortType is StudioSortType sortType)
            {
                if (pSessions)
                {
                    SessionSortType = sortType;
                }
                else
                {
                    ProjectSortType = sortType;
                }
            }
            return Task.CompletedTask;
        }
    }
}
