using AppKit;

namespace MacUIControls
{
	/// <summary>
	/// Makes the plain AppKit controls, with the system look; each call gives a new control.
	/// </summary>
	public class NativeControlFactory : IControlFactory
	{
		public NativeControlFactory()
		{
		}

		public NSButton CreateButton()
		{
			return new NSButton();
		}

		/// <summary>
		/// A check box is an NSButton set up as a switch.
		/// </summary>
		public NSButton CreateCheckBox()
		{
			var checkBox = new NSButton();
			checkBox.SetButtonType(NSButtonType.Switch);
			return checkBox;
		}

		public NSTextField CreateTextField()
		{
			return new NSTextField();
		}

		public NSComboBox CreateComboBox()
		{
			return new NSComboBox();
		}

		public NSPopUpButton CreateDropdownButton()
		{
			return new NSPopUpButton();
		}
	}
}
