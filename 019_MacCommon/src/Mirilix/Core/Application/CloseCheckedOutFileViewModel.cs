using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Closing a project file that is still checked out: check it in with a comment, update the
    /// server's copy and keep it checked out, or undo the check-out.
    /// </summary>
    public class CloseCheckedOutFileViewModel : BaseViewModel
    {
        string _comment;

        public CloseCheckedOutFileViewModel(string pProjectPath)
        {
            ProjectPath = pProjectPath;
        }

        public string ProjectPath { get; private set; }

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                NotifyPropertyChanged("Comment");
            }
        }

        public IAsyncCommand CheckinCommand { get; set; }

        public IAsyncCommand UpdateServerCopyCommand { get; set; }

        public IAsyncCommand UndoCheckoutCommand { get; set; }
    }
}
