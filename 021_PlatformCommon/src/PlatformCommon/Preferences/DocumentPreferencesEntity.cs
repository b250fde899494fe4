/*
 * Describes the document preference category: a user-facing name read from resources at
 * construction, the constant registry key, and a view model. This class assigns only Name;
 * ViewModel has a protected setter and is not set here.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon.Preferences
{
	public class DocumentPreferencesEntity : IPreferenceEntity
	{
        #region Constructors

        public DocumentPreferencesEntity()
        {
            Name = Resources.StrDocument;
        }

        #endregion

        #region Constants
        public const string KEY = "Document";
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
