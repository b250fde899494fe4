/*
 * Keeps the registry of preference categories for the preferences panel. Entities are added and
 * looked up by name and listed sorted by their display name. The model is a new PreferencesModel.
 * The property predicates the panel asks return constants, so every property is shown, enabled,
 * executable and supported.
 */
using System.Collections.Generic;
using Mirilix.PDF.User.Preferences;
using Mirilix.Tabs.Properties;
using Mirilix.View.Panels;
using Mirilix.PDF.Database;
using System.Linq;
using VeldaTix;

namespace PlatformCommon.Preferences
{
	/// <summary>
	/// View model for the preferences panel.
	/// </summary>
	public class PreferencesViewModel : ReactorObject, IPreferencesViewModel
	{
		#region Member Variables
		Dictionary<string, IPreferenceEntity> m_oPreferences;
		#endregion Member Variables

        #region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PlatformCommon.Preferences.PreferencesViewModel"/> class.
		/// </summary>
		public PreferencesViewModel()
		{
			Model = new PreferencesModel();
			// Keys compare case-insensitively under the current culture, so "General" and
			// "general" are the same entry.
			m_oPreferences = new Dictionary<string, IPreferenceEntity>(System.StringComparer.CurrentCultureIgnoreCase);
		}

		#endregion

		#region Events

		public event PanelChangedHandler OnPanelChanged;

		#endregion

		#region IPreferencesViewModel implementation

		/// <summary>
		/// Gets the preference entities registered with this preferences panel.
		/// </summary>
		/// <returns>The preference entities.</returns>
		public List<IPreferenceEntity> GetPreferenceEntities()
		{
			List<IPreferenceEntity> aEntities = m_oPreferences.Values.ToList();
			// Returns a new list sorted by each entity's Name rather than its registry key, using
			// culture-sensitive comparison. Changing the returned list does not change the
			// registry.
			aEntities.Sort((x, y) => x.Name.CompareTo(y.Name));
			return aEntities;
		}

		/// <summary>
		/// Finds a preference entity by user facing name.
		/// </summary>
		/// <returns>The entity or null if not found.</returns>
		/// <param name="pName">The name of the entity.</param>
		public IPreferenceEntity GetEntity(string pName)
		{
			IPreferenceEntity pEntity;
			// TryGetValue sets pEntity to null when the name is missing, so an unknown name gives
			// null instead of an exception.
			m_oPreferences.TryGetValue(pName, out pEntity);
			return pEntity;
		}

		/// <summary>
		/// Registers a preference entity with this preference panel.
		/// </summary>
		/// <returns>The added entity.</returns>
		/// <param name="pName">The name of the entity.</param>
		/// <param name="pEntity">The entity to register.</param>
		public IPreferenceEntity AddEntity(string pName, IPreferenceEntity pEntity)
		{
			// Dictionary.Add throws ArgumentException when the name already exists (ignoring case)
			// and ArgumentNullException for a null name; otherwise the entity passed in is
			// returned.
			m_oPreferences.Add(pName, pEntity);
			return pEntity;
		}

		public void Update()
		{
		}

		public void Load()
		{
		}

		/// <summary>
		/// Gets a value bit which indicates whether the command can be run.
		/// </summary>
		/// <returns><c>true</c> if this the command can execute; otherwise, <c>false</c>.</returns>
		/// <param name="pProperty">The property.</param>
		public bool CanExecute(System.Reflection.PropertyInfo pProperty)
		{
			return true;
		}

		/// <summary>
		/// Gets a value bit which indicates whether the view model property should be hidden from the UI.
		/// </summary>
		/// <returns><c>true</c> if this property should be hidden in the UI; otherwise <c>false</c>.</returns>
		/// <param name="pProperty">The property info.</param>
		public bool IsHidden(System.Reflection.PropertyInfo pProperty)
		{
			return false;
		}

		public bool IsDisabled(System.Reflection.PropertyInfo pProperty)
		{
			return false;
		}

		public bool IsPropertySupported(string pPropertyName)
		{
			return true;
		}

		#endregion

		#region IPanelViewModel implementation

		public IModel Model { get; set; }

		#endregion
	}
}
