/*
 * Builds a row with a labelled text field on the left and a unit dropdown on the right, positioned
 * by Auto Layout. The constructor creates both controls before LayoutControls runs, because the
 * constraints reference both of them. PreviousValue captures the text each time editing starts, so
 * handlers can compare it with the new value. The dropdown starts disabled, and SetEnabled turns
 * the text field and the dropdown on or off together.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Mirilix.Types.Core.Measurements;
using MacUIControls;

namespace Mac.Common
{
    /// <summary>
    /// Subview that contains a label, textfield, and dropdown
    /// </summary>
    public class MeasurementTextFieldWithDropdown : NSView
    {
		public String PreviousValue { get; private set; }

		public MeasurementTextFieldWithDropdown(IControlFactory pControlFactory, string pLabel, string pInitialValue, List<MeasureUnit> pUnitOptions, MeasureUnit pInitialUnit)
        {
            // Lets the parent's constraints position this view instead of an autoresizing mask.
            TranslatesAutoresizingMaskIntoConstraints = false;

            AddLabelTextField(pLabel, pInitialValue);
            CreateUnitDropdown(pControlFactory, pUnitOptions, pInitialUnit);
            LayoutControls();
        }

        public MacUIControls.BBLabelWithTextField LabelTextField { get; private set; }
        public NSPopUpButton UnitDropDown { get; private set; }

        void AddLabelTextField(string pLabel, string pInitialValue)
        {
			// The label field is built with its own DarkControlFactory, and the passed factory is
			// used only for the dropdown.
			LabelTextField = new MacUIControls.BBLabelWithTextField(pLabel, new DarkControlFactory(), MeasurementsTab.LABEL_WIDTH, false);
            LabelTextField.StringValue = pInitialValue;
            LabelTextField.Label.TextColor = NSColor.White;
			// Records the text as it was before the user changes it.
			LabelTextField.TextField.EditingBegan += (sender, e) =>
			{
				PreviousValue = LabelTextField.StringValue;
			};

            AddSubview(LabelTextField);
        }

		void CreateUnitDropdown(IControlFactory pControlFactory, List<MeasureUnit> pUnits, MeasureUnit pInitial)
        {
            UnitDropDown = pControlFactory.CreateDropdownButton();
            UnitDropDown.TranslatesAutoresizingMaskIntoConstraints = false;
            // Starts disabled no matter what the text field's state is, until SetEnabled(true) is
            // called.
            UnitDropDown.Enabled = false;
            foreach (var unit in pUnits)
            {
                // Items are titled with each unit's ToString text, and the initial selection below
                // matches by that same text.
                UnitDropDown.AddItem(unit.ToString());
            }

            UnitDropDown.SelectItem(pInitial.ToString());
            AddSubview(UnitDropDown);
        }

        void LayoutControls()
        {
            MacUIControls.ConstraintUtilities.ApplyEqualHeightConstraint(this, LabelTextField, this);
            var dictionary = NSMutableDictionary.FromObjectsAndKeys(
                new NSObject[] {LabelTextField, UnitDropDown},
                new NSString[] {new NSString("Label"), new NSString("Dropdown")});

            // Places the label flush with the left edge and the dropdown at a fixed 80 points
            // wide, 4 points from the right edge; the label takes the remaining width.
            var horizontalConstraint = NSLayoutConstraint.FromVisualFormat(
				string.Format("|[Label][Dropdown(=={0})]-4-|", 80),
                0, new NSDictionary(), dictionary);
            AddConstraints(horizontalConstraint);

            // Centres the dropdown vertically in the row, because the horizontal format string
            // does not set its vertical position.
            var centerConstraint =
                NSLayoutConstraint.Create(
                    UnitDropDown, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal,
                    this, NSLayoutAttribute.CenterY, 1, 0);
            AddConstraint(centerConstraint);
        }

        public void SetEnabled(bool pEnabled)
        {
            LabelTextField.Enabled = pEnabled;
            UnitDropDown.Enabled = pEnabled;
        }
    }
}
