/*
 * A properties-panel row that edits a numeric property through a text field paired with a stepper.
 * The stepper's range, increment, start value and wrapping come from the property's
 * IncrementAttribute when one is present. Edits from either control go through UpdateValue, which
 * clamps the value to that range and writes it as an int or a float to match the property's
 * current type. It then reads the stored value back to sync both controls and update the view
 * model. Load refreshes both controls from the model.
 */
using System;
using System.Reflection;
using AppKit;
using SelleTro.Attributes;
using ValviDor.ViewModel;
using Mirilix.Tabs.Properties;
using Foundation;
using ObjCRuntime;
using SelleTro;
using CoreGraphics;

namespace Mac.Common.Dock.Properties
{
    public class PanelNumericUpDownControl : PanelControl
    {
        private NSTextField m_oLabel;
        private NSTextField m_oInput;
        private NSStepper m_oStepper;

        public PanelNumericUpDownControl(PanelControl.IPanelControlSettings pSettings)
            : base(pSettings)
        {
            this.AddLabel();
            this.AddTextField();
            this.AddStepper();
        }

        public override void Load()
        {
            if (m_oInput != null)
            {
                m_oInput.StringValue = this.GetValue();
            }
            if (m_oStepper != null)
            {
                m_oStepper.StringValue = this.GetValue();
            }
        }

        private void AddLabel()
        {
            m_oLabel = this.GetLabel(PropertyInfo.Name, true);
            this.LabelView.AddSubview(m_oLabel);
        }

        private void AddTextField()
        {
            m_oInput = ControlFactory.CreateTextField();
            m_oInput.TranslatesAutoresizingMaskIntoConstraints = false;
            // Finished edits are written back only while a model is attached.
            m_oInput.EditingEnded += (sender, e) => { if (Model != null) this.UpdateValue(); };
            m_oInput.StringValue = this.GetValue();
            this.ControlView.AddSubview(m_oInput);
        }

        private void UpdateValue()
        {
            var lNewValue = m_oInput.FloatValue;

            IncrementAttribute lAttribute = PropertyInfo.GetCustomAttribute<IncrementAttribute>();
            if (lAttribute != null)
            {
                // Clamping example: with a minimum of 1 and a maximum of 72, typing 100 stores 72
                // and typing 0 stores 1. Without the attribute, no clamping happens.
                if (lNewValue < lAttribute.MinValue)
                {
                    lNewValue = lAttribute.MinValue;
                }

                if (lNewValue > lAttribute.MaxValue)
                {
                    lNewValue = lAttribute.MaxValue;
                }
            }

            this.FocusControl();

            // The type is chosen from the runtime type of the current value. An int property
            // receives a truncated cast, so 12.7 becomes 12; any other property receives the float
            // as it is.
            if (PropertyInfo.GetValue(Model).GetType() == typeof(int))
            {
                PropertyInfo.SetValue(Model, (int)lNewValue);
            }
            else
            {
                PropertyInfo.SetValue(Model, lNewValue);
            }

            // The value is read back after setting, so both controls show what the model actually
            // holds. The controls and view model are updated only if that text parses as a number
            // in the current culture.
            string lStr = PropertyInfo.GetValue(Model).ToString();
            double d;
            if (double.TryParse(lStr, System.Globalization.NumberStyles.Number,
                System.Globalization.CultureInfo.CurrentCulture, out d))
            {
                m_oStepper.DoubleValue = d;
                m_oInput.StringValue = lStr;
                this.ViewModel.Update();
            }
        }

        /// <summary>
        /// Any exception while reading the property, such as a null value, is reported and gives an
        /// empty string.
        /// </summary>
        public string GetValue()
        {
            try
            {
                return PropertyInfo.GetValue(Model).ToString();
            }
            catch (Exception pEx)
            {
                Mirilix.PDF.Util.PDFUtil.Report.Err(pEx);
            }
            return string.Empty;
        }

        private void AddStepper()
        {
            var lAttr = PropertyInfo.GetCustomAttribute<IncrementAttribute>();

            m_oStepper = new BBStepper();
            m_oStepper.TranslatesAutoresizingMaskIntoConstraints = false;

            if (lAttr != null)
            {
                m_oStepper.MaxValue = lAttr.MaxValue;
                m_oStepper.MinValue = lAttr.MinValue;
                m_oStepper.Increment = lAttr.Increment;
                // This starting value is replaced further down by the model's current value.
                m_oStepper.FloatValue = lAttr.InitialValue;
                m_oStepper.ValueWraps = lAttr.Wraps;
            }
            m_oStepper.Enabled = true;
            // The stepper's value is copied into the text field first because UpdateValue reads
            // the text field, not the stepper.
            m_oStepper.Activated += (sender, e) =>
            {
                m_oInput.StringValue = m_oStepper.StringValue;
                if (Model != null)
                {
                    this.UpdateValue();
                }
            };
            m_oStepper.StringValue = this.GetValue();

            this.ControlView.AddSubview(m_oStepper);

            // Lays the input and stepper side by side, spanning the control view edge to edge.
            this.AddControlsToControlView(
                new NSString[] { new NSString("Input"), new NSString("Stepper") }, 
                new NSView[] { m_oInput, m_oStepper }, 
                "|[Input][Stepper]|", null);
        }

        /// <summary>
        /// The text field becomes read-only rather than disabled, while the stepper is disabled
        /// outright.
        /// </summary>
        public override void RefreshEnabled()
        {
            m_oInput.Editable = Enabled;
            m_oStepper.Enabled = Enabled;
        }
    }
}
