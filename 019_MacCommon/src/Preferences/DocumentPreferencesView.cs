/*
 * Builds the Document section of the preferences window: a bold heading and three labelled
 * dropdowns. Each dropdown's items and starting index come from the view model when the view is
 * created, and each writes the picked index back to the view model whenever the user chooses an
 * item. The constructor creates every control before adding the layout constraints, because those
 * constraints refer to the fields that control creation fills in. Layout is built entirely from
 * ConstraintUtilities calls, and the view does not use autoresizing masks.
 */
using System.Reactive;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using Mirilix.Types;
using CoreGraphics;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using Foundation;
using PlatformCommon.Preferences;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using RectangleF = CoreGraphics.CGRect;
using SizeF = CoreGraphics.CGSize;
using System.Drawing;

namespace Mac.Common.Preferences
{
    /// <summary>
    /// The Mac view for DocumentPreferences
    /// </summary>
    public class DocumentPreferencesView : NSView
    {
        /// <summary>
        /// View model that supplies the dropdown item sources and starting indexes and receives the
        /// user's selections.
        /// </summary>
        private DocumentPreferencesViewModelMac _viewModel;
        private BBStyledTextLabel _documentLabel;
        private BBStyledTextLabel _pageLayoutLabel;
        private BBStyledDropdownButtonDefault _pageLayoutDropdown;
        private BBStyledTextLabel _singleDisplayLabel;
        private BBStyledDropdownButtonDefault _singleDisplayDropdown;
        private BBStyledTextLabel _continuousDisplayLabel;
        private BBStyledDropdownButtonDefault _continuousDisplayDropdown;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentPreferencesView"/> class.
        /// </summary>
        /// <param name="pViewModel">The view model</param>
        public DocumentPreferencesView(DocumentPreferencesViewModelMac pViewModel)
        {
            // Turns off translation of the autoresizing mask into constraints so the parent can
            // position this view with Auto Layout; otherwise frame-based constraints would be
            // added next to the ones set here.
            TranslatesAutoresizingMaskIntoConstraints = false;

            _viewModel = pViewModel;

            // Controls must exist before SetupConstraints runs, because every constraint call
            // takes these fields and they are null until this call fills them.
            SetupControls();
            SetupConstraints();
        }

        private void SetupControls()
        {
            _documentLabel = new BBStyledTextLabel(Resources.StrDocument);
            _documentLabel.Font = Fonts.DefaultBoldBBFont;
            AddSubview(_documentLabel);

            _pageLayoutLabel = new BBStyledTextLabel(Resources.StrPageLayoutColon1);
            AddSubview(_pageLayoutLabel);

            // AddDropdown receives this view, the item source from the model's Box and the current
            // index from the view model; unlike the labels, the dropdown is not passed to
            // AddSubview here.
            _pageLayoutDropdown = PreferencesUtility.AddDropdown(this, _viewModel.ThisModel.Box.PageLayout, _viewModel.PageLayout);
            // Writes the picked position back as an int, since IndexOfSelectedItem is an nint. The
            // other two dropdowns below follow the same pattern.
            _pageLayoutDropdown.Activated += (sender, e) => { _viewModel.PageLayout = (int)_pageLayoutDropdown.IndexOfSelectedItem; };

            _singleDisplayLabel = new BBStyledTextLabel(Resources.StrSingleDisplayColon);
            AddSubview(_singleDisplayLabel);

            _singleDisplayDropdown = PreferencesUtility.AddDropdown(this, _viewModel.ThisModel.Box.SingleDisplay, _viewModel.SingleDisplay);
            _singleDisplayDropdown.Activated += (sender, e) => { _viewModel.SingleDisplay = (int)_singleDisplayDropdown.IndexOfSelectedItem; };

            _continuousDisplayLabel = new BBStyledTextLabel(Resources.StrContinuousDisplayColon);
            AddSubview(_continuousDisplayLabel);

            _continuousDisplayDropdown = PreferencesUtility.AddDropdown(this, _viewModel.ThisModel.Box.ContinuousDisplay, _viewModel.ContinuousDisplay);
            _continuousDisplayDropdown.Activated += (sender, e) => { _viewModel.ContinuousDisplay = (int)_continuousDisplayDropdown.IndexOfSelectedItem; };
        }

        private void SetupConstraints()
        {
            // Only the heading is given a top position; the dropdowns are placed relative to it
            // through ArrangeControlsVertically on the next line.
            ConstraintUtilities.SetPositionFromTop(this, _documentLabel, 1);

            // Labels are left out of this chain and take their vertical place from their dropdowns
            // through the pairing call below, so a new row needs its dropdown added here and its
            // label-dropdown pair added there.
            ConstraintUtilities.ArrangeControlsVertically(this, 10, _documentLabel, _pageLayoutDropdown, _singleDisplayDropdown, _continuousDisplayDropdown);

            ConstraintUtilities.CenterAlignControlsInPairs(this, _pageLayoutLabel, _pageLayoutDropdown,
                _singleDisplayLabel, _singleDisplayDropdown,
                _continuousDisplayLabel, _continuousDisplayDropdown);

            // The last dropdown is the only control tied to the bottom edge, which closes the
            // chain that starts at the heading's top position; a new last row would need this
            // constraint moved to it.
            ConstraintUtilities.SetPositionFromBottom(this, _continuousDisplayDropdown, -10);
            ConstraintUtilities.LeftAlignControls(this, 17, _documentLabel);
            // The three labels share a right edge set at 37 against the parent's left side, while
            // the heading's left offset on the line before is 17.
            ConstraintUtilities.RightAlignControlsOnParentsLeft(this, 37, _pageLayoutLabel, _singleDisplayLabel, _continuousDisplayLabel);

            ConstraintUtilities.LeftAlignControls(this, _pageLayoutDropdown, _singleDisplayDropdown, _continuousDisplayDropdown);

            // Only the first label gets an explicit gap to its dropdown; the other dropdowns line
            // up with it horizontally through the left-align call above.
            ConstraintUtilities.SetPositionToRightOfReference(this, _pageLayoutLabel, _pageLayoutDropdown, -5);
            ConstraintUtilities.SetComponentWidth(this, _pageLayoutDropdown, 200);

            ConstraintUtilities.SetComponentWidth(this, _singleDisplayDropdown, 200);

            ConstraintUtilities.SetComponentWidth(this, _continuousDisplayDropdown, 200);

            // All three dropdowns keep a minimum distance to the parent's right side, given as
            // -20, the same sign convention the bottom offset uses.
            ConstraintUtilities.SetMinimumDistanceToParentsRight(this, -20, _pageLayoutDropdown, _singleDisplayDropdown, _continuousDisplayDropdown);
        }
    }
}
