using AppKit;
using CoreGraphics;
using System;

namespace Mac.Common {
    /// <summary>
    /// Table row view that fills the selection with the app's blue and passes context menu requests
    /// on to its parent view.
    /// </summary>
    public class RowView : NSTableRowView {
        public RowView () : base() {

        }

        public RowView(System.IntPtr pParent) : base(pParent) {

        }

        /// <summary>
        /// A row that shows one of two icons (say, collapsed and expanded); null icons show none.
        /// </summary>
        public RowView(PlatformCommon.IThemedIcon pRowImage, PlatformCommon.IThemedIcon pAlternativeImage) : base() {
            RowImage = pRowImage;
            AlternativeImage = pAlternativeImage;
        }

        public PlatformCommon.IThemedIcon RowImage { get; private set; }

        public PlatformCommon.IThemedIcon AlternativeImage { get; private set; }

        public override void DrawSelection (CGRect dirtyRect) {
			// Rows whose highlight style is None draw no selection.
			if (SelectionHighlightStyle != NSTableViewSelectionHighlightStyle.None) {
				var oGraphicsContext = NSGraphicsContext.CurrentContext.GraphicsPort;
				oGraphicsContext.SetFillColor (Constants.JUICY_BLUE.CGColor);
				oGraphicsContext.FillRect (dirtyRect);
			}
		}

		/// <summary>
		/// By default NSTable is wrapping addArrangedSubview() to set translatesAutoresizing to false and apply edge constraints.
		/// Override DidAddSubview to change the behavior for only buttons.
		/// </summary>
		/// <param name="subview">Subview.</param>
		public override void DidAddSubview(NSView subview) {
			base.DidAddSubview(subview);

			if (subview is NSButton button) {
				// The disclosure button shows the row's own images, moved right by IconOffset.
				if (RowImage != null && RowImage.HasImage)
					button.Image = RowImage.GetImage();
				if (AlternativeImage != null && AlternativeImage.HasImage)
					button.AlternateImage = AlternativeImage.GetImage();
				if (IconOffset != 0)
					subview.Frame = new CGRect(subview.Frame.X + IconOffset, subview.Frame.Y, subview.Frame.Width, subview.Frame.Height);

				// Keeps a button's bottom edge no lower than y = 20 in the row; for example, at Y
				// 4 with height 22 the height becomes 16.
				var validHeight = (nfloat)Math.Min(20 - subview.Frame.Y, subview.Frame.Height);
				subview.Frame = new CGRect(subview.Frame.X, subview.Frame.Y, subview.Frame.Width, validHeight);
			}
		}

		/// <summary>
		/// Get the menu for a specific NSEvent.On RowView, we have to override this method to 
		///	relay the NSEvent of RowView to its parent TableView for Right click context menu.
		/// </summary>
		/// <returns>The for event.</returns>
		/// <param name="theEvent">The event.</param>
		public override NSMenu MenuForEvent(NSEvent theEvent) {
			// Sending the event to the superview lets the table's own context menu appear when a
			// row is right-clicked. Without a superview the default is used.
			if (Superview != null) {
				return Superview.MenuForEvent(theEvent);
			}

			return base.MenuForEvent(theEvent);
		}

		/// <summary>
		/// How far right of where the outline puts it the disclosure button is moved.
		/// </summary>
		public nfloat IconOffset { get; set; }
    }
}
