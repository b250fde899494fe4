using CoreAnimation;
using AppKit;
using System;
using Foundation;
using CoreGraphics;

namespace ElriLio.UIControls
{
	[Register ("BBStyledDropdownCell")]
	public class BBStyledDropdownCell : NSPopUpButtonCell
	{
		/// <summary>
		/// Negative offsets shift the title left by 6 points, the arrow bezel left by 3, and both
		/// up by 1 point in flipped view coordinates.
		/// </summary>
		const int CELL_TEXT_ADJUSTMENT_X = -6;
		const int CELL_ARROW_ADJUSTMENT_X = -3;
		const int CELL_ADJUSTMENT_Y = -1;

		public BBStyledDropdownCell() { }
		public BBStyledDropdownCell (IntPtr pIntPtr)
			: base(pIntPtr) { }

	    public UIState UIState { get; set; }

		/// <summary>
		/// The vertical offset of the title; subclasses whose items are taller move it.
		/// </summary>
		protected virtual int CELL_TEXT_ADJUSTMENT_Y
		{
			get { return CELL_ADJUSTMENT_Y; }
		}

		/// <summary>
		/// Falls back to the system highlight when no UIState has been assigned.
		/// </summary>
		public override NSColor HighlightColor(CGRect cellFrame, NSView controlView)
		{
			return this.UIState != null ? this.UIState.TextSelectionColor () : base.HighlightColor (cellFrame, controlView);
		}

		/// <summary>
		/// Rebuilds the title from the selected item's text with the first run's attributes,
		/// recoloured with the state's text colour; UIState must be set before the title is read.
		/// </summary>
		public override NSAttributedString AttributedTitle {
			get {
				NSRange range;
				var baseTitle = base.AttributedTitle;
				if (baseTitle.Length == 0 || this.TitleOfSelectedItem == null)
					return baseTitle;
				var originalAttributes = new NSMutableDictionary (baseTitle.GetAttributes (0, out range));
				originalAttributes.SetValueForKey (this.UIState.TextColor (), NSStringAttributeKey.ForegroundColor);
				return new NSAttributedString (this.TitleOfSelectedItem, originalAttributes);
			}
			set {
				base.AttributedTitle = value;
			}
		}

		public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
		{
			if (!DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
			{
				// Get around some confusing implementation details in the NSPopUpButtonCell:
				// 1. This function actually draws the text in the popup, and
				// 2. It also calculates the size of the the separate nested _NSButtonCell, and
				// 3. Moving the frame around for the arrow bitmap drawn elsewhere will move the text here
				// This means the text has to be constantly adjusted to keep it in place.
				cellFrame = AdjustRectForBezel (cellFrame, CELL_TEXT_ADJUSTMENT_X, CELL_TEXT_ADJUSTMENT_Y);
			}

			base.DrawInteriorWithFrame (cellFrame, inView);
		}

		/// <summary>
		/// Returns a shifted copy; width and height are kept, so the text keeps its clipping size.
		/// </summary>
		private CGRect AdjustRectForBezel (CGRect aRect, float xAdjustment, float yAdjustment)
		{
			aRect.X += xAdjustment;
			aRect.Y += yAdjustment;
	
			return aRect;
		}
	
		/// <summary>
		/// The arrow and bezel are shifted separately from the text, which DrawInteriorWithFrame
		/// shifts by its own offset.
		/// </summary>
		public override void DrawBorderAndBackground(CGRect cellFrame, NSView controlView)
		{
			if (!DefaultStyleSingleton.DefaultStyles.UseSystemDefaultStyles)
			{
				cellFrame = AdjustRectForBezel(cellFrame, CELL_ARROW_ADJUSTMENT_X, CELL_ADJUSTMENT_Y);
			}

			base.DrawBorderAndBackground (cellFrame, controlView);
		}
	}
}
