using System.Collections.Generic;
using System.Globalization;

namespace ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The menu of a drawing's versions.
    /// </summary>
    public class StudioProjectDrawingVersionsDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// The version numbers, in the order the menu lists them.
        /// </summary>
        public List<int> DrawingVersions { get; set; }

        /// <summary>
        /// The version open now; null when none is.
        /// </summary>
        public int? OpenedVersion { get; set; }

        public string OpenVersionCommandPath { get; set; }

        /// <summary>
        /// The version open now.
        /// </summary>
        public int? GetCurrentVersion()
        {
            return OpenedVersion;
        }

        /// <summary>
        /// The text a version is listed under.
        /// </summary>
        public string GetDisplayString(int pVersion)
        {
            return pVersion.ToString(CultureInfo.CurrentCulture);
        }

    }
}
