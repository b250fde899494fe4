/*
 * Backs the file-access toolbar with commands. New and Open forward to named application features,
 * and New Project connects to Studio before creating a project.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Foundation.Core.Features;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.ControlViewModels;
using Mirilix.Core.Application.ViewModels.Studio;
using System;

using Mirilix.Core.Utilities.Threading;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.FileAccess
{
    public class FileAccessDynamicPropertiesToolbarViewModel : IFileAccessDynamicPropertiesToolbarViewModel
    {
        public FileAccessDynamicPropertiesToolbarViewModel(IFeatureManager pFeatureManager, StudioViewModel pStudioViewModel)
        {
            // The feature manager is indexed by key when the command runs, not when it is built,
            // and the view model itself is passed as the sender.
            NewDocumentCommand = new RelayCommand<object>((x) => pFeatureManager["Document.New"].Execute(this, EventArgs.Empty));
            OpenDocumentCommand = new RelayCommand<object>((x) => pFeatureManager["File.Open"].Execute(this, EventArgs.Empty));
            // The connect call is awaited asynchronously, and the continuation runs through
            // ContinueWithinContext.
            NewProjectCommand = new RelayCommand<object>((x) => 
            pStudioViewModel.ConnectCommand.ExecuteAsync(null)
                .ContinueWithinContext(t =>
                {
                    // Project creation is skipped when the connect attempt leaves the user logged
                    // out, so a cancelled or failed sign-in ends quietly.
                    if (pStudioViewModel.IsLoggedIn)
                    {
                        // The command parameter x is passed through unchanged to the recents view
                        // model's create-project command.
                        pStudioViewModel.RecentsViewModel.CreateProjectCommand.Execute(x);
                    }
                }));
        }

        #region Properties

        public IBBCommand OpenDocumentCommand { get; }
        public IBBCommand NewDocumentCommand { get; }
        public IBBCommand NewProjectCommand { get; }
        public IBBCommand NewWebTabCommand { get; }

        #endregion Properties
    }
}
