/*
 * Edits a string property of the model with either a single-line text field or a scrolling
 * multi-line text view. The TextBoxAttribute in the settings' TextFieldDescriptor chooses which,
 * and the default is single-line with a label. The constructor picks the descriptor and calls
 * Setup, which builds the editor and the optional label. Each editor reads the property through
 * reflection when it is created. When editing ends with text that differs from the model, it
 * focuses this control, writes the property and calls ViewModel.Update. Load re-reads the property
 * into whichever editor exists, and RefreshEnabled applies Enabled and refreshes the units suffix
 * on the label.
 */
using System;
using AppKit;
using SelleTro.Attributes;
using Mirilix.Types.Core.Enums;
using CoreGraphics;
using Foundation;
using Mirilix.PDF;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.Util;
using System.Collections.Generic;
using System.Reflection;
using MacUIControls;

namespace Mac.Common.Dock.Properties
{
    public class PanelTextFieldControl : PanelControl
    {
        /// <summary>
        /// Used when no descriptor is given: a label is shown and a single-line field is used.
        /// </summary>
        private class DefaultTextBoxAttribute : TextBoxAttribute
        {
            public DefaultTextBoxAttribute()
            {
                HasLabel = true;
                MultiLine = false;
            }
        }

        private class PropertiesTextView : NSTextView
        {
            public PropertiesTextView() : base() { }

            /// <summary>
            /// Escape sends cancelOperation:, and passing null to MakeFirstResponder gives first
            /// responder back to the window, which ends editing in this text view.
            /// </summary>
            [Export("cancelOperation:")]
            public void CancelOperation(NSObject pObject)
            {
                this.Window.MakeFirstResponder(null);
            }
        }

        public class TextFieldDescriptor
        {
            public TextFieldDescriptor()
            {
                // A new descriptor always starts with the default attribute, so Descriptor is not
                // null unless a caller sets it so.
                this.Descriptor = new DefaultTextBoxAttribute {  } ;
            }

            public TextBoxAttribute Descriptor { get; set; }
        }

        /// <summary>
        /// Only created when the descriptor's HasLabel is true.
        /// </summary>
        private NSTextField m_oLabel;

        /// <summary>
        /// Setup creates only one of m_oField and m_oMultiLineText, so the other stays null.
        /// </summary>
        private NSTextField m_oField;
        private NSScrollView m_oMultiLineText;

        public PanelTextFieldControl(IPanelControlSettings pSettings) : base(pSettings)
        {
            // A multi-line descriptor gets a starting frame of 100 by 75 points; otherwise the
            // base frame is kept.
            if (pSettings.TextFieldDescriptor != null)
            {
                TextDescriptor = pSettings.TextFieldDescriptor;
                if (TextDescriptor.Descriptor.MultiLine)
                    this.Frame = new CGRect(0, 0, 100, 75);
            }
            else
            {
                TextDescriptor = new TextFieldDescriptor();
            }
            this.Setup();
        }

        public TextFieldDescriptor TextDescriptor { get; set; }

        public NSTextField Field
        {
            get
            {
                return m_oField;
            }
        }

        /// <summary>
        /// Returns null in single-line mode, because the scroll view is never created then.
        /// </summary>
        public NSTextView MultiLineText
        {
            get
            {
                if (m_oMultiLineText == null)
                {
                    return null;
                }
                return m_oMultiLineText.DocumentView as NSTextView;
            }
        }

        public override void Load()
        {
            if (m_oField != null)
            {
                m_oField.StringValue = GetValue();
            }

            if (m_oMultiLineText != null && m_oMultiLineText.DocumentView != null)
            {
                var multiLineText = m_oMultiLineText.DocumentView as NSTextView;
                if (multiLineText != null)
                {
                    multiLineText.Value = GetValue();
                }
            }
        }

        /// <summary>
        /// A null or non-string property value gives an empty string. An exception from reflection
        /// is reported through PDFUtil.Report.Err, and an empty string is returned.
        /// </summary>
        private string GetValue()
        {
            try
            {
                var val = this.PropertyInfo.GetValue(this.Model) as string;
                return val != null ? val : string.Empty;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return string.Empty;
        }

        private void Setup()
        {
            // Exactly one editor is built, decided once here; later descriptor changes do not
            // rebuild it.
            if (TextDescriptor.Descriptor.MultiLine)
            {
                this.AddTextView(); 
            }
            else
            {
                this.AddTextField();
            }

            if (TextDescriptor.Descriptor.HasLabel)
            {
                // The property name is the label text unless a PropertyLabelAttribute overrides
                // it, as described in GetLabel.
                m_oLabel = GetLabel(PropertyInfo.Name);

                if (TextDescriptor.Descriptor is TextUnitsBoxAttribute)
                {
                    // A unit box appends the application unit, so a label "Width" becomes "Width
                    // (" + the Mm string + ")" when units are Mm. The width is then re-measured
                    // because the text grew.
                    m_oLabel.StringValue = m_oLabel.StringValue + " (" + UnitEnuToShortString(APreferences.Keg.ApplicationUnits) + ")";
                    m_oLabel.PreferredMaxLayoutWidth = TextRenderingUtilities.MeasureMaximumTextWidth(new List<string> { m_oLabel.StringValue });
                }

                LabelView.AddSubview(m_oLabel);
            }
        }
        
        /// <summary>
        /// Cm, In and Mm map to Measure strings, while M and Pt use APreferences.UnitsEnuToString.
        /// Any other value gives an empty string, so the label ends in " ()".
        /// </summary>
        private string UnitEnuToShortString(UnitsEnu pUnit)
        {
            switch (pUnit)
            {
                case UnitsEnu.Cm:
                    return Measure.StrCm;

                case UnitsEnu.In:
                    return Measure.StrIn;

                case UnitsEnu.Mm:
                    return Measure.StrMm;
    
                case UnitsEnu.M:
                case UnitsEnu.Pt:
                    return APreferences.UnitsEnuToString(pUnit);

                default:
                    return string.Empty;
            }
        }

        private void AddTextView()
        {
            m_oMultiLineText = new NSScrollView();
            m_oMultiLineText.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oMultiLineText.HasHorizontalScroller = true;
            m_oMultiLineText.HasVerticalScroller = true;
            this.Control.AddSubview(m_oMultiLineText);

            var textView = new PropertiesTextView();

            textView.Editable = true;
            textView.AutoresizingMask = (NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable);
            textView.AutomaticQuoteSubstitutionEnabled = false;

            // The initial text is read straight from the property here, not through GetValue.
            textView.Value = PropertyInfo.GetValue(Model) as string;

            textView.TextDidEndEditing += (sender, e) =>
            {
                var val = PropertyInfo.GetValue(Model) as string;
                // Compares against the current model value, so closing the editor with unchanged
                // text writes nothing and skips ViewModel.Update.
                if (val != textView.Value)
                {
                    FocusControl();
                    PropertyInfo.SetValue(Model, textView.Value);
                    ViewModel.Update();
                }
            };
            // Accepts every change to the text.
            textView.ShouldChangeTextInRanges += (pTextView, pAffectedRanges, pReplacementStrings) =>
            {
                return true;
            };

            m_oMultiLineText.DocumentView = textView;
        }

        private void AddTextField()
        {
            // The field comes from ControlFactory, which sets its appearance.
            m_oField = ControlFactory.CreateTextField();
            m_oField.TranslatesAutoresizingMaskIntoConstraints = false;
            // Read once here for the initial text. EditingEnded compares the text against the
            // current model value.
            var modelValue = PropertyInfo.GetValue(Model) as string;
            m_oField.EditingEnded += (sender, e) =>
            {
                if ((PropertyInfo.GetValue(Model) as string) != m_oField.StringValue)
                {
                    FocusControl();
                    PropertyInfo.SetValue(Model, m_oField.StringValue);
                    ViewModel.Update();
                }
            };
            // The text is set after the handler is attached and before the field is added to
            // ControlView.
            m_oField.StringValue = modelValue;
            this.ControlView.AddSubview(m_oField);
        }

        /// <summary>
        /// 100 by 75 points for multi-line, 100 by 32 points for single-line.
        /// </summary>
        public override CGSize IntrinsicContentSize
        {
            get
            {
                if (TextDescriptor.Descriptor.MultiLine)
                {
                    return new CGSize(100, 75);
                }
                return new CGSize(100, 32);
            }
        }

        public override void LayoutControls()
        {
            if (TextDescriptor.Descriptor.HasLabel)
            {
                this.LayoutLabelAndTextField();
            }
            else
            {
                this.LayoutTextField();
            }
        }

        /// <summary>
        /// With no label, the base row layout is skipped. A multi-line editor gets equal height and
        /// a horizontal format on Control, and a single-line field is filled into Control.
        /// </summary>
        private void LayoutTextField()
        {
            if (TextDescriptor.Descriptor.MultiLine)
            {
                this.Control.ApplyEqualHeightConstraint(m_oMultiLineText, this.Control);
                var views = NSMutableDictionary.FromObjectsAndKeys(new NSObject[]
                                                                  {
                                                                    m_oMultiLineText
                                                                  },
                                                               new NSString[]
                                                                  {
                                                                    new NSString("TextField")
                                                                  });

                var constraints = NSLayoutConstraint.FromVisualFormat("|[TextField]-|",
                                                                      0,
                                                                      new NSDictionary(),
                                                                      views);

                this.Control.AddConstraints(constraints);
            }
            else
            {
                this.Control.ApplyFillConstraint(m_oField, this.Control);
            }
        }

        private void LayoutLabelAndTextField()
        {
            // The base class builds the label and control row and centers it first; the editor is
            // then fitted into the control column.
            base.LayoutControls();

            NSView view;
            if (TextDescriptor.Descriptor.MultiLine)
            {
                view = m_oMultiLineText;
            }
            else
            {
                view = m_oField;
            }

            // No target view is passed, so the constraints go on ControlView and the editor spans
            // its full width with no spacing.
            this.AddControlsToControlView(new NSString[] { new NSString("TextField") }, new NSView[] { view }, "|[TextField]|");
        }

        public override void RefreshEnabled()
        {
            if (m_oField != null)
            {
                // When disabling while the field has an active editor, the edit is ended before
                // the field becomes read-only.
                if (!this.Enabled && m_oField.Editable && m_oField.CurrentEditor != null)
                {
                    m_oField.LockFocus();
                    m_oField.EndEditing(m_oField.CurrentEditor);
                    m_oField.UnlockFocus();
                }
                m_oField.Editable = this.Enabled;
            }

            if (m_oMultiLineText != null)
            {
                (m_oMultiLineText.DocumentView as NSTextView).Editable = this.Enabled;
            }

            // The label is rebuilt from the attribute or property name on each refresh, so a
            // change to the application units shows up the next time Enabled is set.
            if (TextDescriptor.Descriptor is TextUnitsBoxAttribute && m_oLabel != null)
            {
                var labelAttribute = PropertyInfo.GetCustomAttribute<PropertyLabelAttribute>();
                var label = labelAttribute != null ? labelAttribute.Label : PropertyInfo.Name;

                label = NSBundle.MainBundle.LocalizedString(label, string.Empty, string.Empty);

                m_oLabel.StringValue = label + " (" + UnitEnuToShortString(APreferences.Keg.ApplicationUnits) + ")";
                m_oLabel.PreferredMaxLayoutWidth = TextRenderingUtilities.MeasureMaximumTextWidth(new List<string> { m_oLabel.StringValue });
            }
        }
    }
}
