/*
 * Draws and measures column text for markup rows with AppKit string drawing. DrawText and
 * DrawStatusText share one private draw overload, and GetHeight and GetStatusHeight share one
 * private measure overload. In each pair the only difference is the line-break mode: ordinary text
 * wraps by word, and status text is truncated at the tail. One 11-point system font is created in
 * the constructor and used for both drawing and measuring. Drawing pushes the graphics state,
 * renders in white and pops the state afterwards.
 */
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using AppKit;
using Foundation;

namespace Mac.Common
{
    public class ColumnDrawerMac : PlatformCommon.IPlatformColumnDrawer
    {
        /// <summary>
        /// Read by every draw and measure call, so changing it changes row heights and rendered
        /// text together.
        /// </summary>
        NSFont m_oFont;

        public ColumnDrawerMac()
        {
            m_oFont = NSFont.SystemFontOfSize(11);
        }

        public void DrawText(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, string pText, BBRectangleF pRect, bool pCenter)
        {
            // Public text always wraps by word; the wrap flag is the only thing that sets it apart
            // from status text.
            this.DrawText(pGraphics, pText, pRect, pCenter, true);
        }

        void DrawText(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, string pText, BBRectangleF pRect, bool pCenter, bool pWordWrap)
        {
            // Null text draws nothing and never touches the graphics state.
            if (pText != null)
            {
                // The full push here is matched by the PopGS after drawing, and both run only for
                // non-null text.
                pGraphics.PushGS(Mirilix.PDF.PDFGraphics.GSCloneEnum.Full);
                var oParagraph = new NSMutableParagraphStyle();

                if (pWordWrap)
                    oParagraph.LineBreakMode = NSLineBreakMode.ByWordWrapping;
                else
                    oParagraph.LineBreakMode = NSLineBreakMode.TruncatingTail;

                // Values and keys are paired by position: font, paragraph style, then white as
                // foreground color.
                NSObject[] values = new NSObject[] { m_oFont, oParagraph, NSColor.White };
                NSObject[] keys = new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ParagraphStyle, NSStringAttributeKey.ForegroundColor };
                NSDictionary attributes = NSDictionary.FromObjectsAndKeys(values, keys);

                NSString theString = new NSString(pText);
                // UsesLineFragmentOrigin lays the text out as lines inside the rectangle, and
                // TruncatesLastVisibleLine cuts the last line that fits when the text is taller
                // than the rectangle.
                theString.DrawString(pRect.ToRect(), (NSStringDrawingOptions.TruncatesLastVisibleLine | NSStringDrawingOptions.UsesLineFragmentOrigin), attributes);
                pGraphics.PopGS();
            }
        }

        public void DrawStatusText(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, string pText, BBRectangleF pRect, bool pCenter)
        {
            // Status text is truncated at the tail instead of wrapping.
            this.DrawText(pGraphics, pText, pRect, pCenter, false);
        }

        public void DrawReply(Mirilix.PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, BBRectangleF pRect)
        {
        }

        public int GetStatusHeight(string pText, int pWidth)
        {
            // Measured without word wrapping, to match DrawStatusText.
            return this.GetHeight(pText, pWidth, false);
        }

        public int GetHeight(string pText, int pWidth)
        {
            return this.GetHeight(pText, pWidth, true);
        }

        /// <summary>
        /// Must use the same font and line-break mode as DrawText, or rows are sized for text that
        /// draws differently. Height is capped near 1000 points and rounded up to an int, so 14.6
        /// becomes 15.
        /// </summary>
        int GetHeight(string pText, int pWidth, bool pWordWrap)
        {
            var oParagraph = new NSMutableParagraphStyle();

            if (pWordWrap)
                oParagraph.LineBreakMode = NSLineBreakMode.ByWordWrapping;
            else
                oParagraph.LineBreakMode = NSLineBreakMode.TruncatingTail;

            NSObject[] values = new NSObject[] { m_oFont, oParagraph };
            NSObject[] keys = new NSObject[] { NSStringAttributeKey.Font, NSStringAttributeKey.ParagraphStyle };
            NSDictionary attributes = NSDictionary.FromObjectsAndKeys(values, keys);

            NSString theString = new NSString(pText);
            // The attributes carry no foreground color, which has no effect on size. Without
            // TruncatesLastVisibleLine the measured height is that of the whole text.
            return (int)System.Math.Ceiling((double)theString.BoundingRectWithSize(new CoreGraphics.CGSize(pWidth, 1000), NSStringDrawingOptions.UsesLineFragmentOrigin, attributes).Height);
        }

        public int ImageWidth { get { return 16; } }

        public int SubjectTextBuffer { get { return 10; } }
    }
}
