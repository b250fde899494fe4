/*
 * Command that also reports an on/off state through GetToggledState.
 */
namespace VeldaTix
{
    public interface IReactorToggleCommand : IReactorCommand
    {
        bool GetToggledState();
    }
}
