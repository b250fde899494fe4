namespace PlatformCommon
{
    using SelleTro.Bundle;
    using Foundation;

    /// <summary>
    /// Manages where components can find their resources and how they are localized. 
    /// </summary>
    public abstract class BundleManager : IBundleManager
    {
        /// <summary>
        /// Gets the path of a resource relative to the currently active localization. If the resource is not available the base language localization is used.
        /// </summary>
        /// <param name="pResource">The file name without extension.</param>
        /// <param name="pExtension">The extension of the file.</param>
        /// <returns>The full path of the resource if available, empty string otherwise.</returns>
        public virtual string PathForResource(string pResource, string pExtension)
        {
            // Resolution goes through the main application bundle only, so a subclass that
            // overrides this changes lookup for every caller that uses the two-argument form.
            return NSBundle.MainBundle.PathForResource(pResource, pExtension);
        }

        /// <summary>
        /// Gets the path of the main bundle folder.
        /// </summary>
        public string ResourcePath
        {
            get 
            {
                // This is the main bundle's resource folder, not the folder of whichever assembly
                // derives from this class.
                return NSBundle.MainBundle.ResourcePath;
            }
        }

        /// <summary>
        /// Gets the path of a resource relative to the currently active localization. If the resource is not available the base language localization is used.
        /// </summary>
        /// <param name="pResource">The file name without extension.</param>
        /// <param name="pExtension">The extension of the file.</param>
        /// <param name="pSubpath">Subpath of the resource.</param>
        /// <returns>The full path of the resource if available, empty string otherwise.</returns>
        public string PathForResource(string pResource, string pExtension, string pSubpath)
        {
            // The subpath narrows the search to a folder inside the bundle, and localized copies
            // in that folder are still preferred over the base language.
            return NSBundle.MainBundle.PathForResource(pResource, pExtension, pSubpath);
        }

        /// <summary>
        /// Gets the path of a resource relative to the specified localization.
        /// </summary>
        /// <param name="pResource">The file name without extension.</param>
        /// <param name="pExtension">The extension of the file.</param>
        /// <param name="pSubpath">Subpath of the resource.</param>
        /// <param name="pLocale">Code representing the locale.</param>
        /// <returns>The full path of the resource if available, empty string otherwise.</returns>
        public string PathForResource(string pResource, string pExtension, string pSubpath, string pLocale)
        {
            // The locale is passed straight to the bundle, so only the named localization is
            // searched.
            return NSBundle.MainBundle.PathForResource(pResource, pExtension, pSubpath, pLocale);
        }

        /// <summary>
        /// Gets the paths of all resources in the specified subpath.
        /// </summary>
        /// <param name="pExtension">The extension of the file.</param>
        /// <param name="pSubpath">Subpath of the resource.</param>
        /// <param name="pLocaleCode">Code representing the locale.</param>
        /// <returns>The full paths of all resources in the specified subpath.</returns>
        public string[] PathsForResources(string pExtension, string pSubpath, string pLocaleCode)
        {
            // Every file with the extension in that subpath is returned, in whatever order the
            // bundle reports them.
            return NSBundle.MainBundle.PathsForResources(pExtension, pSubpath, pLocaleCode);
        }

        /// <summary>
        /// Gets the subpath of our stamp resources.
        /// </summary>
        public virtual string StampResourceSubpath
        {
            // An empty subpath means the resources sit at the top level of the bundle, and derived
            // managers override this to relocate them.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the subpath of our profile resources.
        /// </summary>
        public virtual string ProfileResourceSubpath
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets the subpath of our toolset resources.
        /// </summary>
        public virtual string ToolsetResourceSubpath
        {
            get { return string.Empty; }
        }
    }
}
