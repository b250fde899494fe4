namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The sessions the user can join. This platform shows no dialog for it.
    /// </summary>
    public class SessionListingViewModel : AStudioDialogViewModel
    {
    }
}
