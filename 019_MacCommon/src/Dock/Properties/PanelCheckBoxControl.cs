/*
 * Shows a labelled checkbox bound through reflection to a bool property of Model. Clicking the box
 * itself or anywhere on the row writes the new value to the model, calls ViewModel.Update, and
 * syncs the box. Load re-reads the property so the box follows later model changes.
 */
using AppKit;
using System.Reflection;
using SelleTro.Attributes;
using CoreGraphics;
using Foundation;

namespace Mac.Common.Dock.Properties
{
    public class PanelCheckBoxControl : PanelControl
    {
        // Properties
        NSTextField m_oLabel;
        NSButton m_oCheckBox;

        // Constructor
        public PanelCheckBoxControl (PanelControl.IPanelControlSettings pSettings) : base (pSettings)
        {
            // The label must exist first because AddCheckBox lays out both views and passes
            // m_oLabel to the layout.
            AddLabel();
            AddCheckBox();
        }

        // Methods
        public override void Load ()
        {
            if (m_oCheckBox != null) {
                // The property must hold a bool; the unboxing cast throws otherwise.
                bool val = (bool)PropertyInfo.GetValue (Model);
                m_oCheckBox.State = val ? NSCellStateValue.On : NSCellStateValue.Off;
            }
        }

        /// <summary>
        /// A click anywhere on the row flips the stored value; clicks are ignored while the
        /// checkbox is disabled.
        /// </summary>
        public override void MouseDown (NSEvent theEvent)
        {
            if (m_oCheckBox.Enabled) {
                base.MouseDown (theEvent);

                bool state = m_oCheckBox.State == NSCellStateValue.On;
                this.ToggleCheckBox (!state);
            }
        }

        void AddCheckBox ()
        {
            bool val = (bool)PropertyInfo.GetValue (Model);
            m_oCheckBox = ControlFactory.CreateCheckBox ();
            m_oCheckBox.TranslatesAutoresizingMaskIntoConstraints = false;
            m_oCheckBox.Frame = new CGRect (0, 0, 32, 32);
            m_oCheckBox.Title = string.Empty;
            m_oCheckBox.State = val ? NSCellStateValue.On : NSCellStateValue.Off;
            // The button has already changed its own State when Activated fires, so the state is
            // written as is. MouseDown instead passes the inverse of the current state.
            m_oCheckBox.Activated += (sender, e) => {
                bool state = m_oCheckBox.State == NSCellStateValue.On;
                ToggleCheckBox (state);
            };
            m_oCheckBox.SetButtonType (NSButtonType.Switch);

            ControlView.AddSubview (m_oCheckBox);

            // Visual format pins the checkbox to the leading edge with the label directly after
            // it.
            AddControlsToControlView (
                new NSString[] {
                    new NSString ("Checkbox"),
                    new NSString ("Label")
                },
                new NSView[] {
                    m_oCheckBox,
                    m_oLabel
                },
                "|[Checkbox][Label]",
                null
            );
        }

        void ToggleCheckBox (bool pState)
        {
            this.FocusControl();
            this.PropertyInfo.SetValue (Model, pState);
            ViewModel.Update();
            // Setting State last keeps the box in step when the change came from a row click
            // rather than the box.
            m_oCheckBox.State = pState ? NSCellStateValue.On : NSCellStateValue.Off;
        }

        void AddLabel ()
        {
            PropertyLabelAttribute attr = this.PropertyInfo.GetCustomAttribute<PropertyLabelAttribute>();
            // Falls back to the raw property name when no PropertyLabelAttribute is present.
            string str = attr != null ? attr.Label : this.PropertyInfo.Name;

            m_oLabel = GetLabel (str, false);

            ControlView.AddSubview (m_oLabel);
        }

        public override void RefreshEnabled()
        {
            this.m_oCheckBox.Enabled = Enabled;
        }
    }
}
