/*
 * Lets the user choose a Scale either from a dropdown of preset scales or by entering base and
 * target measurements in a custom row. SelectedScale is the single source of truth: the four
 * Scale* convenience setters build a new Scale and route it through SelectedScale, which raises
 * OnScaleSet and keeps the dropdown in step. The dropdown holds the presets followed by at most
 * one extra entry for a scale that is not a preset. The radio buttons only switch which of the two
 * overlapping second-row controls is visible; they don't change the scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.Model.Core.Measurements;
using ValviDor.Model.Core.Structs;
using Mirilix.Types.Core.Measurements;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using MacUIControls;
using Xamarin.Forms.Mac;
using PlatformCommon.Input.Measurement;
using Math = System.Math;

namespace Mac.Common.UI.DockTabs.Measurements
{
    /// <summary>
    /// UI Element for picking a scale, either from a presets list or a custom scale
    /// </summary>
    public class ScalePicker : NSView
    {
        /// <summary>
        /// Tag values given to the radio buttons and dispatched on in RadioSelected.
        /// </summary>
        private const int TAG_PRESETS = 0;
        private const int TAG_CUSTOM = 1;

        private BBStyledTextLabel _equalsLabel;
        private BBStyledRadioButton _presetsScaleRadioButton;
        private BBStyledRadioButton _customScaleRadioButton;
        private BBStyledDropdownButtonDefault _dropDownPresetScales;
        private MeasurementInputControl _baseMeasureInput;
        private MeasurementInputControl _targetMeasureInput;

        private NSStackView _mainStackView;
        private NSStackView _topRowStackView;
        private NSView _secondRowView;
        private NSStackView _customStackView;

        private readonly List<Scale> _defaultScales;
        /// <summary>
        /// Title of the single non-preset entry currently appended to the dropdown; null until such
        /// an entry is added.
        /// </summary>
        private string _customScaleString;
        /// <summary>
        /// True only while DropDownItemSelected applies a choice, so the SelectedScale setter
        /// leaves the dropdown's items and selection alone during that time.
        /// </summary>
        private bool _updatingScale;
        /// <summary>
        /// Unit lists supplied by the caller; when null, CreateMeasureInputControls falls back to
        /// the measurement manager's lists.
        /// </summary>
        private IEnumerable<MeasureUnit> _baseUnits;
        private IEnumerable<MeasureUnit> _targetUnits;
        private Scale _selectedScale;

        /// <summary>
        /// Event signaled when the scale is set.
        /// </summary>
        public event EventHandler OnScaleSet;

        public ScalePicker(Scale pInitialScale, IEnumerable<MeasureUnit> pBaseUnits = null, IEnumerable<MeasureUnit> pTargetUnits = null)
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            _updatingScale = false;
            // Assigned before the dropdown exists, so the setter only stores the value and raises
            // OnScaleSet; it skips the dropdown update because _dropDownPresetScales is still
            // null.
            SelectedScale = pInitialScale;
            _defaultScales = new DefaultPresetScales();
            _customScaleString = null;
            _baseUnits = pBaseUnits;
            _targetUnits = pTargetUnits;

            _mainStackView = CreateVerticalStackView();

            _topRowStackView = CreateHorizontalStackView();
            _secondRowView = new NSView
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };

            // The custom row and the dropdown are both added to _secondRowView and both fill it,
            // so they overlap and only one is visible at a time.
            _customStackView = CreateHorizontalStackView();

            // Order matters: the radio buttons go into _topRowStackView, and CreateDropDown needs
            // _defaultScales and SelectedScale, which are set above.
            CreateRadioButtons();
            CreateDropDown();
            CreateMeasureInputControls();

            _mainStackView.AddArrangedSubview(_topRowStackView);
            _mainStackView.AddArrangedSubview(_secondRowView);

            this.AddSubview(_mainStackView);
            AddUIConstraints();

            // The picker always starts in preset mode; a non-preset initial scale still shows
            // there as the appended custom entry.
            _presetsScaleRadioButton.State = NSCellStateValue.On;
            displayPresets();
        }

        public Scale SelectedScale
        {
            get { return _selectedScale; }
            set
            {
                // Reassigning an equal scale does nothing, so no event fires and the dropdown is
                // not touched.
                if (!value.Equals(_selectedScale))
                {
                    _selectedScale = value;

                    OnScaleSet?.Invoke(this, EventArgs.Empty);

                    if (!_updatingScale && _dropDownPresetScales != null)
                    {
                        // A scale not among the presets replaces the previous custom entry, so the
                        // SelectItem call below finds a matching title.
                        if (!_defaultScales.Contains(SelectedScale))
                        {
                            ReplaceCustomScaleStringInDropDown();
                        }

                        // Selection is by title, so it relies on the dropdown item titles being
                        // the scales' ToString values.
                        _dropDownPresetScales.SelectItem(SelectedScale.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Convenience property for getting the base scale value
        /// </summary>
        public float ScaleBaseValue
        {
            // The getters fall back to 0 or the manager's default unit when no scale is set.
            get { return SelectedScale?.BaseValue ?? 0f; }
            set
            {
                // Values within float.Epsilon of the current one count as unchanged, so a round
                // trip through the input control does not create a new Scale or raise OnScaleSet.
                if (Math.Abs(value - SelectedScale.BaseValue) > float.Epsilon)
                {
                    // Scale is replaced rather than mutated, so the change goes through the
                    // SelectedScale setter and its event.
                    SelectedScale = new Scale(value, SelectedScale.BaseUnit, SelectedScale.TargetValue, SelectedScale.TargetUnit);
                }
            }
        }

        /// <summary>
        /// Convenience property for getting the base scale unit
        /// </summary>
        public MeasureUnit ScaleBaseUnit
        {
            get { return SelectedScale?.BaseUnit ?? AApplicationMac.Core.MeasurementManager.MeasureUnitManager.DefaultBase; }
            set
            {
                if (!Equals(value, SelectedScale.BaseUnit))
                {
                    SelectedScale = new Scale(SelectedScale.BaseValue, value, SelectedScale.TargetValue, SelectedScale.TargetUnit);
                }
            }
        }

        /// <summary>
        /// Convenience property for getting the target scale value
        /// </summary>
        public float ScaleTargetValue
        {
            get { return SelectedScale?.TargetValue ?? 0f; }
            set
            {
                if (Math.Abs(value - SelectedScale.TargetValue) > float.Epsilon)
                {
                    SelectedScale = new Scale(SelectedScale.BaseValue, SelectedScale.BaseUnit, value, SelectedScale.TargetUnit);
                }
            }
        }

        /// <summary>
        /// Convenience property for getting the target scale unit
        /// </summary>
        public MeasureUnit ScaleTargetUnit
        {
            get { return SelectedScale?.TargetUnit ?? AApplicationMac.Core.MeasurementManager.MeasureUnitManager.DefaultTarget; }
            set
            {
                if (!Equals(value, SelectedScale.TargetUnit))
                {
                    SelectedScale = new Scale(SelectedScale.BaseValue, SelectedScale.BaseUnit, SelectedScale.TargetValue, value);
                }
            }
        }

        private NSStackView CreateVerticalStackView()
        {
            return new NSStackView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Orientation = NSUserInterfaceLayoutOrientation.Vertical,
                Distribution = NSStackViewDistribution.EqualSpacing,
                Alignment = NSLayoutAttribute.Leading,
                Spacing = 12
            };
        }

        private NSStackView CreateHorizontalStackView()
        {
            return new NSStackView
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Orientation = NSUserInterfaceLayoutOrientation.Horizontal,
                Distribution = NSStackViewDistribution.GravityAreas,
                Alignment = NSLayoutAttribute.CenterY
            };
        }

        private void CreateRadioButtons()
        {
            _presetsScaleRadioButton = SetupRadioButton(CoreLocBind.Strings.StrPresets, TAG_PRESETS);
            _customScaleRadioButton = SetupRadioButton(CoreLocBind.Strings.StrCustom, TAG_CUSTOM);
        }

        private BBStyledRadioButton SetupRadioButton(string pTitle, int pTag)
        {
            var result = new BBStyledRadioButton()
            {
                Title = pTitle,
                Tag = pTag,
                Target = this,
                Action = new ObjCRuntime.Selector("RadioSelected:")
            };
            _topRowStackView.AddArrangedSubview(result);
            return result;
        }

        private void CreateDropDown()
        {
            _dropDownPresetScales = new BBStyledDropdownButtonDefault();
            _dropDownPresetScales.AutoEnablesItems = false;

            foreach (var scale in _defaultScales)
            {
                _dropDownPresetScales.AddItem(scale.ToString());
            }

            // Presets are added first, so a custom entry always sits after them at index
            // _defaultScales.Count.
            if (!_defaultScales.Contains(SelectedScale))
            {
                ReplaceCustomScaleStringInDropDown();
            }

            // The action selector has no colon, matching the parameterless exported
            // DropDownItemSelected method.
            _dropDownPresetScales.Action = new ObjCRuntime.Selector("DropDownItemSelected");
            _dropDownPresetScales.Target = this.Self;
            _dropDownPresetScales.SelectItem(SelectedScale.ToString());

            _secondRowView.AddSubview(_dropDownPresetScales);
        }

        private void CreateMeasureInputControls()
        {
            var muManager = AApplicationMac.Core.MeasurementManager.MeasureUnitManager;

            // Falls back to the manager's base and target unit lists when the constructor received
            // none.
            _baseMeasureInput = new MeasurementInputControl(MeasureInputType.Base, _baseUnits ?? muManager.MeasureUnitsBase.Select(u => (MeasureUnit)u), 4);
            _targetMeasureInput = new MeasurementInputControl(MeasureInputType.Target, _targetUnits ?? muManager.MeasureUnitsTarget.Select(u => (MeasureUnit)u), 4);
            _equalsLabel = new BBStyledTextLabel("=");

            // Each input's value and unit property is paired by name with the matching Scale*
            // property of this picker, so edits in the custom row reach SelectedScale through
            // those setters.
            _baseMeasureInput.SetTwoWayBinding(nameof(_baseMeasureInput.MeasureInputValue), nameof(ScaleBaseValue), this, "OnMeasureInputValueSet");
            _baseMeasureInput.SetTwoWayBinding(nameof(_baseMeasureInput.MeasureInputUnit), nameof(ScaleBaseUnit), this, "OnMeasureInputUnitSet");

            _targetMeasureInput.SetTwoWayBinding(nameof(_targetMeasureInput.MeasureInputValue), nameof(ScaleTargetValue), this, "OnMeasureInputValueSet");
            _targetMeasureInput.SetTwoWayBinding(nameof(_targetMeasureInput.MeasureInputUnit), nameof(ScaleTargetUnit), this, "OnMeasureInputUnitSet");

            _customStackView.AddArrangedSubview(_baseMeasureInput);
            _customStackView.AddArrangedSubview(_equalsLabel);
            _customStackView.AddArrangedSubview(_targetMeasureInput);

            _secondRowView.AddSubview(_customStackView);
        }

        private void ReplaceCustomScaleStringInDropDown()
        {
            // Removes the previous custom entry first, so the dropdown never holds more than one
            // non-preset item.
            if (!string.IsNullOrEmpty(_customScaleString))
            {
                _dropDownPresetScales.RemoveItem(_customScaleString);
            }

            _customScaleString = SelectedScale.ToString();
            _dropDownPresetScales.AddItem(_customScaleString);
        }

        private void AddUIConstraints()
        {
            // Both second-row controls are pinned to fill the same area; Hidden decides which one
            // shows.
            _secondRowView.ApplyFillConstraint(_customStackView, 0, 0);
            _secondRowView.ApplyFillConstraint(_dropDownPresetScales, 0, 0);
            this.ApplyFillConstraint(_mainStackView, 0, 0);
        }

        [Export("RadioSelected:")]
        private void RadioSelected(BBStyledRadioButton pButton)
        {
            // Tag is converted to long before matching the int constants; any other tag is
            // ignored.
            switch ((long)pButton.Tag)
            {
                case TAG_PRESETS:
                    displayPresets();
                    break;
                case TAG_CUSTOM:
                    displayCustom();
                    break;
            }
        }

        private void displayPresets()
        {
            _customStackView.Hidden = true;
            _dropDownPresetScales.Hidden = false;
        }

        private void displayCustom()
        {
            _dropDownPresetScales.Hidden = true;
            _customStackView.Hidden = false;
        }

        [Export("DropDownItemSelected")]
        private void DropDownItemSelected()
        {
            // Set first so that any SelectedScale change made here, including ones coming back
            // from the inputs set below, skips rewriting the dropdown the user just used.
            _updatingScale = true;

            var item = _dropDownPresetScales.IndexOfSelectedItem;
            // Indexes past the presets point at the custom entry; e.g. with 5 presets, choosing
            // index 5 keeps the current SelectedScale unchanged.
            if (item >= 0 && item < _defaultScales.Count)
            {
                SelectedScale = _defaultScales[(int)item];
            }

            // Copies the chosen scale into the custom inputs so switching to the custom row shows
            // the same scale.
            _baseMeasureInput.MeasureInputUnit = ScaleBaseUnit;
            _baseMeasureInput.MeasureInputValue = ScaleBaseValue;
            _targetMeasureInput.MeasureInputUnit = ScaleTargetUnit;
            _targetMeasureInput.MeasureInputValue = ScaleTargetValue;

            _updatingScale = false;
        }
    }
}
