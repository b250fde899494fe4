/*
 * Builds the attachment-icon section of the dynamic properties toolbar as a stack of three
 * controls, added in this order: the style dropdown, a color picker that starts out clear, and an
 * opacity up-down. The controls are exposed through get-only properties, and the view attaches no
 * handlers to them itself.
 */
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using Mac.Common.UI.DynamicPropertiesToolbar.Controls.NumericUpDown;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.AttachmentIcon
{
    public class AttachmentIconView : DynamicStackView
    {
        public AttachmentIconView()
        {
            IconStyleDropdown = new AttachmentIconStyleDropdownButton();
            IconStyleDropdown.ToolTip = CoreLocBind.Strings.StrImage;
            AddArrangedSubview(IconStyleDropdown);

            /// Icon Color
            IconColorPickerButton = new BBStyledColorPickerButton();
            IconColorPickerButton.SelectedColor = DefaultColors.Singleton.Clear;
            IconColorPickerButton.ToolTip = CoreLocBind.Strings.StrIconColor;
            IconColorPickerButton.ButtonSize = DynamicPropertiesToolbarControlFactory.DPT_BUTTON_SIZE;
            AddArrangedSubview(IconColorPickerButton);

            /// Icon Opacity
            IconOpacityUpDown = new NumericUpDownView();

            // Opacity is held as a value from 0 to 1 and shown as a percent; with the multiplier
            // of 100, 0.25 displays as 25%.
            IconOpacityUpDown.Formatter.NumberStyle = Foundation.NSNumberFormatterStyle.Percent;
            IconOpacityUpDown.Formatter.Multiplier = 100;
            IconOpacityUpDown.Formatter.Maximum = 1;
            IconOpacityUpDown.Formatter.Minimum = 0;

            IconOpacityUpDown.Stepper.MaxValue = 1;
            IconOpacityUpDown.Stepper.MinValue = 0;
            // Each step changes opacity by one percentage point. With wrapping off, the value
            // stops at 0 and 1 instead of jumping to the other end.
            IconOpacityUpDown.Stepper.Increment = 0.01;
            IconOpacityUpDown.Stepper.ValueWraps = false;
            IconOpacityUpDown.ToolTip = CoreLocBind.Strings.StrOpacity;
            AddArrangedSubview(IconOpacityUpDown);
        }


        public AttachmentIconStyleDropdownButton IconStyleDropdown { get; }

        public BBStyledColorPickerButton IconColorPickerButton { get; }

        public NumericUpDownView IconOpacityUpDown { get; }
    }
}
