/*
 * Lays out a count-marker style editor as a stack of two controls: a shape dropdown followed by a
 * color picker. Both are exposed as properties so callers can bind them.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.DataSources;
using Mirilix.Types.Core.Enums;
using Xamarin.Forms;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Count
{
    public class CountStyleView : DynamicStackView
    {
        public CountStyleView (Action pDocRefreshAction) : base()
        {
            // The refresh action is handed to the dropdown, which invokes it whenever the dropdown
            // is activated.
            CountTypeDropdownButton = new CountTypeDropdownButton(pDocRefreshAction);
            AddArrangedSubview(CountTypeDropdownButton);

            // The picker uses the shared toolbar button size so it lines up with the other toolbar
            // buttons.
            CountColorPicker = new BBStyledColorPickerButton() { ItemsSource = new BBStyledColorPickerColors(), ButtonSize = DynamicPropertiesToolbarControlFactory.DPT_BUTTON_SIZE };
            AddArrangedSubview(CountColorPicker);
        }

        public CountTypeDropdownButton CountTypeDropdownButton { get; }

        public BBStyledColorPickerButton CountColorPicker { get; }
    }
}
