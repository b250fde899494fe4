namespace Mac.Common
{
	using System.CodeDom.Compiler;
	using System.Diagnostics.CodeAnalysis;
	using AppKit;
	using Mirilix.Core.Localization;
	using ElriLio.UIControls;
	using ValviDor.Model.Core.KeyboardShortcuts;
	using ValviDor.ViewModel.Core;
	using ValviDor.ViewModel.Core.Interfaces;
	using Foundation;
	using ObjCRuntime;
    using Xamarin.Forms;
    using Xamarin.Forms.Mac;

	partial class KeyboardShortcutViewController
	{
		[Outlet]
		BBStyledButton AddButton { get; set; }

		[Outlet]
		BBStyledButton CancelButton { get; set; }

		[Outlet]
		BBStyledTextLabel CurrentAssignLabel { get; set; }

		[Outlet]
		BBStyledTableView CurrentShortcutsTable { get; set; }

		[Outlet]
		KeyboardShortcutEditorView EditorView { get; set; }

		[Outlet]
		BBStyledTextLabel FeaturesLabel { get; set; }

		[Outlet]
		BBStyledButton OkButton { get; set; }

		[Outlet]
		BBStyledButton RemoveButton { get; set; }

		[Outlet]
		BBStyledButton ResetButton { get; set; }

		[Outlet]
		BBStyledTextLabel ShortcutsLabel { get; set; }

		[Outlet]
		BBStyledTableView Table { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (FeaturesLabel != null) {
				FeaturesLabel.Dispose ();
				FeaturesLabel = null;
			}

			if (ShortcutsLabel != null) {
				ShortcutsLabel.Dispose ();
				ShortcutsLabel = null;
			}

			if (AddButton != null) {
				AddButton.Dispose ();
				AddButton = null;
			}

			if (CancelButton != null) {
				CancelButton.Dispose ();
				CancelButton = null;
			}

			if (CurrentAssignLabel != null) {
				CurrentAssignLabel.Dispose ();
				CurrentAssignLabel = null;
			}

			if (CurrentShortcutsTable != null) {
				CurrentShortcutsTable.Dispose ();
				CurrentShortcutsTable = null;
			}

			if (EditorView != null) {
				EditorView.Dispose ();
				EditorView = null;
			}

			if (OkButton != null) {
				OkButton.Dispose ();
				OkButton = null;
			}

			if (RemoveButton != null) {
				RemoveButton.Dispose ();
				RemoveButton = null;
			}

			if (ResetButton != null) {
				ResetButton.Dispose ();
				ResetButton = null;
			}

			if (Table != null) {
				Table.Dispose ();
				Table = null;
			}
		}
	}
}
