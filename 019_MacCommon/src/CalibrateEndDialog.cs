/*
 * Asks the user for the real length of a span measured between two points and turns it into a new
 * measurement scale. The constructor converts the measured length into base units, prefills the
 * input with the current target scale, and shows the raw measured length in the trailing label.
 * The overridden text-box constraint step builds a unit pop-up whose item order matches the target
 * unit list. Picking a unit rewrites the typed value in that unit. OK strips group separators from
 * the text and hands both lengths to the measurement manager before closing.
 */
using System;
using System.Linq;
using System.Text;
using AppKit;
using Foundation;
using ObjCRuntime;
using System.Globalization;

using SelleTro;

using Mac.Common.Application;

using PDFMeasurement = Mirilix.PDF.Measurement;

namespace Mac.Common
{
    public class CalibrateEndDialog : TextInputDialog
    {
        #region Constructor
        public CalibrateEndDialog(float pBaseScale) : base(Mirilix.Apple.Resources.Resources.StrEnterMeasurementTwoPoints)
        {
            BaseScale = pBaseScale;
            // The stored BaseScale is the measured length multiplied by the conversion of the base
            // unit's first measure unit. For example, 2 with a conversion of 72 gives 144, while
            // the label below still shows the unconverted pBaseScale.
            BaseScale *= AApplicationMac.Core.MeasurementManager.BaseUnit.FirstMeasureUnit.Conversion;

            // The current target scale is copied into the field only when it parses as a number;
            // otherwise the field is left unchanged.
            if (PDFMeasurement.Measure.TryParseNumber(AApplicationMac.Core.MeasurementManager.TargetScale, out float tmpValue, true))
            {
                InputTextField.StringValue = AApplicationMac.Core.MeasurementManager.TargetUnit.Format(tmpValue, AApplicationMac.Core.MeasurementManager.TargetUnit.Precision.Precision);
            }

            // Label text is an opening parenthesis, the measured caption, the base length
            // formatted by the measurement manager, and a closing parenthesis.
            StringBuilder baseScaleLabelText = new StringBuilder();
            baseScaleLabelText.Append("(");
            baseScaleLabelText.Append(Mirilix.Apple.Resources.Resources.StrMeasured);
            baseScaleLabelText.AppendFormat(AApplicationMac.Core.MeasurementManager.FormatBaseLength(pBaseScale));
            baseScaleLabelText.Append(")");

            TrailingLabel.StringValue = baseScaleLabelText.ToString();
        }
        #endregion

        #region Properties
        public float BaseScale { get; private set; }
        private NSPopUpButton DropDown { get; set; }
        /// <summary>
        /// Unit tracks the pop-up's current choice; it starts as the current target unit and
        /// OkPressed uses it to reformat the value.
        /// </summary>
        private PDFMeasurement.MeasureUnit Unit { get; set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// Parses the target text into a number and a unit, rounds both lengths to six decimals
        /// (12.3456789 becomes "12.345679") and passes them to UpdateScale as strings formatted
        /// with the current culture. If parsing fails the scale is left untouched, but the default
        /// interaction is restored either way.
        /// </summary>
        private void SetNewScale(float pBaseScale, string pTargetScale)
        {
            if (AApplicationMac.Core.MeasurementManager.MeasureUnitManager.TryParseMeasureText(true, pTargetScale, out var target, out var unit))
            {
                var baseString = Math.Round(pBaseScale, 6).ToString();
                var targetString = Math.Round(target, 6).ToString();

                AApplicationMac.Core.MeasurementManager.UpdateScale(baseString, targetString, unit);
            }

            AApplicationMac.Core.InputManager.SetDefaultInteraction();
        }
        /// <summary>
        /// The pop-up is created first because this constraint pins the input field's right edge 10
        /// points left of it, and the constraint can only be added once the pop-up is in
        /// ContentView.
        /// </summary>
        protected override void SetUpTextBoxRightConstraint()
        {
            CreateDropDown();

            //Setup Right Constraint
            var tmpConstraint2 = NSLayoutConstraint.Create(InputTextField, NSLayoutAttribute.Right, NSLayoutRelation.Equal, DropDown, NSLayoutAttribute.Left, 1, -10);
            ContentView.AddConstraint(tmpConstraint2);

        }

        private void CreateDropDown()
        {
            // The guard stops repeated layout calls from adding a second pop-up and a second set
            // of constraints.
            if (DropDown == null)
            {
                DropDown = new NSPopUpButton();


                DropDown.TranslatesAutoresizingMaskIntoConstraints = false;

                // Items are added in MeasureUnitsTarget order, so an item's index also works as an
                // index into that list in DropDownItemSelected.
                foreach (var unit in AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsTarget)
                {
                    DropDown.AddItem(unit.ToString());
                }

                // The selector name must match the Export name on DropDownItemSelected for the
                // pop-up action to reach it.
                DropDown.Action = new Selector(nameof(DropDownItemSelected));
                DropDown.SelectItem(AApplicationMac.Core.MeasurementManager.CurrentTargetUnit.ToString());
                Unit = AApplicationMac.Core.MeasurementManager.CurrentTargetUnit;

                ContentView.AddSubview(DropDown);

                // The pop-up sits 10 points below the title and 10 points left of the trailing
                // label.
                var tmpConstraint0 = NSLayoutConstraint.Create(DropDown, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TitleField, NSLayoutAttribute.Bottom, 1, 10);
                var tmpConstraint1 = NSLayoutConstraint.Create(DropDown, NSLayoutAttribute.Right, NSLayoutRelation.Equal, TrailingLabel, NSLayoutAttribute.Left, 1, -10);
                // Width and height use a multiplier of 0 against ContentView, which fixes them at
                // 100 and 20 points.
                var tmpConstraint2 = NSLayoutConstraint.Create(DropDown, NSLayoutAttribute.Width, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Width, 0, 100);
                var tmpConstraint3 = NSLayoutConstraint.Create(DropDown, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, 20);

                ContentView.AddConstraints(new NSLayoutConstraint[] { tmpConstraint0, tmpConstraint1, tmpConstraint2, tmpConstraint3 });
            }
        }
        #endregion

        #region Overrides
        protected override int Width => 500;
        protected override bool HasCancelButton => true;
        protected override int TrailingLabelWidth => 150;

        public override void OkPressed()
        {
            string targetScale = InputTextField.StringValue;

            //This is a workaround as double clicking on the window will call ok pressed then close. 
            //Typically I would call base.OkPressed first but the base will reset the Label text
            //before we can parse it.
            if (!AApplicationMac.Core.MeasurementManager.MeasureUnitManager.TryParseMeasureText(true, targetScale, out var tmpValue, out var _) && tmpValue != 0)
            {
                targetScale = Unit.Format(tmpValue, AApplicationMac.Core.MeasurementManager.CurrentTargetUnit.Precision.PrecisionDecimalAlternate);
            }

            // Group separators are removed, so with comma grouping "1,234.5" reaches the parser as
            // "1234.5".
            targetScale = targetScale.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, string.Empty);

            // ensure that both base and targets are set to prevent erroneous .000000s
            SetNewScale(BaseScale, targetScale);

            base.Close();
        }

        /// <summary>
        /// Cancelling resets the in-progress interaction and redraws the document canvas before the
        /// base dialog handles the cancel.
        /// </summary>
        public override void CancelPressed()
        {
            AApplicationMac.Core.InputManager.CurrentInteraction.Reset();
            (AApplicationMac.Core.ActiveDocumentContext.DocumentCanvas as Mirilix.Framework.Views.IDocumentCanvas).Refresh();

            base.CancelPressed();
        }
        #endregion

        #region Action

        /// <summary>
        /// Reads the chosen index and looks up the matching target unit. If the field parses, its
        /// value is rewritten in that unit with a precision argument of 1. Unit is updated whether
        /// or not the text parsed.
        /// </summary>
        [Export("DropDownItemSelected")]
        void DropDownItemSelected()
        {
            nint tmpItem = DropDown.IndexOfSelectedItem;
            var tmpUnit = AApplicationMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsTarget[(int)tmpItem];

            if (tmpUnit != null)
            {
                if (AApplicationMac.Core.MeasurementManager.MeasureUnitManager.TryParseMeasureText(true, InputTextField.StringValue, out var tmpValue, out var _))
                {
                    InputTextField.StringValue = tmpUnit.Format(tmpValue, 1);
                }
            }

            Unit = tmpUnit;
        }
        #endregion
    }
}
