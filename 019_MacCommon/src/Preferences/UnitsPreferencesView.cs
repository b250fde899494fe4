/*
 * Builds the Units section: a bold heading and one labelled dropdown. The dropdown's items come
 * from the model's UnitsBox.Units, and its selected index is kept in the view model's
 * SelectedUnits. Picking an item writes its index back immediately. The constructor creates the
 * controls before constraining them.
 */
using System.Reactive;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using PlatformCommon;
using PlatformCommon.Preferences;

namespace Mac.Common.Preferences
{
    /// <summary>
    /// The Mac view for UnitsPreferences
    /// </summary>
    public class UnitsPreferencesView : NSView
    {
        private UnitsPreferencesViewModel _viewModel;
        private BBStyledTextLabel _headerLabel;
        private BBStyledTextLabel _unitsLabel;
        private BBStyledDropdownButtonDefault _unitsDropdown;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitsPreferencesView"/> class.
        /// </summary>
        /// <param name="pViewModel">The view model</param>
        public UnitsPreferencesView(UnitsPreferencesViewModel pViewModel)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            _viewModel = pViewModel;

            SetupControls();
            SetupConstraints();
        }

        private void SetupControls()
        {
            _headerLabel = new BBStyledTextLabel(Resources.StrUnits);
            _headerLabel.Font = Fonts.DefaultBoldBBFont;
            AddSubview(_headerLabel);

            _unitsLabel = new BBStyledTextLabel(Resources.StrUnitsForGridAndLayoutColon);
            AddSubview(_unitsLabel);

            // The starting index is read from SelectedUnits, the same property the handler below
            // writes, so reading and writing go through one member.
            _unitsDropdown = PreferencesUtility.AddDropdown(this, _viewModel.ThisModel.UnitsBox.Units, _viewModel.SelectedUnits);
            // IndexOfSelectedItem is an nint and is cast to int before it is stored.
            _unitsDropdown.Activated += (sender, e) => { _viewModel.SelectedUnits = (int)_unitsDropdown.IndexOfSelectedItem; };
        }

        private void SetupConstraints()
        {
            ConstraintUtilities.SetPositionFromTop(this, _headerLabel, 1);

            // Only the heading and the dropdown form the vertical chain; the label follows the
            // dropdown through the pairing call below.
            ConstraintUtilities.ArrangeControlsVertically(this, 10, _headerLabel, _unitsDropdown);

            ConstraintUtilities.CenterAlignControlsInPairs(this, _unitsLabel, _unitsDropdown);

            ConstraintUtilities.SetPositionFromBottom(this, _unitsDropdown, -10);
            ConstraintUtilities.LeftAlignControls(this, 17, _headerLabel);
            // The label is left-aligned at 37; no left-align call is made for the dropdown, so its
            // horizontal place comes only from the call that puts it to the right of the label.
            ConstraintUtilities.LeftAlignControls(this, 37, _unitsLabel);

            ConstraintUtilities.SetPositionToRightOfReference(this, _unitsLabel, _unitsDropdown, -5);
            ConstraintUtilities.SetComponentWidth(this, _unitsDropdown, 200);

            // The single dropdown keeps a minimum distance to the parent's right side, given as
            // -20.
            ConstraintUtilities.SetMinimumDistanceToParentsRight(this, -20, _unitsDropdown);
        }
    }
}
