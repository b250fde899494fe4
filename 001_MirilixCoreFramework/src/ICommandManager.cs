/*
 * Declares a command manager whose only member is the RequerySuggested event.
 */
namespace Mirilix.Core.Framework
{
    public interface ICommandManager
    {
        event System.EventHandler RequerySuggested;
    }
}
