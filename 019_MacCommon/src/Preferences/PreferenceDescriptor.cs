/*
 * Gives the preferences location as a Preferences folder inside IOUtilities.LibraryPath,
 * recomputed on every read.
 */
using System;

using SelleTro.IO;
using SelleTro.Redline;

using System.IO;

namespace Mac.Common.Preferences
{
    public class PreferenceDescriptor : IPreferenceDescriptor
    {

        public PreferenceDescriptor()
        {
        }

        #region Accessors
        public String PreferenceLocation
        {
            get
            {
                string pszLibraryPath = IOUtilities.LibraryPath;
                return Path.Combine(pszLibraryPath, "Preferences");
            }
        }
        #endregion
        
    }
}
