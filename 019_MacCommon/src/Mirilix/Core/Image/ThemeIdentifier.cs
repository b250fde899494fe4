namespace Mirilix.Core.Image
{
    /// <summary>
    /// Icon names hold a "&lt;theme&gt;" placeholder where the dark and light files differ
    /// ("Resources/Misc/manage&lt;theme&gt;.svg"). A name without it is its own variant, so a name
    /// already resolved stays as it is.
    /// </summary>
    public static class ThemeIdentifier
    {
        public const string PLACEHOLDER = "<theme>";
        public const string DARK = "_dark";
        public const string LIGHT = "_light";

        public static string ToDark(string name)
        {
            return name?.Replace(PLACEHOLDER, DARK);
        }

        public static string ToLight(string name)
        {
            return name?.Replace(PLACEHOLDER, LIGHT);
        }
    }
}
