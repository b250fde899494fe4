/*
 * A properties-panel row that shows a property's name as a label and its IDropDownList value as a
 * pop-up button. AddComboBox reads the list from the model, localizes each item title and adds one
 * menu item per entry, tagged with its position. Choosing an item writes that tag back as the
 * list's SelectedIndex and updates the view model. Load pushes the model's current index back into
 * the button.
 */
using AppKit;
using ElriLio.PDF.Adapter;
using Mirilix.Tabs.Properties;
using Foundation;
using ObjCRuntime;
using CoreGraphics;

namespace Mac.Common.Dock.Properties
{
    public class PanelComboBoxControl : PanelControl
    {
        private NSTextField m_oLabel;
        private NSPopUpButton m_oComboBox;

        public PanelComboBoxControl(PanelControl.IPanelControlSettings pSettings)
            : base(pSettings)
        {
            this.AddLabel();
            this.AddComboBox();
        }

        public override void Load()
        {
            if (m_oComboBox != null)
            {
                // If the property does not hold an IDropDownList, index 0 is selected.
                var lIndex = this.GetSelectedIndex();
                m_oComboBox.SelectItem(lIndex);
            }
        }

        private void AddLabel()
        {
            m_oLabel = this.GetLabel(PropertyInfo.Name, true);
            this.LabelView.AddSubview(m_oLabel);
        }

        private int GetSelectedIndex()
        {
            IDropDownList lList = PropertyInfo.GetValue(Model) as IDropDownList;
            if (lList != null)
            {
                return lList.SelectedIndex;
            }
            else
            {
                return 0;
            }
        }

        private void AddComboBox()
        {
            m_oComboBox = ControlFactory.CreateDropdownButton();
            // The fixed frame is only a starting size. Autoresizing translation is off, so the
            // real placement comes from the constraints added at the end.
            m_oComboBox.Frame = new CGRect(0, 0, 100, 50);
            m_oComboBox.TranslatesAutoresizingMaskIntoConstraints = false;
            
            var lMenu = new NSMenu(PropertyInfo.Name);
            m_oComboBox.Menu = lMenu;

            IDropDownList lList = PropertyInfo.GetValue(Model) as IDropDownList;
            if (lList != null)
            {
                int i = 0;
                foreach (var lItem in lList.Items)
                {
                    // The localized title is written back onto the model's item itself, so later
                    // reads of Title return the translated text.
                    lItem.Title = NSBundle.MainBundle.LocalizedString(lItem.Title, string.Empty, string.Empty);
                    // The counter matches each item's position in Items and becomes its menu tag.
                    this.BuildMenuItem(lItem, i, lMenu);
                    ++i;
                }
                m_oComboBox.SelectItem(lList.SelectedIndex);
            }

            this.ControlView.AddSubview(m_oComboBox);

            var lSubLabel = this.GetSubLabel(string.Empty, false);
            this.ControlView.AddSubview(lSubLabel);

            // A spacing dash goes between the two views only when the sub-label has text. With no
            // text, the format is "|[ComboBox][SubLabel]|".
            this.AddControlsToControlView(
                new NSString[] { new NSString("ComboBox"), new NSString("SubLabel")}, 
                new NSView[] { m_oComboBox, lSubLabel },
                string.Format("|[ComboBox]{0}[SubLabel]|", string.IsNullOrEmpty(lSubLabel.StringValue) ? string.Empty : "-"),
                null);
        }

        private void BuildMenuItem(IDropDownListItem pItem, int pIndex, NSMenu pMenu)
        {
            // The cast expects every item to be a DropDownListItem, since its properties are read
            // directly afterwards.
            var lItem = pItem as DropDownListItem;
            var lMenuItem = new NSMenuItem(lItem.Title);

            // An icon is attached only when the image is a BBImageMac and it converts to a
            // non-null NSImage.
            var lAdapter = lItem.Image as BBImageMac;
            if (lAdapter != null)
            {
                var lImage = lAdapter.ToNSImage();
                if (lImage != null)
                {
                    lMenuItem.Image = lImage;
                }
            }

            // ButtonDisplayTitle is kept as the represented object only when it is non-empty.
            if (!string.IsNullOrEmpty(lItem.ButtonDisplayTitle))
            {
                lMenuItem.RepresentedObject = new NSString(lItem.ButtonDisplayTitle);
            }

            // The tag maps a choice back to the list. For example, the third item has tag 2, so
            // choosing it sets SelectedIndex to 2.
            lMenuItem.Tag = pIndex;
            lMenuItem.Activated += (sender, e) =>
            {
                this.FocusControl();
                // The list is read again from the model when the item is chosen rather than
                // captured when the menu is built.
                IDropDownList lList = PropertyInfo.GetValue(Model) as IDropDownList;
                lList.SelectedIndex = (int)m_oComboBox.SelectedItem.Tag;
                
                this.ViewModel.Update();
            };
            pMenu.AddItem(lMenuItem);
        }

        /// <summary>
        /// Only the button follows Enabled; the label is left unchanged.
        /// </summary>
        public override void RefreshEnabled()
        {
            m_oComboBox.Enabled = Enabled;
        }
    }
}
