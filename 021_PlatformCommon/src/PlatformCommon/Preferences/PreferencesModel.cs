using VeldaTix;
using Mirilix.View.Panels;
using Mirilix.PDF.User.Preferences;
using Mirilix.PDF.SharedDocLists;
using Mirilix.PDF.Database;

namespace PlatformCommon.Preferences
{
	/// <summary>
	/// Data model for the preferences panel.
	/// </summary>
	public class PreferencesModel : ReactorObject, IPreferenceModel
	{
        #region Constructors

        /// <summary>
        /// Creates a new <see cref="PlatformCommon.Preferences.PreferencesModel"/>.
        /// </summary>
        public PreferencesModel()
        {
        }

        #endregion
    }
}
