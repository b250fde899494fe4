using AppKit;
using ElriLio.UIControls;
using Foundation;

namespace Mac.Common
{
	[Register("EditKeyboardShortcutViewController")]
	partial class EditKeyboardShortcutViewController
	{
		[Outlet]
		BBStyledButton AddShortcutButton { get; set; }

		[Outlet]
		BBStyledTextLabel CurrentAssignmentLabel { get; set; }

		[Outlet]
		BBStyledTextLabel ReassignmentInstructionsLabel { get; set; }

		[Outlet]
		BBStyledButton ResetToDefaultButton { get; set; }

		[Outlet]
		BBStyledTextField SearchField { get; set; }

		[Outlet]
		KeyboardShortcutEditorView ShortcutEditor { get; set; }

		[Outlet]
		BBStyledTextLabel ShortcutLabel { get; set; }

		[Outlet]
		NSOutlineView ShortcutOutlineView { get; set; }

		[Outlet]
		NSImageView WarningIcon { get; set; }

		void ReleaseDesignerOutlets()
		{
			if (AddShortcutButton != null)
			{
				AddShortcutButton.Dispose();
				AddShortcutButton = null;
			}

			if (CurrentAssignmentLabel != null)
			{
				CurrentAssignmentLabel.Dispose();
				CurrentAssignmentLabel = null;
			}

			if (ReassignmentInstructionsLabel != null)
			{
				ReassignmentInstructionsLabel.Dispose();
				ReassignmentInstructionsLabel = null;
			}

			if (ResetToDefaultButton != null)
			{
				ResetToDefaultButton.Dispose();
				ResetToDefaultButton = null;
			}

			if (SearchField != null)
			{
				SearchField.Dispose();
				SearchField = null;
			}

			if (ShortcutEditor != null)
			{
				ShortcutEditor.Dispose();
				ShortcutEditor = null;
			}

			if (ShortcutLabel != null)
			{
				ShortcutLabel.Dispose();
				ShortcutLabel = null;
			}

			if (ShortcutOutlineView != null)
			{
				ShortcutOutlineView.Dispose();
				ShortcutOutlineView = null;
			}

			if (WarningIcon != null)
			{
				WarningIcon.Dispose();
				WarningIcon = null;
			}
		}
	}
}
