using System.Windows.Input;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// A Studio project's dashboard: the documents and drawings tabs in its tab column; the dialog service shows it.
    /// </summary>
    public class ProjectDashboardViewModel : BaseViewModel, IViewModel
    {
        public ProjectDashboardViewModel(string pName, DocumentTabViewModel pDocuments, DrawingTabViewModel pDrawings, ICommand pLaunchSettingsCommand)
        {
            Name = pName;
            Documents = pDocuments;
            Drawings = pDrawings;
            Navigation = new ProjectNavigationViewModel(new ITabItemViewModel[] { pDocuments, pDrawings }, pLaunchSettingsCommand);
        }

        public string Name { get; }

        public DocumentTabViewModel Documents { get; }

        public DrawingTabViewModel Drawings { get; }

        public ProjectNavigationViewModel Navigation { get; }
    }
}
