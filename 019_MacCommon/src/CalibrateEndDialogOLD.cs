/*
 * Dialog that asks for the real distance between two picked points so that the page scale can be
 * calibrated. The constructor builds a label that shows the measured base length, a dropdown of
 * target units and a text field prefilled from the current target scale, then lays them out on one
 * line. OK parses the typed value, falls back to the dropdown's unit when no unit parses, and
 * passes base and target to the measurement manager before restoring the default interaction.
 * Cancel resets the current interaction and refreshes the canvas.
 */
using System;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using Mirilix.Framework.Views;
using ElriLio.UIControls;
using Mirilix.PDF.Measurement;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using Mac.Common.Application;
using Mac.Common.UI.View;

namespace Mac.Common
{
	public class CalibrateEndDialogOLD : BBStyledPanel
	{
		#region Properties
		public BBStyledTextField InputTextField { get; private set; }
		BBStyledDropdownButtonDefault _dropDown;
		BBStyledTextLabel _trailingLabel;
		/// <summary>
		/// The passed value multiplied by the conversion of the base unit's first measure unit; for
		/// example, 2 with conversion 72 gives 144. The trailing label shows the unconverted value.
		/// </summary>
		public float BaseScale { get; private set; }
		/// <summary>
		/// Tracks the dropdown's choice. OkPressed uses it when the typed text carries no unit that
		/// parses.
		/// </summary>
		MeasureUnit _unit;
		#endregion

		#region CTors
		public CalibrateEndDialogOLD(float pBaseScale) 
			: base(Resources.StrEnterMeasurementBetweenTheTwoPoints)
		{
			BaseScale = pBaseScale;
			BaseScale *= AApplicationMac.Core.MeasurementManager.BaseUnit.FirstMeasureUnit.Conversion;

			//Create Trailing label
			_trailingLabel = new BBStyledTextLabel()
			{
                StringValue = ConvertScaleFromMeasurement(pBaseScale)
			};
			ContentView.AddSubview(_trailingLabel);

            CreateDropDown();
            CreateInputField();

			// The label, dropdown and field must all exist and be added as subviews before these
			// constraints reference them, so this step stays after the Create calls.
			ConstraintUtilities.SetGenericInputLine(ContentView, TitleField, InputTextField, _dropDown, _trailingLabel);
			// Aligns the baselines of the field and the dropdown so their text sits on the same
			// line.
			ContentView.AddConstraint(NSLayoutConstraint.Create(InputTextField, NSLayoutAttribute.Baseline,
			                                                    NSLayoutRelation.Equal, _dropDown, NSLayoutAttribute.Baseline,
			                                                    1, 0));
		}
		#endregion

		#region Methods
		private string ConvertScaleFromMeasurement(float pBaseScale)
		{
			return string.Format(Resources.StrMeasuredTemplate, AApplicationMac.Core.MeasurementManager.FormatBaseLength(pBaseScale));
		}

        void CreateDropDown()
        {
            _dropDown = new BBStyledDropdownButtonDefault();
            // Items are added in MeasureUnitsTarget order, and DropDownItemSelected maps the
            // selected index back into that same list.
            foreach (MeasureUnit unit in AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsTarget)
            {
                _dropDown.AddItem(unit.ToString());
            }
            // The selector string must match the Export name on DropDownItemSelected, or selection
            // changes call nothing.
            _dropDown.Action = new ObjCRuntime.Selector("DropDownItemSelected");
            _dropDown.SelectItem(AApplicationMac.Core.MeasurementManager.CurrentTargetUnit.ToString());
            _unit = AApplicationMac.Core.MeasurementManager.CurrentTargetUnit;
            ContentView.AddSubview(_dropDown);
        }

		void CreateInputField()
		{
			InputTextField = new BBStyledTextField();
			float targetValue;
			// If TargetScale does not parse, the field is left empty.
			if (Mirilix.PDF.Measurement.Measure.TryParseNumber(
			    AApplicationMac.Core.MeasurementManager.TargetScale, out targetValue, true))
			{
				InputTextField.StringValue = AApplicationMac.Core.MeasurementManager.TargetUnit.Format(targetValue,
				                                                                                 AApplicationMac.Core.MeasurementManager.TargetUnit.Precision.Precision, true);
			}
			ContentView.AddSubview(InputTextField);
		}
		#endregion

		#region Overridden methods

		protected override int Width
		{
			get
			{
				return 420;
			}
		}

		protected override int Height
		{
			get
			{
				return 100;
			}
		}

		protected override bool HasCancelButton
		{
			get { return true;  }
		}

		public override void OkPressed()
		{
			float targetValue;
			MeasureUnit measureUnit;

			string text = InputTextField.StringValue;

			if (!AApplicationMac.Core.MeasurementManager.MeasureUnitManager.TryParseMeasureText(true, text, out targetValue, out measureUnit))
            { //Try to parse the number without any unit (happens on the first time the dialog is opened).
                    // When parsing fails but a nonzero number was still read, the text is rebuilt
                    // with the chosen unit and the alternate precision. A zero leaves the text
                    // unchanged, and the parse in SetNewScale then decides.
                    if (targetValue != 0)
                    {                        
                        measureUnit = _unit;
                        int precision = AApplicationMac.Core.MeasurementManager.CurrentTargetUnit.Precision.PrecisionDecimalAlternate;
					text = measureUnit.Format(targetValue, precision, true);
                    }
				}

			//Remove the number separator to prevent double checking by the Revu code
			text = text.Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, "");

			// SetNewScale parses the text again and skips the scale update when parsing fails.
			SetNewScale(BaseScale, text);
			Close();
		}

		public override void CancelPressed()
		{
			// The interaction is reset and the canvas redrawn before the base cancel handling
			// runs.
			AApplicationMac.Core.InputManager.CurrentInteraction.Reset();
			(AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas).Refresh();
			base.CancelPressed();
		}
		#endregion

		void SetNewScale(float pBaseScale, string pTargetScale)
		{
			float targetValue;
			MeasureUnit measureUnit;

			if (AApplicationMac.Core.MeasurementManager.MeasureUnitManager.TryParseMeasureText(
			    true, pTargetScale, out targetValue, out measureUnit))
			{
				// Both values are rounded to 6 decimals and turned into strings with the current
				// culture; for example, 144.1234567 becomes "144.123457".
				var basescale = Math.Round(pBaseScale, 6).ToString();
				var targetscale = Math.Round(targetValue, 6).ToString();

                AApplicationMac.Core.MeasurementManager.UpdateScale(basescale, targetscale, measureUnit, true);
			}

			// Runs whether or not the scale was updated, so OK always leaves calibration mode.
			AApplicationMac.Core.InputManager.SetDefaultInteraction(false);
		}
        #region private DropDownDelegate

		[Export("DropDownItemSelected")]
        void DropDownItemSelected()
        {
            var index = _dropDown.IndexOfSelectedItem;
            // Depends on the dropdown items having been added in MeasureUnitsTarget order.
            var measureUnit = AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsTarget[(int)index];
            if (measureUnit != null && AApplicationMac.Core.MeasurementManager.MeasureUnitManager.TryParseMeasureText(true, InputTextField.StringValue, out var targetValue, out var updateUnit))
            {
				// The value is reformatted in the new unit with precision 1. _unit follows the
				// selection even when the field text does not parse.
				InputTextField.StringValue = measureUnit.Format(targetValue, 1, true);
            }
			_unit = measureUnit;
        }
        #endregion
    }
}
