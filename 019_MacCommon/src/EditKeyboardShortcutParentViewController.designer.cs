using AppKit;
using ElriLio.UIControls;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
	[Register("EditKeyboardShortcutParentViewController")]
	partial class EditKeyboardShortcutParentViewController
	{
		[Outlet]
		BBStyledButton CancelButton { get; set; }

		[Outlet]
		BindableDropdownButtonDefault ExportButton { get; set; }

		[Outlet]
		BBStyledButton ImportButton { get; set; }

		[Outlet]
		BBStyledButton OKButton { get; set; }

		[Outlet]
		NSTabView TabView { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (ExportButton != null)
			{
				ExportButton.Dispose();
				ExportButton = null;
			}

			if (CancelButton != null)
			{
				CancelButton.Dispose();
				CancelButton = null;
			}

			if (ImportButton != null)
			{
				ImportButton.Dispose();
				ImportButton = null;
			}

			if (OKButton != null)
			{
				OKButton.Dispose();
				OKButton = null;
			}

			if (TabView != null)
			{
				TabView.Dispose();
				TabView = null;
			}
		}
	}
}
