/*
 * Pairs a numeric text field with a unit dropdown and keeps two public properties,
 * MeasureInputValue and MeasureInputUnit, in step with them. Typing parses the field text through
 * the measurement manager, stores the number and outlines the field in the error color when
 * parsing fails or the number is not above float.Epsilon. Picking a unit re-reads the text, sets
 * the new unit and rewrites the text in that unit. The _updatingText and _updatingUnit flags stop
 * a setter from writing back into the control whose change triggered it. Each setter raises its
 * event only when the stored value actually changes.
 */
using System;
using System.Collections.Generic;
using AppKit;
using ElriLio.UIControls;
using Mirilix.Types.Core.Measurements;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace Mac.Common.UI.DockTabs.Measurements
{
	public class MeasurementInputControl : NSView
	{
		private BBStyledTextField _inputTextFieldMeasureDistance;
		private BBStyledDropdownButtonDefault _dropDownMeasureUnits;


        private float _measureInputValue;
		public event EventHandler OnMeasureInputValueSet;
		public float MeasureInputValue
		{
			get => _measureInputValue;
			set
			{
				// The comparison uses float.Epsilon rather than ==, so in practice any nonzero
				// difference counts as a change; repeating the stored value raises no event and
				// rewrites nothing.
				if (Math.Abs(value - _measureInputValue) > float.Epsilon)
				{
					_measureInputValue = value;
					OnMeasureInputValueSet?.Invoke(this, EventArgs.Empty);
					// While HandleUpdateMeasurementInput is applying typed text, the field is left
					// as the user typed it. The null check covers the constructor, which sets the
					// value before the field exists.
					if (_updatingText == false && _inputTextFieldMeasureDistance != null)
					{
						_inputTextFieldMeasureDistance.StringValue = MeasureInputUnit.Format(value, _precision, true);
					}
				}
			}
		}

		private MeasureUnit _measureInputUnit;
		public event EventHandler OnMeasureInputUnitSet;
		public MeasureUnit MeasureInputUnit
		{
			get => _measureInputUnit;
			set
			{
				if (value != _measureInputUnit)
				{
					_measureInputUnit = value;
					OnMeasureInputUnitSet?.Invoke(this, EventArgs.Empty);
					// Skipped during DropDownItemSelected, where the dropdown already shows the
					// chosen item, and in the constructor, before the dropdown exists.
					if (_updatingUnit == false && _dropDownMeasureUnits != null)
					{
						_dropDownMeasureUnits.SelectItem(MeasureInputUnit.ToString());
					}
				}
			}
		}

		private readonly MeasureInputType _measureInputType;
		/// <summary>
		/// Dropdown items are added in this list's order, so a selected item index is also an index
		/// into this list.
		/// </summary>
		private readonly List<MeasureUnit> _unitOptions;
		private readonly int _precision;

		private bool _updatingText;
		private bool _updatingUnit;

		/// <summary>
		/// Border color of the field's layer as first created; the valid state restores it after an
		/// error outline.
		/// </summary>
		private CGColor _cachedThemeBorderColor;

		public MeasurementInputControl(MeasureInputType pMeasureInputType, IEnumerable<MeasureUnit> pMeasureUnits, int pPrecision)
		{
			_measureInputType = pMeasureInputType;
			_unitOptions = new List<MeasureUnit>(pMeasureUnits);
			_precision = pPrecision;
			_updatingText = false;
			_updatingUnit = false;

			// Both properties are set before any control exists, so the setters raise their events
			// but skip the UI updates.
			MeasureInputValue = 0;
			MeasureInputUnit = pMeasureInputType == MeasureInputType.Target ?
				Application.AApplicationMac.Core.MeasurementManager.CurrentTargetUnit :
				Application.AApplicationMac.Core.MeasurementManager.CurrentBaseUnit;

            // The dropdown is built after the unit is set because it selects that unit's item.
            // Both controls must exist before SetUIConstraints refers to them.
            CreateDropDown();
            CreateInputField();
			SetUIConstraints();
            TranslatesAutoresizingMaskIntoConstraints = false;
		}

		private void SetUIConstraints()
		{
			AddConstraint(NSLayoutConstraint.Create(_inputTextFieldMeasureDistance, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this, NSLayoutAttribute.Top, 1, 0));
            AddConstraint(NSLayoutConstraint.Create(_inputTextFieldMeasureDistance, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(_dropDownMeasureUnits, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, _inputTextFieldMeasureDistance, NSLayoutAttribute.CenterY, 1, 0));
            AddConstraint(NSLayoutConstraint.Create(_inputTextFieldMeasureDistance, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _dropDownMeasureUnits, NSLayoutAttribute.Left, 1, -8));
			// The field is 1.5 times the dropdown's width and sits 8 points to its left. For
			// example, a 60-point dropdown gives a 90-point field, 158 points in all.
			AddConstraint(NSLayoutConstraint.Create(_inputTextFieldMeasureDistance, NSLayoutAttribute.Width, NSLayoutRelation.Equal, _dropDownMeasureUnits, NSLayoutAttribute.Width, 1.5f, 0));
            AddConstraint(NSLayoutConstraint.Create(_dropDownMeasureUnits, NSLayoutAttribute.Right, NSLayoutRelation.LessThanOrEqual, this, NSLayoutAttribute.Right, 1, 0));
			AddConstraint(NSLayoutConstraint.Create(_dropDownMeasureUnits, NSLayoutAttribute.Height, NSLayoutRelation.Equal, this, NSLayoutAttribute.Height, 1, 0));
		}

		private void CreateDropDown()
		{
			_dropDownMeasureUnits = new BBStyledDropdownButtonDefault();
			_dropDownMeasureUnits.AutoEnablesItems = false;

			foreach (var unit in _unitOptions)
			{
				_dropDownMeasureUnits.AddItem(unit.ToString());
			}
			// The selector name matches the Export attribute on DropDownItemSelected, which is how
			// the dropdown reaches that method.
			_dropDownMeasureUnits.Action = new Selector("DropDownItemSelected");
			_dropDownMeasureUnits.Target = Self;
			_dropDownMeasureUnits.SelectItem(MeasureInputUnit.ToString());
			AddSubview(_dropDownMeasureUnits);
		}

		private void CreateInputField()
		{
			_inputTextFieldMeasureDistance = new BBStyledTextField();
			_inputTextFieldMeasureDistance.Changed += (s, e) => HandleUpdateMeasurementInput();
			_inputTextFieldMeasureDistance.WantsLayer = true;
			// Read after WantsLayer is set so that the layer exists.
			_cachedThemeBorderColor = _inputTextFieldMeasureDistance.View.Layer.BorderColor;
			AddSubview(_inputTextFieldMeasureDistance);
        }

        [Export("DropDownItemSelected")]
        private void DropDownItemSelected()
        {
            nint selectedIndex = _dropDownMeasureUnits.IndexOfSelectedItem;
            // Relies on the dropdown items and _unitOptions sharing one order.
            var newUnit = _unitOptions[(int)selectedIndex];
            if (newUnit != null)
            {
				// The text is re-read so the stored number matches what is shown. The dropdown
				// choice, not any unit written in the text, becomes the new unit.
				Application.AApplicationMac.Core.MeasurementManager.MeasureUnitManager.TryParseMeasureText(_measureInputType == MeasureInputType.Target, _inputTextFieldMeasureDistance.StringValue, out float value, out var newUnitFromStr);
				MeasureInputValue = value;

                _updatingUnit = true;
				MeasureInputUnit = newUnit;
                _updatingUnit = false;

				// The setter call above either wrote the text in the old unit or skipped the write
				// because the number was unchanged. This line writes it again, formatted in the
				// new unit.
				_inputTextFieldMeasureDistance.StringValue = newUnit.Format(value, _precision, true);
            }
        }

		private void HandleUpdateMeasurementInput()
		{
			if (Application.AApplicationMac.Core.MeasurementManager.MeasureUnitManager.TryParseMeasureText(_measureInputType == MeasureInputType.Target, _inputTextFieldMeasureDistance.StringValue, out float measureValue, out var enteredUnit))
			{
				_updatingText = true;
				MeasureInputValue = measureValue;
				// A parsed value of zero or less is still stored, but the field is outlined as
				// invalid. For example, typing 0 sets MeasureInputValue to 0 and shows the error
				// border.
				UpdateValidationIndicator(measureValue < float.Epsilon);
				_updatingText = false;
			}
			else
			{
				// A failed parse leaves MeasureInputValue at its last good value.
				UpdateValidationIndicator(true);
			}
        }

		private void UpdateValidationIndicator(bool pIsInvalid)
		{
			if (pIsInvalid)
			{
				_inputTextFieldMeasureDistance.View.Layer.BorderColor = DefaultColors.Singleton.DefaultErrorOutline.CGColor;
			}
			else
			{
				_inputTextFieldMeasureDistance.View.Layer.BorderColor = _cachedThemeBorderColor;
			}
		}
	}
}
