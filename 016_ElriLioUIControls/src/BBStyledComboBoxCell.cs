/*
 * Combo box cell that draws its interior and places its field editor within TextRect, which
 * BBStyledComboBox keeps equal to its text layer's frame. While TextRect is CGRect.Empty, drawing
 * and editing use the frames AppKit passes in. It raises SelectionChanged when the popup table's
 * selection moves to a real row.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;

namespace ElriLio.UIControls
{
	[Register("BBStyledComboBoxCell")]
	public class BBStyledComboBoxCell : NSComboBoxCell
	{
		#region Constructors

		private const int OFFSET_Y = 2;
		private const int OFFSET_X = -8;
		private const float OFFSET_EXTERNAL_WIDTH = 1f;
		private const float OFFSET_EXTERNAL_Y = -2f;

		public event Action<NSNotification> SelectionChanged;

		public BBStyledComboBoxCell()
		{
			Init();
		}

		public BBStyledComboBoxCell(IntPtr pIntPtr) : base(pIntPtr)
		{
			Init();
		}

		private void Init()
		{
			Editable = true;
			TextRect = CGRect.Empty;
		}
        #endregion

        #region Public Properties
        public UIState CurrentState { get; set; }
        public CGRect TextRect { get; set; }
        #endregion

        public override void DrawWithFrame(CGRect cellFrame, NSView inView)
		{
			if (!DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
			{
				// Example: a frame of (0, 0, 93, 21) is drawn as (0, -2, 94, 21).
				cellFrame = AdjustExternalRectForBezel(cellFrame);
			}

			base.DrawWithFrame(cellFrame, inView);
		}

		public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
		{
			if (TextRect != CGRect.Empty)
			{
				cellFrame = TextRect; 
			}

			base.DrawInteriorWithFrame(cellFrame, inView);
		}

		public override NSText SetUpFieldEditorAttributes(NSText textObj)
		{
			var fieldEditor = base.SetUpFieldEditorAttributes(textObj);

			if (TextRect != CGRect.Empty)
			{
				var frame = TextRect;
				// The editor is 1 point narrower than TextRect, so a width of 71 becomes 70.
				frame.Width -= OFFSET_EXTERNAL_WIDTH;
				fieldEditor.Frame = frame;
			}

			return fieldEditor;
		}

        CGRect AdjustExternalRectForBezel(CGRect pRect)
        {
			pRect.Y += OFFSET_EXTERNAL_Y;
			pRect.Width += OFFSET_EXTERNAL_WIDTH;
            return pRect;
        }

        /// <summary>
        /// Exported under the table-view delegate selector so Objective-C can call it by that name;
        /// a selected row of -1, meaning no selection, raises nothing.
        /// </summary>
        [Export("tableViewSelectionDidChange:")]
        void SelectionDidChange(NSNotification pNotification)
        {
            if ((pNotification.Object as NSTableView).SelectedRow != -1)
            {
                SelectionChanged?.Invoke(pNotification);
            }
        }
	}
}
