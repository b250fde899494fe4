using System.Collections.Generic;
using System.Threading;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Progress of a long Studio operation (upload, download, check-in): its messages, a 0..1
    /// fraction and whether it has finished. Cancelling the token stops the operation.
    /// </summary>
    public class StudioProgressViewModel : AStudioDialogViewModel
    {
        string _title;
        double _progress;
        bool _finished;

        public StudioProgressViewModel(StudioViewModel pStudioViewModel, string pTitle)
        {
            StudioViewModel = pStudioViewModel;
            _title = pTitle;
            Messages = new List<string>();
            CancellationTokenSource = new CancellationTokenSource();
        }

        public StudioViewModel StudioViewModel { get; private set; }

        public CancellationTokenSource CancellationTokenSource { get; private set; }

        public List<string> Messages { get; private set; }

        /// <summary>
        /// The newest message, or an empty string before the first.
        /// </summary>
        public string LastMessage
        {
            get { return Messages.Count > 0 ? Messages[Messages.Count - 1] : string.Empty; }
        }

        public string Title
        {
            get { return _title; }
            set { SetValue(ref _title, value); }
        }

        public double Progress
        {
            get { return _progress; }
            set { SetValue(ref _progress, value); }
        }

        public bool Finished
        {
            get { return _finished; }
            set { SetValue(ref _finished, value); }
        }
    }
}
