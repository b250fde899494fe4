using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// What a progress dialog shows while work runs: its message and how far the work has come
    /// (a fraction from 0 to 1). The work sets Finished when it is done, which closes the dialog;
    /// the dialog's Cancel sets UserCancelled and runs CancelPressedProgressDialogCommand.
    /// Each change is raised under the property's name.
    /// </summary>
    public class ProgressDialogViewModel : BaseViewModel
    {
        #region Members
        private string m_sMessage;
        private float m_fIncrement;
        private bool m_bFinished;
        private bool m_bUserCancelled;
        private ICommand m_oCancelPressedProgressDialogCommand;
        #endregion

        #region Properties
        public string Message
        {
            get { return m_sMessage; }
            set { m_sMessage = value; NotifyPropertyChanged(nameof(Message)); }
        }

        public float Increment
        {
            get { return m_fIncrement; }
            set { m_fIncrement = value; NotifyPropertyChanged(nameof(Increment)); }
        }

        public bool Finished
        {
            get { return m_bFinished; }
            set { m_bFinished = value; NotifyPropertyChanged(nameof(Finished)); }
        }

        public bool UserCancelled
        {
            get { return m_bUserCancelled; }
            set { m_bUserCancelled = value; NotifyPropertyChanged(nameof(UserCancelled)); }
        }

        public ICommand CancelPressedProgressDialogCommand
        {
            get { return m_oCancelPressedProgressDialogCommand; }
            set { m_oCancelPressedProgressDialogCommand = value; NotifyPropertyChanged(nameof(CancelPressedProgressDialogCommand)); }
        }
        #endregion
    }
}
