#region Imports

using PlatformCommon.Preferences;

#endregion

namespace Mac.Common
{
	public class DocumentPreferencesEntityMac : DocumentPreferencesEntity
	{
		#region Constructor

        /// <summary>
        /// Creates a new instance of the document preferences entity
        /// </summary>
		public DocumentPreferencesEntityMac() : base()
        {
            // Replaces the base view model with the macOS-specific one for document preferences.
            ViewModel = new DocumentPreferencesViewModelMac();
        }

        #endregion
	}
}
