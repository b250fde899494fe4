/*
 * A button cell that draws its title with a replacement attribute dictionary when one is set.
 * Unless system default styles are on, it also moves the title frame by a fixed vertical offset
 * before the base cell draws it. The owning control fills TitleAttributes and CurrentState; of
 * these, the cell only reads TitleAttributes.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace ElriLio.UIControls
{
    [Register("BBStyledButtonCell")]
	public class BBStyledButtonCell : NSButtonCell
    {
        public BBStyledButtonCell()
        {
        	Init();
        }

        public BBStyledButtonCell(IntPtr pIntPtr) : base(pIntPtr)
        {
        	Init();
        }

        void Init()
        {
        	// no-op
        }

		public UIState CurrentState { get; set; }

        public NSMutableDictionary TitleAttributes { get; set; }

		public override void DrawBezelWithFrame(CGRect frame, NSView controlView)
		{
			base.DrawBezelWithFrame(frame, controlView);
		}

		public override CGRect DrawTitle(NSAttributedString title, CGRect frame, NSView controlView)
		{
			if(TitleAttributes != null)
			{
				// The rebuilt string takes its text from the cell's Title, so any attributes that
				// arrive with the title argument are replaced entirely.
				title = new NSAttributedString(Title, TitleAttributes);
			}

			frame = VerticallyAlignTitle(frame);
			return base.DrawTitle(title, frame, controlView);
		}

		private CGRect VerticallyAlignTitle(CGRect pOriginalFrame)
		{
			if(DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
			{
				return pOriginalFrame;
			}

			// For a frame at Y 10, the title is drawn at Y 8; X and size are unchanged.
			return new CGRect(new CGPoint(pOriginalFrame.X, pOriginalFrame.Y + CELL_TITLE_ADJUSTMENT_Y), pOriginalFrame.Size);
		}

		const int CELL_TITLE_ADJUSTMENT_Y = -2;
    }
}
