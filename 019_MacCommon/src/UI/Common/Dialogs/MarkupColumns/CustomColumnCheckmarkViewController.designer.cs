using Foundation;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	partial class CustomColumnCheckmarkViewController
	{
		[Outlet]
		CheckmarkDefaultValuesDropdownButton DefaultValueDropdown { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledTextLabel DefaultValueLabel { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (DefaultValueDropdown != null)
			{
				DefaultValueDropdown.Dispose();
				DefaultValueDropdown = null;
			}

			if (DefaultValueLabel != null)
			{
				DefaultValueLabel.Dispose();
				DefaultValueLabel = null;
			}
		}
	}
}
