using System.Windows.Input;
using Mirilix.Core.Application.ViewModels.Studio;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// A Studio project's dashboard: the documents and drawings tabs in its tab column; the dialog service's
    /// registered factory makes its view.
    /// </summary>
    public class ProjectDashboardViewModel : StudioItemViewModel, IViewModel
    {
        public ProjectDashboardViewModel(StudioProjectViewModel pProjectViewModel, string pName, DocumentTabViewModel pDocuments, DrawingTabViewModel pDrawings, ICommand pLaunchSettingsCommand) : base(pName)
        {
            ProjectViewModel = pProjectViewModel;
            Documents = pDocuments;
            Drawings = pDrawings;
            Navigation = new ProjectNavigationViewModel(new ITabItemViewModel[] { pDocuments, pDrawings }, pLaunchSettingsCommand);
        }

        public StudioProjectViewModel ProjectViewModel { get; }

        public DocumentTabViewModel Documents { get; }

        public DrawingTabViewModel Drawings { get; }

        public ProjectNavigationViewModel Navigation { get; }
    }
}
