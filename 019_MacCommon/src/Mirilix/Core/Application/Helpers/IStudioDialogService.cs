using System.Threading.Tasks;

namespace Mirilix.Core.Application.Helpers
{
    /// <summary>
    /// The platform's dialogs for the Studio client.
    /// </summary>
    public interface IStudioDialogService
    {
        /// <summary>
        /// Asks a yes/no question; true when the user answered yes.
        /// </summary>
        Task<bool> PresentAlertViewYesNoAsync(string pTitle, string pQuestion, YesNoDialogType Type);
    }
}
