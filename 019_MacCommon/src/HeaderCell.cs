/*
 * A table header cell that paints itself: a background color chosen from filter and selection
 * state, a right separator, a bottom line, then the title, a sort arrow and, when filtering is
 * enabled, a drop-down marker in a strip reserved at the right edge. Filter state is read from the
 * active document's markup filter info on every draw; without an active document, a
 * MarkupFilterInfo built with 0 is used. Cells without a Column draw only the background and
 * lines. Callers set Selected and Ascending, and this class only reads them.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Mirilix.Core.Framework.DocumentView;
using PlatformCommon;

namespace Mac.Common
{
    public class HeaderCell : NSTableHeaderCell
    {
        public bool Selected { get; set; }
        public bool Ascending { set; get; }
        public AMarkupColumn Column { get; private set; }

        /// <summary>
        /// Width reserved at the right edge for the filter drop-down marker when filtering is
        /// enabled.
        /// </summary>
        public const int FILTER_DROPDOWN_WIDTH = 20;
        /// <summary>
        /// Left inset of the title text from the frame's X.
        /// </summary>
        private const int TEXT_OFFSET = 4;
        /// <summary>
        /// Width removed from the title's layout rectangle to leave room for the sort arrow; it is
        /// also the left point of the filter triangle.
        /// </summary>
        private const int ARROW_OFFSET = 15;

        public HeaderCell(string pTitle, AMarkupColumn pColumn)
        {
            base.Title = pTitle;
            this.Ascending = true;
            this.Column = pColumn;
        }

        /// <summary>
        /// Native-handle constructor; it leaves Title, Ascending and Column at their defaults.
        /// </summary>
        public HeaderCell(IntPtr pParent) : base(pParent)
        {
        }

        public override void DrawWithFrame(CGRect cellFrame, NSView inView)
        {
            var _oFilterInfo = AApplicationBase.Core.ActiveDocumentContext != null
                                        ? AApplicationBase.Core.MarkupList.GetMarkupFilterInfo(
                                            AApplicationBase.Core.ActiveDocumentContext)
                                        : new MarkupFilterInfo(0);

            CGContext _oContext = NSGraphicsContext.CurrentContext.GraphicsPort;
            var _bFiltered = false;
            if (Column != null) //Multi cell headers don't have columns
            {
                // The orange filtered background needs both filtering enabled and this column
                // being filtered.
                _bFiltered = _oFilterInfo.FilteringEnabled && _oFilterInfo.IsColumnFiltered(Column);
            }

            // The background is filled first, so the lines and contents drawn afterwards sit on
            // top of it.
            FillBackground(_oContext, cellFrame, _bFiltered);
            DrawSeparatorLine(_oContext, cellFrame);
            DrawBottomLine(_oContext, cellFrame);

            DrawHeaderContents(_oFilterInfo, cellFrame);
        }

        /// <summary>
        /// Draws the column's text, sort arrow and filter drop-down over the background.
        /// </summary>
        protected virtual void DrawHeaderContents(MarkupFilterInfo _oFilterInfo, CGRect cellFrame)
        {
            CGContext _oContext = NSGraphicsContext.CurrentContext.GraphicsPort;
            if (Column != null)
            {
                if (_oFilterInfo.FilteringEnabled)
                {
                    //If filter allows this we have a filter dropdown so we want to shift all the text and the sort arrow to the left
                    var _oFrame = new CGRect(cellFrame.X, cellFrame.Y,
                                             cellFrame.Width - (nfloat) FILTER_DROPDOWN_WIDTH, cellFrame.Height);
                    DrawText(_oContext, _oFrame);
                    DrawSortArrow(_oContext, _oFrame);
                    DrawFilterImage(_oContext, cellFrame);
                }
                else
                {
                    DrawText(_oContext, cellFrame);
                    DrawSortArrow(_oContext, cellFrame);
                }
            }
        }

        private void DrawBottomLine(CGContext pContext, CGRect pCellFrame)
        {
            pContext.SetStrokeColor(Constants.LIGHT_GREY.CGColor);
            pContext.SetLineWidth(2);
            // A 2-point line along the frame's bottom edge, drawn after the separator.
            pContext.MoveTo(pCellFrame.X, pCellFrame.Bottom);
            pContext.AddLineToPoint(pCellFrame.Right, pCellFrame.Bottom);
            pContext.StrokePath();
        }

        private void DrawSeparatorLine(CGContext pContext, CGRect pCellFrame)
        {
            pContext.SetStrokeColor(Constants.LIGHT_GREY.CGColor);
            pContext.SetLineWidth(1);
            // A 1-point vertical line along the right edge, separating this header from the next.
            pContext.MoveTo(pCellFrame.Right, pCellFrame.Bottom);
            pContext.AddLineToPoint(pCellFrame.Right, pCellFrame.Top);
            pContext.StrokePath();
        }

        protected void DrawText(CGContext pContext, CGRect pCellFrame)
        {
            var _oText = new NSString(Title);
            var _oParagraphStyle = new NSMutableParagraphStyle();
            // Titles too long for the rectangle are cut at the tail.
            _oParagraphStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;
            var dictValues = new NSObject[]
            {
                NSFont.FromFontName("Helvetica-Bold", 12),
                NSColor.White,
                _oParagraphStyle,
            };
            var keys = new NSObject[]
            {
                NSStringAttributeKey.Font,
                NSStringAttributeKey.ForegroundColor,
                NSStringAttributeKey.ParagraphStyle,
            };
            // Font smoothing is off while antialiasing stays on for the text.
            pContext.SetShouldSmoothFonts(false);
            pContext.SetShouldAntialias(true);
            var _oDict = NSDictionary.FromObjectsAndKeys(dictValues, keys);
            var _oSize = _oText.StringSize(_oDict);
            // Example: a 24-point-high cell with a 14-point-high title gives y = 5, which centres
            // the text vertically; the text starts 4 points in and is 15 points narrower than the
            // frame.
            _oText.DrawString(
                new CGRect(pCellFrame.X + TEXT_OFFSET, (pCellFrame.Height - _oSize.Height) / 2,
                    pCellFrame.Width - ARROW_OFFSET, pCellFrame.Height), _oDict);
        }

        private void FillBackground(CGContext pContext, CGRect pCellFrame, bool pFiltered)
        {
            // Filtered wins over Selected; cells that are neither get the muted black fill.
            if (pFiltered)
            {
                pContext.SetFillColor(Constants.BB_ORANGE.CGColor);
            }
            else if (Selected)
            {
                pContext.SetFillColor(Constants.LIGHT_GREY.CGColor);
            }
            else
            {
                pContext.SetFillColor(Constants.MUTED_BLACK.CGColor);
            }
            pContext.FillRect(pCellFrame);
        }

        protected void DrawSortArrow(CGContext pContext, CGRect pCellFrame)
        {
            // Only the selected (sorted) column shows an arrow.
            if (Selected)
            {
                pContext.SetStrokeColor(NSColor.White.CGColor);
                pContext.SetFillColor(NSColor.White.CGColor);

                // Example: in a frame 24 points high the ascending triangle is (x-5, 12), (x-9,
                // 7), (x-12, 12); descending flips the apex to (x-9, 17).
                var x = pCellFrame.Width + pCellFrame.X;
                if (Ascending)
                {
                    pContext.MoveTo(x - 5, pCellFrame.Height / 2);
                    pContext.AddLineToPoint(x - 9, (pCellFrame.Height / 2) - 5);
                    pContext.AddLineToPoint(x - 12, pCellFrame.Height / 2);
                    pContext.AddLineToPoint(x - 5, pCellFrame.Height / 2);
                    pContext.FillPath();
                }
                else
                {
                    pContext.MoveTo(x - 5, pCellFrame.Height / 2);
                    pContext.AddLineToPoint(x - 9, (pCellFrame.Height / 2) + 5);
                    pContext.AddLineToPoint(x - 12, pCellFrame.Height / 2);
                    pContext.AddLineToPoint(x - 5, pCellFrame.Height / 2);
                    pContext.FillPath();
                }
            }
        }

        protected void DrawFilterImage(CGContext pContext, CGRect pCellFrame)
        {
            var x = pCellFrame.Width + pCellFrame.X;
            pContext.SetLineWidth(1);
            pContext.SetStrokeColor(Constants.JUICY_BLUE.CGColor);
            // A blue 1-point vertical divider 20 points left of the right edge marks off the
            // drop-down strip.
            pContext.MoveTo(x - FILTER_DROPDOWN_WIDTH, pCellFrame.Top);
            pContext.AddLineToPoint(x - FILTER_DROPDOWN_WIDTH, pCellFrame.Bottom);
            pContext.StrokePath();

            pContext.SetStrokeColor(NSColor.LightGray.CGColor);
            pContext.SetFillColor(NSColor.LightGray.CGColor);
            // Example: height 24 gives _iY = 8 and a triangle at (x-5, 8), (x-10, 15), (x-15, 8).
            var _iY = (int) (pCellFrame.Height / 3);
            pContext.MoveTo(x - 5, _iY);
            pContext.AddLineToPoint(x - 10, _iY + 7);
            pContext.AddLineToPoint(x - ARROW_OFFSET, _iY);
            pContext.AddLineToPoint(x - 5, _iY);
            pContext.FillPath();
        }
    }
}
