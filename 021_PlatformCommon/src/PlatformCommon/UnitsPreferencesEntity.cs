using Mirilix.Apple.Resources;
using Mirilix.PDF.User.Preferences;

namespace PlatformCommon
{
    /// <summary>
    /// A preference entry for identifying the redline units; i.e. inches, cm, pts, etc.
    /// </summary>
    public class UnitsPreferencesEntity : IPreferenceEntity
    {
        #region Fields, Constants

        /// <summary>
        /// Key to represent redline default units preference.
        /// </summary>
        public const string KEY = "Units";

        #endregion

        #region Interface

        /// <summary>
        /// Initializes a default instance of a <see cref="UnitsPreferencesEntity"/>.
        /// </summary>
        public UnitsPreferencesEntity()
        {
           // Name and panel title both use StrUnits.
           Name = Resources.StrUnits;
           // Each entity builds its own view model, which reads the stored units when it is
           // constructed.
           ViewModel = new UnitsPreferencesViewModel();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of preference entry.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Represents the view model of this preference entry.
        /// </summary>
        public IPreferencesPanelViewModel ViewModel { get; protected set; }
        #endregion
    }
}
