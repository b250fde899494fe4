/*
 * Builds the Flatten Snapshot section: a bold heading and two checkboxes bound to the view model
 * through the strings TakeVectorSnapshots and IncludeMarkupsInSnapshots. There are no
 * label-control pairs, so the layout is only a vertical chain, a bottom position for the last
 * checkbox and two left offsets.
 */
using System.Reactive;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using PlatformCommon.Preferences;

namespace Mac.Common.Preferences
{
    /// <summary>
    /// The Mac view for SnapshotPreferences
    /// </summary>
    public class SnapshotPreferencesView : NSView
    {
        private SnapshotPreferencesViewModel _viewModel;
        private BBStyledTextLabel _snapshotLabel;
        private BBStyledCheckbox _vectorCheckbox;
        private BBStyledCheckbox _markupsCheckbox;

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotPreferencesView"/> class.
        /// </summary>
        /// <param name="pViewModel">The view model</param>
        public SnapshotPreferencesView(SnapshotPreferencesViewModel pViewModel)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            _viewModel = pViewModel;

            SetupControls();
            SetupConstraints();
        }

        private void SetupControls()
        {
            _snapshotLabel = new BBStyledTextLabel(Resources.StrFlattenSnapshot);
            _snapshotLabel.Font = Fonts.DefaultBoldBBFont;
            AddSubview(_snapshotLabel);

            // PreferencesUtility performs the binding; this view attaches no handlers of its own
            // and has no Dispose override.
            _vectorCheckbox = PreferencesUtility.AddCheckbox(this, Resources.StrTakeVectorSnapshots, _viewModel, "TakeVectorSnapshots");
            _markupsCheckbox = PreferencesUtility.AddCheckbox(this, Resources.StrIncludeMarkupsInSnapshots, _viewModel, "IncludeMarkupsInSnapshots");
        }

        private void SetupConstraints()
        {
            ConstraintUtilities.SetPositionFromTop(this, _snapshotLabel, 1);

            ConstraintUtilities.ArrangeControlsVertically(this, 10, _snapshotLabel, _vectorCheckbox, _markupsCheckbox);

            // The bottom constraint on the last checkbox closes the chain that starts at the
            // heading's top position.
            ConstraintUtilities.SetPositionFromBottom(this, _markupsCheckbox, -10);
            ConstraintUtilities.LeftAlignControls(this, 17, _snapshotLabel);
            // Checkboxes are set at 40 from the left, indented past the heading's 17; the General
            // view uses the same 40 for its user label.
            ConstraintUtilities.LeftAlignControls(this, 40, _vectorCheckbox, _markupsCheckbox);
        }
    }
}
