using Mirilix.Core.Utilities.Eventing;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.ControlViewModels
{
    /// <summary>
    /// The commands of the toolbar's file access buttons.
    /// </summary>
    public interface IFileAccessDynamicPropertiesToolbarViewModel
    {
        IBBCommand OpenDocumentCommand { get; }
        IBBCommand NewDocumentCommand { get; }
        IBBCommand NewProjectCommand { get; }
        IBBCommand NewWebTabCommand { get; }
    }
}
