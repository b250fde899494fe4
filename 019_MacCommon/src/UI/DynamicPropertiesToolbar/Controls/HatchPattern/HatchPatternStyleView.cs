/*
 * Builds the hatch section of the toolbar: a label, a pattern dropdown and a color picker, each
 * exposed as a get-only property so outside code can bind to them.
 */
using static Mirilix.Core.Localization.CoreLocBind;
using ElriLio.UIControls;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.NumericUpDown;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.HatchPattern {
	public class HatchPatternStyleView : DynamicStackView {

		public HatchPatternStyleView() {

			// Order of AddArrangedSubview calls sets display order: label, dropdown, then picker.
			var hatchStyleLabel = new BBStyledTextLabel();
			hatchStyleLabel.StringValue = Strings.StrHatchColon;
			AddArrangedSubview (hatchStyleLabel);

			HatchPatternStyleDropdown = new HatchPatternDropdownButton ();
			AddArrangedSubview (HatchPatternStyleDropdown);

			// Nothing in this class clears Hidden, so the picker stays hidden until code holding
			// the property shows it.
			HatchPatternColorPicker = new BBStyledColorPickerButton() {
				ItemsSource = new BBStyledColorPickerColors(false),
				Hidden = true,
                ButtonSize = DynamicPropertiesToolbarControlFactory.DPT_BUTTON_SIZE
            };
            
            AddArrangedSubview(HatchPatternColorPicker);
        }
		
		#region Properties
		public HatchPatternDropdownButton HatchPatternStyleDropdown { get; }
		public BBStyledColorPickerButton HatchPatternColorPicker { get; }
		#endregion
	}
}
