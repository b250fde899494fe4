/*
 * Builds the Mouse Wheel section: a bold heading, a sensitivity number limited to 0 through 20,
 * and a checkbox bound to the view model by a string name. The number is written back to the view
 * model on every typed change and on every stepper click. The constructor creates the controls
 * before constraining them.
 */
using System.Reactive;
using AppKit;
using Mirilix.Core.Localization;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using PlatformCommon.Preferences;

namespace Mac.Common.Preferences
{
    /// <summary>
    /// The Mac view for NavigationPreferences
    /// </summary>
    public class NavigationPreferencesView : NSView
    {
        private NavigationPreferencesViewModel _viewModel;
        private BBStyledTextLabel _mouseWheelLabel;
        private BBStyledTextLabel _sensitivityLabel;
        private BBNumericUpDown _sensitivityNumeric;
        private BBStyledCheckbox _reverseCheckbox;

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationPreferencesView"/> class.
        /// </summary>
        /// <param name="pViewModel">The view model</param>
        public NavigationPreferencesView(NavigationPreferencesViewModel pViewModel)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            _viewModel = pViewModel;

            SetupControls();
            SetupConstraints();
        }

        private void SetupControls()
        {
            _mouseWheelLabel = new BBStyledTextLabel(Resources.StrMouseWheel);
            _mouseWheelLabel.Font = Fonts.DefaultBoldBBFont;
            AddSubview(_mouseWheelLabel);

            _sensitivityLabel = new BBStyledTextLabel(Resources.StrSensitivityColon);
            AddSubview(_sensitivityLabel);

            _sensitivityNumeric = new BBNumericUpDown();
            _sensitivityNumeric.SetValue(_viewModel.Sensitivity);
            // The text path and the stepper path write the same cast value, so either way of
            // editing reaches Sensitivity.
            _sensitivityNumeric.TextFieldChangedAction = () =>
            {
                _viewModel.Sensitivity = (int)_sensitivityNumeric.GetValue();
            };
            _sensitivityNumeric.StepperActivatedAction = () => {
                _viewModel.Sensitivity = (int)_sensitivityNumeric.GetValue();
            };
            // The 0 to 20 range is assigned after the initial SetValue from the view model.
            _sensitivityNumeric.Min = 0;
            _sensitivityNumeric.Max = 20;
            AddSubview(_sensitivityNumeric);

            // Bound through the string ReverseMouseWheelWhenZooming, the same way the General view
            // binds its checkboxes.
            _reverseCheckbox = PreferencesUtility.AddCheckbox(this, Resources.StrReverseMouseWheelWhenZooming, _viewModel, "ReverseMouseWheelWhenZooming");
        }

        private void SetupConstraints()
        {
            ConstraintUtilities.SetPositionFromTop(this, _mouseWheelLabel, 1);

            // The label is not part of this chain; it takes its vertical place from the numeric
            // field through the pairing call below.
            ConstraintUtilities.ArrangeControlsVertically(this, 10, _mouseWheelLabel, _sensitivityNumeric, _reverseCheckbox);

            ConstraintUtilities.CenterAlignControlsInPairs(this, _sensitivityLabel, _sensitivityNumeric);

            ConstraintUtilities.SetPositionFromBottom(this, _reverseCheckbox, -10);
            ConstraintUtilities.LeftAlignControls(this, 17, _mouseWheelLabel);
            // Here the label is left-aligned at 37, whereas the Document and File Access views
            // right-align their labels at 37.
            ConstraintUtilities.LeftAlignControls(this, 37, _sensitivityLabel);
            ConstraintUtilities.LeftAlignControls(this, _sensitivityNumeric, _reverseCheckbox);

            // Only this call places the numeric field horizontally relative to the label; the
            // checkbox then lines up with the field through the left-align call above.
            ConstraintUtilities.SetPositionToRightOfReference(this, _sensitivityLabel, _sensitivityNumeric, -5);
            ConstraintUtilities.SetComponentWidth(this, _sensitivityNumeric, 200);

            // Both the numeric field and the checkbox keep a minimum distance to the parent's
            // right side, given as -20.
            ConstraintUtilities.SetMinimumDistanceToParentsRight(this, -20, _sensitivityNumeric, _reverseCheckbox);
        }
    }
}
