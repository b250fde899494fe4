/*
 * Builds a horizontal row with an editable depth field and its label, plus a dropdown of depth
 * units, and forwards user changes to the measurements presenter. The constructor creates the
 * label first, then the dropdown, and only then lays them out, because the constraints refer to
 * both subviews. When editing begins, the field's text is saved; when editing ends, the presenter
 * gets both the new text and the saved text. Picking a unit turns the selected index back into an
 * entry of the manager's depth unit list. Both controls start from the measurement manager's
 * current depth and its default depth unit.
 */
using AppKit;
using Foundation;
using MacMirilixPDF;
using MacUIControls;
using PlatformCommon;
using System;
using A = Mirilix.Apple.Resources.Resources;
using APDFMeasurement = Mirilix.PDF.Measurement;
using ConstraintUtilities = MacUIControls.ConstraintUtilities;
using PlatAppMac = Mac.Common.Application.AApplicationMac;

namespace Mac.Common
{
    public class DepthControl : NSView
    {
        private APDFMeasurement.MeasureUnit m_oPreviousDepthUnit;
        private string m_sOldDepth;

        public DepthControl(MeasurementsPanelPresenter pPresenter, IControlFactory pControlFactory)
        {
            Presenter = pPresenter;
            TranslatesAutoresizingMaskIntoConstraints = false;
            AddDepthLabel();
            CreateUnitDropdown(pControlFactory);
            LayoutControls();

            m_oPreviousDepthUnit = PlatAppMac.Core.MeasurementManager.MeasureUnitManager.DefaultDepthUnit;
        }

        public MeasurementsPanelPresenter Presenter { get; private set; }

        public BBLabelWithTextField DepthLabel { get; private set; }

        public NSPopUpButton UnitDropDown { get; private set; }

        #region Private Methods

        private void AddDepthLabel()
        {
            // Append -8 to width due to inaccurate spacing calculations, see VerticalScaleControl layout
            DepthLabel = new BBLabelWithTextField(A.StrDepthColon, new DarkControlFactory(), MeasurementsTab.LABEL_WIDTH - 8, false, 8, false);
            DepthLabel.StringValue = PlatAppMac.Core.MeasurementManager.Depth.ToString();
            DepthLabel.Label.TextColor = NSColor.White;
            // Both handlers are needed: EditingBegan saves the text so that EditingEnded can give
            // the presenter the value from before the edit.
            DepthLabel.TextField.EditingEnded += HandleEditingEnded;
            DepthLabel.TextField.EditingBegan += HandleEditingBegan;

            AddSubview(DepthLabel);
        }

        void HandleEditingBegan(object sender, EventArgs e)
        {
            m_sOldDepth = DepthLabel.StringValue;
        }

        void HandleEditingEnded(object sender, EventArgs e)
        {
            // m_sOldDepth holds whatever was last saved, so if no begin event came first it is the
            // older value or null.
            Presenter.DepthEdited(DepthLabel.StringValue, m_sOldDepth);
        }

        private void CreateUnitDropdown(IControlFactory pControlFactory)
        {
            UnitDropDown = pControlFactory.CreateDropdownButton();
            UnitDropDown.TranslatesAutoresizingMaskIntoConstraints = false;
            // The selector string must match the Export name on DepthUnitsChanged, because the
            // Objective-C runtime dispatches by name; renaming only one of them stops unit changes
            // from arriving.
            UnitDropDown.Action = new ObjCRuntime.Selector("DepthUnitChanged");
            UnitDropDown.Target = this;
            // The dropdown starts disabled, and SetEnabled is what turns it on together with the
            // field.
            UnitDropDown.Enabled = false;

            // Items are added in the manager's list order, and DepthUnitsChanged relies on that
            // order to map the selected index back to a unit.
            foreach (APDFMeasurement.MeasureUnit unit in PlatAppMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsDepth)
            {
                UnitDropDown.AddItem(unit.ToString());
            }

            // The item is selected by its title, so it matches only when the default unit's
            // ToString equals one of the titles added above.
            UnitDropDown.SelectItem(PlatAppMac.Core.MeasurementManager.MeasureUnitManager.DefaultDepthUnit.ToString());

            AddSubview(UnitDropDown);
        }

        private void LayoutControls()
        {
            ConstraintUtilities.ApplyEqualHeightConstraint(this, DepthLabel, this);

            NSMutableDictionary viewNames = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] { DepthLabel, UnitDropDown }, new NSString[] { new NSString("Label"), new NSString("Dropdown") });
            // The label is pinned to the leading edge and the dropdown, fixed at 80 points wide,
            // follows it with 4 points to the trailing edge, so the label gets the remaining
            // width.
            NSLayoutConstraint[] visConstraints = NSLayoutConstraint.FromVisualFormat(string.Format("|[Label][Dropdown(=={0})]-4-|", 80), 0, new NSDictionary(), viewNames);
            this.AddConstraints(visConstraints);

            // The horizontal format sets no vertical position for the dropdown, so this constraint
            // centres it vertically in the row.
            NSLayoutConstraint dropdownConstraint = NSLayoutConstraint.Create(UnitDropDown, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0);
            AddConstraint(dropdownConstraint);
        }

        public void SetEnabled(bool pEnabled)
        {
            DepthLabel.Enabled = pEnabled;
            UnitDropDown.Enabled = pEnabled;
        }

        [Export("DepthUnitChanged")]
        private void DepthUnitsChanged()
        {
            // Indexes the same list that filled the dropdown, so index 0 is the first unit added.
            APDFMeasurement.MeasureUnit unit = PlatAppMac.Core.MeasurementManager.MeasureUnitManager.MeasureUnitsDepth[(int)UnitDropDown.IndexOfSelectedItem];
            Presenter.DepthUnitItemSelected(unit);
        }

        #endregion
    }
}
