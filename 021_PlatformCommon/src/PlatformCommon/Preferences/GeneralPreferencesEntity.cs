/*
 * Describes the general preference category: its name comes from resources, and its constant KEY
 * is "General".
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
	public class GeneralPreferencesEntity : IPreferenceEntity
	{
        #region Constructors

        public GeneralPreferencesEntity()
        {
            Name = Resources.StrGeneral;
            // Each entity builds its own GeneralPreferencesViewModel, so two instances do not
            // share panel state.
            ViewModel = new GeneralPreferencesViewModel();
        }

        #endregion

        #region Constants
        public const string KEY = "General";
		#endregion Constants

		#region IPreferenceEntity implementation
		/// <summary>
		/// Gets the user facing name.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the view model.
		/// </summary>
		/// <value>The view model.</value>
		public IPreferencesPanelViewModel ViewModel { get; protected set; }
		#endregion
	}
}
