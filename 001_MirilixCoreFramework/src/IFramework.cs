/*
 * Declares the framework root, which exposes a single ICommandManager.
 */
namespace Mirilix.Core.Framework
{
    public interface IFramework
    {
        ICommandManager CommandManager { get; }
    }
}
