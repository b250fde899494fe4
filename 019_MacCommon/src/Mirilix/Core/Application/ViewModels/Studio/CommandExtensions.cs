using System.Windows.Input;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Runs or checks a Studio command that takes no parameter.
    /// </summary>
    public static class CommandExtensions
    {
        public static bool CanExecute(this ICommand pCommand)
        {
            return pCommand.CanExecute(null);
        }

        public static void Execute(this ICommand pCommand)
        {
            pCommand.Execute(null);
        }
    }
}
