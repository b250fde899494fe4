using Foundation;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	partial class AddModifyCustomColumnViewController
	{
		[Outlet]
		ElriLio.UIControls.BBStyledButton CancelButton { get; set; }

		[Outlet]
		ElriLio.UIControls.ContentView CustomColumnContentView { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledTextField NameField { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledTextLabel NameLabel { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledButton OkButton { get; set; }

		[Outlet]
		AppKit.NSBox OptionsBox { get; set; }

		[Outlet]
		CustomColumnTypeDropdownButton TypeDropdown { get; set; }

		[Outlet]
		ElriLio.UIControls.BBStyledTextLabel TypeLabel { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (CancelButton != null)
			{
				CancelButton.Dispose();
				CancelButton = null;
			}

			if (CustomColumnContentView != null)
			{
				CustomColumnContentView.Dispose();
				CustomColumnContentView = null;
			}

			if (NameField != null)
			{
				NameField.Dispose();
				NameField = null;
			}

			if (NameLabel != null)
			{
				NameLabel.Dispose();
				NameLabel = null;
			}

			if (OkButton != null)
			{
				OkButton.Dispose();
				OkButton = null;
			}

			if (TypeDropdown != null)
			{
				TypeDropdown.Dispose();
				TypeDropdown = null;
			}

			if (TypeLabel != null)
			{
				TypeLabel.Dispose();
				TypeLabel = null;
			}

			if (OptionsBox != null)
			{
				OptionsBox.Dispose();
				OptionsBox = null;
			}
		}
	}
}
