/*
 * Button used for large actions that puts the image above a centred title. Every constructor runs
 * Init, so buttons created in code, from a nib or from a native handle all get the same cell,
 * layout and style. Assigned images are resized to 64 by 64, and titles are split onto two lines
 * at their first whitespace.
 */
using System;
using ElriLio.UIControls;
using CoreGraphics;
using Foundation;
using AppKit;

namespace Mac.Common.UI.View.Studio
{
    [Register("LargeActionMenuButton")]
    public class LargeActionMenuButton : StyledButton
    {
        public LargeActionMenuButton(IntPtr handle) : base(handle)
        {
            Init();
        }

        [Export("initWithFrame:")]
        public LargeActionMenuButton(CGRect frameRect) : base(frameRect)
        {
            Init();
        }

        [Export("initWithCoder:")]
        public LargeActionMenuButton(NSCoder coder) : base(coder)
        {
            Init();
        }

        public LargeActionMenuButton(NSObjectFlag t) : base(t)
        {
            Init();
        }

        public LargeActionMenuButton()
        {
            Init();
        }

        /// <summary>
        /// Replaces the button's cell, so the cell and its centred paragraph style must be set
        /// before ImagePosition and Style are applied to it.
        /// </summary>
        private void Init()
        {
            var cell = new CenteredButtonCell();
            cell.TitleAttributes.Add(NSStringAttributeKey.ParagraphStyle, new NSMutableParagraphStyle { Alignment = NSTextAlignment.Center });
            Cell = cell;
            ImagePosition = NSCellImagePosition.ImageAbove;
            Style = new BlueButtonStyle(14);
        }

        /// <summary>
        /// The image is resized after assignment, so whatever size the caller supplies, the button
        /// shows it at 64 by 64. A null image is stored as is.
        /// </summary>
        public override NSImage Image
        {
            get { return base.Image; }
            set
            {
                base.Image = value;
                if (Image != null)
                {
                    Image.Size = new CGSize(64, 64);
                }
            }
        }

        public override string Title
        {
            get { return base.Title; }
            // Splitting on whitespace with a limit of two turns only the first gap into a line
            // break. For example, "Open Recent Project" becomes "Open\nRecent Project". A title
            // with no whitespace is unchanged.
            set { base.Title = value == null ? null : String.Join("\n", value.Split(null as char[], 2)); }
        }
    }
}
