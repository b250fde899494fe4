using System.Collections.Generic;
using Mirilix.Core.Framework;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The project files the user has checked out. UndoCheckoutCommand takes the list of
    /// ProjectFileNode to give back; RefreshCommand asks the server for the list again.
    /// </summary>
    public class CheckoutReviewViewModel : AStudioDialogViewModel
    {
        List<IStudioProjectFile> _files = new List<IStudioProjectFile>();
        bool _undoCheckoutButtonEnabled;

        public CheckoutReviewViewModel(StudioProjectViewModel pProjectViewModel)
        {
            ProjectViewModel = pProjectViewModel;
        }

        public StudioProjectViewModel ProjectViewModel { get; private set; }

        public List<IStudioProjectFile> Files
        {
            get { return _files; }
            set { SetValue(ref _files, value); }
        }

        public bool UndoCheckoutButtonEnabled
        {
            get { return _undoCheckoutButtonEnabled; }
            set { SetValue(ref _undoCheckoutButtonEnabled, value); }
        }

        public IAsyncCommand UndoCheckoutCommand { get; set; }

        public IAsyncCommand RefreshCommand { get; set; }
    }
}
