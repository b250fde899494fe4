/*
 * Shows a read-only row for a DateTime property of Model, found through reflection. The label
 * comes from PropertyLabelAttribute or the property name and is localized through the main bundle.
 * The value is rendered with DateTime.ToString, once at construction and again on each Load.
 */
using System;
using System.Reflection;
using AppKit;
using Foundation;
using SelleTro.Attributes;
using Mac.Common.Dock.Properties;

namespace Mac.Common
{
    public class PanelDateControl : PanelControl
    {
        // Properties
        NSTextField m_oLabel;
        NSTextField m_oDate;

        // Constructor
        public PanelDateControl (PanelControl.IPanelControlSettings pSettings) : base (pSettings)
        {
            this.AddLabel();
            this.AddDateField();
        }

        // Methods
        public override void Load ()
        {
            if (this.m_oDate != null) {
                // The property must hold a DateTime, or the unboxing cast throws. ToString() uses
                // the current culture's default date and time format.
                this.m_oDate.StringValue = ((DateTime)this.PropertyInfo.GetValue (this.Model)).ToString();
            }
        }

        void AddLabel ()
        {
            PropertyLabelAttribute attr = this.PropertyInfo.GetCustomAttribute<PropertyLabelAttribute>();
            string str = attr != null ? attr.Label : this.PropertyInfo.Name;

            // The label text is used as the lookup key in the main bundle's string table.
            str = NSBundle.MainBundle.LocalizedString (str, string.Empty, string.Empty);

            this.m_oLabel = new NSTextField() {
                TranslatesAutoresizingMaskIntoConstraints = false,
                DrawsBackground = false,
                StringValue = str + ": ",
                Editable = false,
                Bezeled = false,
                Selectable = false,
                BackgroundColor = Constants.DARK_GREY,
                TextColor = NSColor.White
            };

            // The label goes into LabelView, separate from the value field, which is placed in
            // ControlView.
            this.LabelView.AddSubview (this.m_oLabel);
        }

        void AddDateField ()
        {
            this.m_oDate = new NSTextField() {
                TranslatesAutoresizingMaskIntoConstraints = false,
                DrawsBackground = true,
                Bezeled = false,
                Selectable = false,
                StringValue = ((DateTime)this.PropertyInfo.GetValue (this.Model)).ToString(),
                Editable = false,
                BackgroundColor = Constants.DARK_GREY,
                TextColor = NSColor.White
            };

            this.ControlView.AddSubview (this.m_oDate);

            // Visual format pins the date field to the leading edge of the control view.
            this.AddControlsToControlView (
                new NSString[] {
                    new NSString ("DateField")
                },
                new NSView[] {
                    this.m_oDate
                },
                "|[DateField]",
                null
            );
        }

        /// <summary>
        /// Enabled maps only to Editable; Selectable stays false as set at creation.
        /// </summary>
        public override void RefreshEnabled()
        {
            this.m_oDate.Editable = Enabled;
        }
    }
}
