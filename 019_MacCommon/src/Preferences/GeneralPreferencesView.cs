/*
 * Builds the General section: a bold heading, a user-name text field, a button that resets hidden
 * messages, and five checkboxes that PreferencesUtility binds to the view model using string
 * names. The user name does not go through the view model; it is read from and written to
 * Keg.UserName, which is available through the static import of APreferences. The two event
 * handlers created here are kept in fields so that Dispose can detach the same delegate instances.
 * The checkbox bindings are left entirely to PreferencesUtility.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Mirilix.Core.Localization;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using PlatformCommon.Preferences;
using Foundation;
using CoreGraphics;
using static Mirilix.PDF.APreferences;

namespace Mac.Common.Preferences
{
    /// <summary>
    /// The Mac view for GeneralPreferences
    /// </summary>
    public class GeneralPreferencesView : NSView
    {
        private GeneralPreferencesViewModelMac _viewModel;
        private BBStyledTextLabel _generalLabel;
        private BBStyledTextLabel _userLabel;
        private BBStyledTextField _userField;
        /// <summary>
        /// Kept so Dispose can remove it; a lambda written inline at subscription time could not be
        /// referenced again to unsubscribe.
        /// </summary>
        private EventHandler _userHandler;
        private BBStyledButton _resetButton;
        private EventHandler _resetHandler;
        private BBStyledCheckbox _defaultViewCheckbox;
        private BBStyledCheckbox _darkThemeCheckbox;
        private BBStyledCheckbox _gpuAcceleratedRenderingCheckbox;
        private BBStyledCheckbox _showDrawingProgressCheckbox;
        private BBStyledCheckbox _analyticsOptIn;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPreferencesView"/> class.
        /// </summary>
        /// <param name="pViewModel">The view model</param>
        public GeneralPreferencesView(GeneralPreferencesViewModelMac pViewModel)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            _viewModel = pViewModel;

            SetupControls();
            SetupConstraints();
        }

        private void SetupControls()
        {
            _generalLabel = new BBStyledTextLabel(Resources.StrGeneral);
            _generalLabel.Font = Fonts.DefaultBoldBBFont;
            AddSubview(_generalLabel);

            _userLabel = new BBStyledTextLabel(Resources.StrUserColon);
            AddSubview(_userLabel);

            _userField = new BBStyledTextField();
            // The stored name is shown only once, at creation; nothing in this view reloads it
            // later.
            _userField.StringValue = Keg.UserName;
            _userHandler = (sender, e) =>
            {
                // Every text change writes straight to Keg.UserName, with no view-model step in
                // between.
                Keg.UserName = _userField.StringValue;
            };
            _userField.Changed += _userHandler;
            AddSubview(_userField);

            _resetButton = new BBStyledButton();
            _resetButton.Title = Resources.StrResetHiddenMessages;
            _resetHandler = (sender, e) =>
            {
                // ResetHiddenMessages is called with a null argument.
                _viewModel.ResetHiddenMessages(null);
            };
            _resetButton.Activated += _resetHandler;
            AddSubview(_resetButton);

            // The fifth argument is a plain string, so the compiler does not check it; if these
            // strings name view-model members, renaming one of those members would not be caught
            // when building.
            _defaultViewCheckbox = PreferencesUtility.AddCheckbox(this, Resources.StrUseAsDefaultPDFViewer, _viewModel, "SetAsDefaultPDFViewer");
            _darkThemeCheckbox = PreferencesUtility.AddCheckbox(this, Resources.StrDarkTheme, _viewModel, "DarkTheme");
            _gpuAcceleratedRenderingCheckbox = PreferencesUtility.AddCheckbox(this, CoreLocBind.Strings.StrAcceleratedRendering, _viewModel, "GpuAcceleratedRendering");
            _showDrawingProgressCheckbox = PreferencesUtility.AddCheckbox(this, CoreLocBind.Strings.StrShowDrawingProgressInTab, _viewModel, "ShowDrawingProgress");
            _analyticsOptIn = PreferencesUtility.AddCheckbox(this, CoreLocBind.Strings.StrSendMirilixUsageData, _viewModel, "ToggleAnalyticsOptIn");
        }

        private void SetupConstraints()
        {
            ConstraintUtilities.SetPositionFromTop(this, _generalLabel, 1);

            // The last control listed, _analyticsOptIn, is also the one given the bottom position
            // below, so a new final checkbox would need both places changed.
            ConstraintUtilities.ArrangeControlsVertically(this, 10, _generalLabel, _userField, _resetButton, _defaultViewCheckbox, _darkThemeCheckbox, _gpuAcceleratedRenderingCheckbox, _showDrawingProgressCheckbox, _analyticsOptIn);

            ConstraintUtilities.CenterAlignControlsInPairs(this, _userLabel, _userField);

            ConstraintUtilities.SetPositionFromBottom(this, _analyticsOptIn, -10);
            ConstraintUtilities.LeftAlignControls(this, 17, _generalLabel);
            // With a single label, its right edge is set alone at 40 from the parent's left side,
            // not at the 37 used in the Document and File Access views.
            ConstraintUtilities.RightAlignControlsOnParentsLeft(this, 40, _userLabel);
            ConstraintUtilities.LeftAlignControls(this, _userField , _resetButton, _defaultViewCheckbox, _darkThemeCheckbox, _gpuAcceleratedRenderingCheckbox, _showDrawingProgressCheckbox, _analyticsOptIn);

            ConstraintUtilities.SetPositionToRightOfReference(this, _userLabel, _userField, -5);
            ConstraintUtilities.SetComponentWidth(this, _userField, 200);
            // Width >= 200 with multiplier 1 lets the reset button grow past the text field's 200
            // for a longer title; this view sets no minimum distance to the parent's right side.
            AddConstraint(NSLayoutConstraint.Create(_resetButton, NSLayoutAttribute.Width, NSLayoutRelation.GreaterThanOrEqual, 1, 200));
        }

        /// <summary>
        /// Detaches the two stored handlers after the base dispose runs, regardless of the value of
        /// disposing; the checkbox bindings are not touched here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            _userField.Changed -= _userHandler;
            _resetButton.Activated -= _resetHandler;
        }
    }
}
