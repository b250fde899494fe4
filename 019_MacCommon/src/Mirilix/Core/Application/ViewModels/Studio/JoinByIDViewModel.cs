using Mirilix.Core.Framework;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Joining a session or project by the Studio id typed in; JoinByIDCommand joins it.
    /// </summary>
    public class JoinByIDViewModel : AStudioDialogViewModel
    {
        public string StudioID { get; set; }

        public IAsyncCommand JoinByIDCommand { get; set; }
    }
}
