namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The properties of a session document. This platform shows no dialog for it.
    /// </summary>
    public class SessionDocumentPropertiesViewModel : AStudioDialogViewModel
    {
    }
}
