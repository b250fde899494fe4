using System;
using ElriLio.UIControls;
using AppKit;
using Foundation;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.NumericUpDown {
    [Register("NumericUpDownView")]
    public class NumericUpDownView : NSStackView {
        #region Constructors

        public NumericUpDownView() {
            Initialize();
        }

        public NumericUpDownView(IntPtr pIntPtr) : base(pIntPtr) {
            Initialize();
        }
		
		[Export ("initWithCoder:")]
        public NumericUpDownView(NSCoder pCoder) : base(pCoder) {
            Initialize();
		}

        #endregion
		
        #region Initializers

        /// <summary>
        /// All the innerworkings of the NumericUpDownView are initialized here
        /// </summary>
        private void Initialize() {
            //set the view to not being autoresized with strict AutoLayout Constraints
            TranslatesAutoresizingMaskIntoConstraints = false;
            
            //Create the left part of the NumericUpDownView which is a text field with a custom formatter
            TextField = new BBStyledTextField();
            // Full compression resistance keeps the text field from being squeezed by the stack
            // view when the toolbar runs short of room.
            TextField.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Horizontal);
            TextField.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Vertical);
            AddFormatter();
            AddErrorFormattingDelegate();
            
            AddArrangedSubview(TextField);
            
            //Create the right part of the NumericUpDownView which is the stepper that allows easy changes to values
            Stepper = new BBStyledStepper();
            // The stepper keeps its full size too, so it never shrinks out of view beside the text
            // field.
            Stepper.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Horizontal);
            Stepper.SetContentCompressionResistancePriority(1000, NSLayoutConstraintOrientation.Vertical);
            AddArrangedSubview(Stepper);
            
            //give just a little space between the textbox and the stepper button
            SetCustomSpacing(4f, TextField);
        }
        #endregion
        
        #region Helpers
        /// <summary>
        /// Helper method to set the value of the NumericUpDownView which sets the values on both the
        /// TextField and the Stepper to the same value.
        /// </summary>
        /// <param name="pValue">The value to be set</param>
        public void SetValue(double pValue) {
            // Both controls are written together so the text field and the stepper never show
            // different values.
            TextField.DoubleValue = pValue;
            Stepper.DoubleValue = pValue;
        }

        /// <summary>
        /// Adds the ability to use the keyboard to increment/decrement the value and have it update
        /// Up Arrow: Increase value by stepper Increment
        /// Down Arrow: Decrease value by stepper Increment
        /// Page Up: Increase value by 5 x stepper Increment
        /// Page Down: Decrease value by 5 x stepper Increment
        /// </summary>
        /// <param name="eventArg"></param>
        public override void KeyUp(NSEvent eventArg) {
            //Increase value (Up Arrow)
            if (eventArg.KeyCode == 126) {
                // Clamped to the stepper's MaxValue, so holding the key at the top leaves the
                // value there instead of passing the limit.
                var newValue = Math.Min(Stepper.DoubleValue + Stepper.Increment, Stepper.MaxValue);
                SetValue(newValue);
            }
            //Decrease value (Down Arrow)
            else if (eventArg.KeyCode == 125) {
                // Clamped to the stepper's MinValue; the stepper's own value is the source, so the
                // text field follows it through SetValue.
                var newValue = Math.Max(Stepper.DoubleValue - Stepper.Increment, Stepper.MinValue);
                SetValue(newValue);
            }
            //Increase value more (Page Up)
            else if (eventArg.KeyCode == 116) {
                // Page Up moves five increments at once, still capped at MaxValue; with Increment
                // 0.5 and MaxValue 10, 8 becomes 10 rather than 10.5.
                var newValue = Math.Min(Stepper.DoubleValue + (5 * Stepper.Increment), Stepper.MaxValue);
                SetValue(newValue);
            }
            //Decrease value more (Page Down)
            else if (eventArg.KeyCode == 121) {
                // Page Down moves five increments at once, floored at MinValue; with Increment 1
                // and MinValue 0, 3 becomes 0.
                var newValue = Math.Max(Stepper.DoubleValue - (5 * Stepper.Increment), Stepper.MinValue);
                SetValue(newValue);
            }
        }
        #endregion
        
        #region public properties
        /// <summary>
        /// The BBStyledTextField for the NumericUpDownView
        /// </summary>
        /// <value>The TextField.</value>
        public BBStyledTextField TextField { get; private set; }
        
        /// <summary>
        /// The BBStyledStepper for the NumericUpDownView
        /// </summary>
        /// <value>The Stepper.</value>
        public BBStyledStepper Stepper { get; private set; }
        
        /// <summary>
        /// The NSNumberFormatter for the NumberFormatter
        /// This is set in the AddFormatter() method so that we can have a certain displayed format
        /// For example: I want 1 decimal point of precision so my number is displayed like: 6.8
        /// instead of 6.8325 or 6.2
        /// </summary>
        public NSNumberFormatter Formatter {
            get { return TextField.Formatter as NSNumberFormatter; }
            set {
                // The stepper gets the same formatter so its value and the text field's display
                // stay in step.
                TextField.Formatter = value;
                Stepper.Formatter = value;
            }
        }
        #endregion

        #region TextField Designer

        /// <summary>
        /// Add a formatter to the TextField so that the NumericUpDownView has a simple way
        /// to format the number into a certain string format
        /// i.e. It might be nice to have the number before 12.xx have a "inch" afterwards
        /// which can be set by adding a suffix to the formatter. If that is needed, the
        /// suffix is localized and we can add this feature easily by modifying the formatter.
        ///
        /// In order to change the number precision, the formatter has a MaximumFractionDigits
        /// which is code that allows the programmer to set how the NumberFormatter would
        /// format any number given to it. If the MaximumFractionDigits is set to 0 then numbers
        /// will appear in the format of 10, or 5, or 22. If they are set to 2
        /// then the numbers could appear as 10.55 or 5.66 or 22.22
        /// </summary>
        private void AddFormatter() {
			var formatter = new NSNumberFormatter();
			formatter.NumberStyle = NSNumberFormatterStyle.Decimal;
            formatter.PaddingPosition = NSNumberFormatterPadPosition.BeforeSuffix;
            // Partial validation is off, so typing is not checked per keystroke; bad input only
            // reaches DidFailToFormatString when the field commits.
            formatter.PartialStringValidationEnabled = false;
            // A multiplier of 1 keeps the shown value equal to the stored value; the failure
            // handler below divides by it.
            formatter.Multiplier = 1;
			TextField.Formatter = formatter;
        }

        /// <summary>
        /// Adds a simple Rejection delegate that check the value of any string entered by the user
        /// and if the value is over our maximum value then the value will be set to the maximum,
        /// and if it is under our minimum value then the value will be set to the minimum.
        ///
        /// Works for only having to update the underlying NumberFormatter in order to set
        /// a custom maximum.
        /// </summary>
        private void AddErrorFormattingDelegate() {
            TextField.DidFailToFormatString = (control, str, error) => {
                // Without a number formatter there are no limits to clamp to, so the string is
                // rejected as is.
                if (Formatter == null) {
                    return false;
                }

                float value = 0;
                // Text that does not parse as a float resets the field to 0 and is reported as not
                // handled.
                bool success = float.TryParse(str, out value);
				if (!success) {
                    //we default to 0
                    TextField.FloatValue = 0;
					return false;
				}

                // Limits are scaled by the multiplier to compare in displayed units; with Maximum
                // 10 and Multiplier 100, anything above 1000 is capped.
                var maximum = (Formatter.Maximum?.FloatValue ?? float.PositiveInfinity) * Formatter.Multiplier.FloatValue;
                var minimum = (Formatter.Minimum?.FloatValue ?? float.NegativeInfinity) * Formatter.Multiplier.FloatValue;
                if (value > maximum) {
                    // The capped value is the unscaled Maximum, matching the model units the field
                    // stores.
                    TextField.FloatValue = Formatter.Maximum.FloatValue;
                }
                else if (value < minimum) {
                    TextField.FloatValue = Formatter.Minimum.FloatValue;
                    return true;
                }
				else {
					// In-range text is turned back into model units; with Multiplier 100, typing
					// 250 stores 2.5.
					TextField.FloatValue = value / Formatter.Multiplier.FloatValue;
				}					
				return true;
            };
        }

        #endregion
    }
}
