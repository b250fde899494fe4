/*
 * Draws a property-panel row for a model property that holds a ToggledMultiSelectList. The row has
 * a checkbox synced by hand with the list's Enabled flag, a label, and an Edit button that opens a
 * drop-down of the list's items. Checkbox clicks, and clicks elsewhere on the panel, go through
 * ToggleCheckBox, which writes Enabled back and calls ViewModel.Update. The menu is rebuilt from
 * the current items each time it opens, and picking an entry toggles the matching item by title.
 */
using System;

using AppKit;
using CoreGraphics;
using CoreAnimation;

using Foundation;

using SelleTro.Attributes;

using Mirilix.Tabs.Properties;

using static Mirilix.Framework.Redline;
using Mirilix.Framework.Menu;
using Mirilix.Core.Graphics;
using ObjCRuntime;
using System.Reflection;

namespace Mac.Common.Dock.Properties
{
	public class PanelToggledMultiSelectListControl : PanelControl
	{
		private const int PADDING = 10;
		private const int CHECKBOX_LAYOUT_WIDTH = 20;

		private NSTextField m_oLabel;
		private NSButton m_oCheckBox;
		private NSButton m_oEditButton;
		private IMenuWindow m_oDropDown;

		public PanelToggledMultiSelectListControl (IPanelControlSettings pSettings) : base (pSettings)
		{
			m_oDropDown = Mirilix.Framework.Redline.Factory.GetMenuWindow ("");

			// All three controls must exist before AddControlsToView, which places them and
			// measures the label text.
			AddCheckBox ();
			AddLabel ();
			AddEditButton ();
			AddControlsToView ();
		}

		public override void Load ()
		{
			if (m_oCheckBox != null)
			{
				var pList = (ToggledMultiSelectList)PropertyInfo.GetValue(Model);
				m_oCheckBox.State = pList.Enabled ? NSCellStateValue.On : NSCellStateValue.Off;
			}
		}

		/// <summary>
		/// When the checkbox is enabled, a click on the panel flips its state after the base
		/// handling runs.
		/// </summary>
		public override void MouseDown (NSEvent theEvent)
		{
			if (m_oCheckBox.Enabled)
			{
				base.MouseDown(theEvent);

				bool bChecked = (m_oCheckBox.State == NSCellStateValue.On);
				ToggleCheckBox(!bChecked);
			}
		}

		private void AddCheckBox ()
		{
			var pList = (ToggledMultiSelectList)PropertyInfo.GetValue(Model);
			bool bEnabled = pList.Enabled;

			m_oCheckBox = ControlFactory.CreateCheckBox ();
			m_oCheckBox.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oCheckBox.Frame = new CGRect (0, 0, CHECKBOX_LAYOUT_WIDTH, 20);
			m_oCheckBox.Title = String.Empty;
			m_oCheckBox.State = (bEnabled) ? NSCellStateValue.On : NSCellStateValue.Off;
			m_oCheckBox.Activated += (sender, e) =>
			{
				// note that we had to remove the binding from the check box and manually handle these
				// changes because if not, when the PropertyControl is off scree, it will try to reattach
				// the binding when its put back in view. This will cause a crash because there is no way to get 
				// the target of the binding.
				bool bChecked = (m_oCheckBox.State == NSCellStateValue.On);
				ToggleCheckBox(bChecked);
			};

			m_oCheckBox.SetButtonType(NSButtonType.Switch);

			ControlView.AddSubview (m_oCheckBox);
		}

		private void AddControlsToView ()
		{
			// For example, a label measuring 48 wide gives
			// "|[Checkbox(==20)][Label(==48)]-10-[EditButton]|". That format fixes the checkbox
			// and label widths and puts a 10-point gap before the button.
			int nLabelWidth = (int) MacUIControls.TextRenderingUtilities.MeasureText(m_oLabel.StringValue, m_oLabel.Font).Width;

			AddControlsToControlView(new NSString[]
				 {
					new NSString("Checkbox"), new NSString("Label"), new NSString("EditButton")
				 },
				new NSView[]
				 {
					m_oCheckBox, m_oLabel, m_oEditButton
				 },
				 "|[Checkbox(==" + CHECKBOX_LAYOUT_WIDTH + ")][Label(==" + nLabelWidth + ")]-" + PADDING + "-[EditButton]|");
		}

		private void AddEditButton ()
		{
			m_oEditButton = ControlFactory.CreateButton ();
			m_oEditButton.Action = new Selector("ShowMenu");
			m_oEditButton.Target = this;
			m_oEditButton.TranslatesAutoresizingMaskIntoConstraints = false;
			m_oEditButton.Title = Mirilix.Apple.Resources.Resources.StrEdit;
			m_oEditButton.BezelStyle = NSBezelStyle.Rounded;
			ControlView.AddSubview(m_oEditButton);

			var pToggledList = PropertyInfo.GetValue(Model) as IToggledMultiSelectList;

			// The Edit button starts disabled when the property is not an IToggledMultiSelectList
			// or has no items.
			if (pToggledList == null || pToggledList.Items.Count == 0)
			{
				m_oEditButton.Enabled = false;
			}
		}

		/// <summary>
		/// Exported under the selector named by the Edit button's Action, so the button can reach
		/// this private method through the Objective-C runtime.
		/// </summary>
		[Export("ShowMenu")]
		private void ShowMenu()
		{
			this.AddMenuItems();

			m_oDropDown.BBMenu.Show(new BBRectangleF(), m_oEditButton);
		}

		private void AddMenuItems ()
		{
			// Clearing first means each opening rebuilds the menu, so the toggled and enabled
			// states match the list as it is now.
			m_oDropDown.BBMenu.RemoveAllItems ();

			var pToggledList = PropertyInfo.GetValue(Model) as IToggledMultiSelectList;
			var pItems = pToggledList.Items;

			foreach (var pItem in pItems)
			{
				var oItem = Mirilix.Framework.Redline.Factory.GetMenuItem(pItem.Title, null, null, MenuClicked);
				oItem.Toggled = pItem.Selected;
				oItem.Enabled = pItem.Enabled;

				m_oDropDown.BBMenu.AddMenuItem(oItem);
			}
		}

		private void ToggleCheckBox(bool pState)
		{
			FocusControl();

			var pList = (ToggledMultiSelectList)PropertyInfo.GetValue(Model);
			pList.Enabled = pState;
			ViewModel.Update();

			// State is set explicitly because the MouseDown path calls this method without the
			// checkbox having changed.
			m_oCheckBox.State = (pState ? NSCellStateValue.On : NSCellStateValue.Off);
		}

		private void MenuClicked (object sender, EventArgs e)
		{
			// toggle the state of the menu item and mark it as selected in the list
			var pMenuItem = (IMenuItem) sender;

			if (pMenuItem == null)
			{
				return;
			}

			var pList = (ToggledMultiSelectList)PropertyInfo.GetValue(Model);
			// Items are matched by title, so toggling relies on titles being distinct; the first
			// match is the one flipped.
			pList.ToggleItemWithTitle(pMenuItem.Title);
		}

		private void AddLabel ()
		{
			var pAttribute = PropertyInfo.GetCustomAttribute<PropertyLabelAttribute>();
			// Falls back to the property name when no PropertyLabelAttribute is present.
			string strLabel = (pAttribute != null) ? pAttribute.Label : PropertyInfo.Name;

			m_oLabel = GetLabel (strLabel, false);
			ControlView.AddSubview (m_oLabel);
		}

		public override void RefreshEnabled()
		{
			 m_oCheckBox.Enabled = Enabled;
			 m_oEditButton.Enabled = Enabled;
		}
	}
}
