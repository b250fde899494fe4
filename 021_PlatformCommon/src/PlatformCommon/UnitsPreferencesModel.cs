using Mirilix.PDF.User.Preferences;
using VeldaTix;
using Mirilix.View.Panels;

namespace PlatformCommon
{
    /// <summary>
    /// Preferences model that exposes the units box to the panel.
    /// </summary>
    public interface IUnitsPreferencesModel : IPreferenceModel
    {
        IUnitsBoxModel UnitsBox { get; set; }
    }

    public class UnitsPreferencesModel : ReactorObject, IUnitsPreferencesModel
    {
        #region Interface

        /// <summary>
        /// Initializes a default <see cref="UnitsPreferencesModel"/> object.
        /// </summary>
        public UnitsPreferencesModel()
        {
            // Box is created eagerly so the view model can assign its dropdown right after
            // construction.
            UnitsBox = new UnitsBoxModel();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the view model for the units dropdown
        /// </summary>
        public IUnitsBoxModel UnitsBox { get; set; }

        #endregion
    }
}
