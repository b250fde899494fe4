/*
 * Builds the File Access section: a bold heading, a numeric field for the recent-files count, a
 * dropdown for the recent-history limit and a button that calls the view model's Clear. Each
 * control pushes its new value to the view model as soon as it changes, and the view keeps no
 * state beyond its controls. The constructor creates the controls first and then adds the
 * constraints that refer to them.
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
    /// The Mac view for FileAccessPreferences
    /// </summary>
    public class FileAccessPreferencesView : NSView
    {
        private FileAccessPreferencesViewModel _viewModel;
        private BBStyledTextLabel _fileAccessLabel;
        private BBStyledTextLabel _itemCountLabel;
        private BBNumericUpDown _itemCountNumeric;
        private BBStyledTextLabel _historyLimitLabel;
        private BBStyledDropdownButtonDefault _historyLimitDropdown;
        private BBStyledButton _clearButton;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileAccessPreferencesView"/> class.
        /// </summary>
        /// <param name="pViewModel">The view model</param>
        public FileAccessPreferencesView(FileAccessPreferencesViewModel pViewModel)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            _viewModel = pViewModel;

            SetupControls();
            SetupConstraints();
        }

        private void SetupControls()
        {
            _fileAccessLabel =  new BBStyledTextLabel(CoreLocBind.Strings.StrFileAccess);
            _fileAccessLabel.Font = Fonts.DefaultBoldBBFont;
            AddSubview(_fileAccessLabel);

            _itemCountLabel = new BBStyledTextLabel(Resources.StrItemsInRecentFilesColon);
            AddSubview(_itemCountLabel);

            _itemCountNumeric = new BBNumericUpDown();
            // The starting value comes from the view model, and Min is assigned only afterwards.
            _itemCountNumeric.SetValue(_viewModel.ItemsInRecentFiles);
            // Typed edits and stepper clicks arrive through separate actions, so both perform the
            // same write-back; GetValue is cast to int before it is stored.
            _itemCountNumeric.TextFieldChangedAction = () =>
            {
                _viewModel.ItemsInRecentFiles = (int)_itemCountNumeric.GetValue();
            };
            _itemCountNumeric.StepperActivatedAction = () => {
                _viewModel.ItemsInRecentFiles = (int)_itemCountNumeric.GetValue();
            };
            _itemCountNumeric.Min = 0;
            AddSubview(_itemCountNumeric);

            _historyLimitLabel = new BBStyledTextLabel(Resources.StrRecentHistoryLimitColon);
            AddSubview(_historyLimitLabel);

            // The starting index is read from the model's RecentHistoryLimit item source, while
            // the handler below writes to the view model's SelectedRecentHistoryLimit, so reading
            // and writing go through different members.
            _historyLimitDropdown = PreferencesUtility.AddDropdown(this, _viewModel.ThisModel.Box.RecentHistoryLimit, _viewModel.ThisModel.Box.RecentHistoryLimit.SelectedIndex);
            _historyLimitDropdown.Activated += (sender, e) => { _viewModel.SelectedRecentHistoryLimit = (int)_historyLimitDropdown.IndexOfSelectedItem; };

            _clearButton = new BBStyledButton();
            _clearButton.Title = Resources.StrClear;
            // Clear is called with a null argument; nothing in this view updates the count field
            // or the dropdown afterwards.
            _clearButton.Activated += (sender, e) => { _viewModel.Clear(null); };
            AddSubview(_clearButton);
        }

        private void SetupConstraints()
        {
            ConstraintUtilities.SetPositionFromTop(this, _fileAccessLabel, 1);

            // The button ends the vertical chain and is also the control given the bottom position
            // below.
            ConstraintUtilities.ArrangeControlsVertically(this, 10, _fileAccessLabel, _itemCountNumeric, _historyLimitDropdown, _clearButton);

            ConstraintUtilities.CenterAlignControlsInPairs(this, _itemCountLabel, _itemCountNumeric, _historyLimitLabel, _historyLimitDropdown);

            ConstraintUtilities.SetPositionFromBottom(this, _clearButton, -10);
            ConstraintUtilities.LeftAlignControls(this, 17, _fileAccessLabel);
            // These labels are right-aligned with RightAlignControlsToWidestView, not with the
            // parent-left variant the Document view uses, though the offset is still 37.
            ConstraintUtilities.RightAlignControlsToWidestView(this, 37, _itemCountLabel, _historyLimitLabel);
            ConstraintUtilities.LeftAlignControls(this, _itemCountNumeric, _historyLimitDropdown, _clearButton);

            ConstraintUtilities.SetPositionToRightOfReference(this, _itemCountLabel, _itemCountNumeric, -5);
            ConstraintUtilities.SetComponentWidth(this, _itemCountNumeric, 200);

            ConstraintUtilities.SetComponentWidth(this, _historyLimitDropdown, 200);

            // A plain Auto Layout constraint setting width >= 200 with multiplier 1, so the button
            // is at least as wide as the 200 given to the numeric field and dropdown but can grow
            // for a longer title.
            AddConstraint(NSLayoutConstraint.Create(_clearButton, NSLayoutAttribute.Width, NSLayoutRelation.GreaterThanOrEqual, 1, 200));

            // All three right-hand controls keep a minimum distance to the parent's right side,
            // given as -20.
            ConstraintUtilities.SetMinimumDistanceToParentsRight(this, -20, _itemCountNumeric, _historyLimitDropdown, _clearButton);
        }
    }
}
