using Mirilix.Apple.Resources;
using Mirilix.PDF;
using static Mirilix.PDF.APreferences;
using Mirilix.Types.Core.Enums;
using PlatformCommon.Preferences;

namespace PlatformCommon
{
    /// <summary>
    /// Describes a viewmodel for unit prefs panel
    /// </summary>
    public class UnitsPreferencesViewModel : PreferencesPanelViewModel<IUnitsPreferencesModel>, IUnitsPreferencesViewModel
    {
        /// <summary>
        /// Initializes a new instance of this class in a valid state.
        /// </summary>

        public UnitsPreferencesViewModel()
        {
            // Model must exist before the dropdown is attached to its UnitsBox.
            this.Model = new UnitsPreferencesModel();
            ThisModel.UnitsBox.Units = Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility.GetUnitsDropDown();
            // The dropdown starts at the stored units, read through SelectedUnits.
            ThisModel.UnitsBox.Units.SelectedIndex = SelectedUnits;
        }

        /// <summary>
        /// Gets or sets the selected index of the Unit dropdown menu object.
        /// </summary>
        public int SelectedUnits
        {
            get
            {
                // The dropdown index is the integer value of the units enum, so dropdown order
                // must match enum order.
                return (int)Keg.ApplicationUnits;
            }

            set
            {
                Keg.ApplicationUnits = (UnitsEnu)value;
            }
        }
    }
}
