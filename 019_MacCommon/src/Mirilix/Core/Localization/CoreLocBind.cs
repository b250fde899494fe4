namespace Mirilix.Core.Localization
{
    /// <summary>
    /// Binds the core strings by name: CoreLocBind.Strings.X is the core string X.
    /// </summary>
    public static class CoreLocBind
    {
        /// <summary>
        /// The core strings, reached through this name.
        /// </summary>
        public class Strings : Properties.Resources
        {
        }
    }
}
