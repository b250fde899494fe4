/*
 * Empty class with only a parameterless constructor and no state.
 */
namespace Mac.Common.Dock.Properties
{
    public class AppearancePropertiesViewModelMac
    {
        public AppearancePropertiesViewModelMac()
        {
        }
    }
}
