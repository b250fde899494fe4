/*
 * Lays out a row of tab headers along the top of a flipped view and stacks each header's content
 * view below them, showing only the selected tab's content. AddTab wires the header's Clicked to
 * HeaderClicked, pins the header and its content view, and then rebuilds the horizontal
 * constraints for all headers. HeaderClicked clears the selection and hides the content of every
 * header before selecting the clicked one. DrawRect strokes a blue line under the header strip.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AppKit;
using CoreGraphics;
using Foundation;

using MacUIControls;
using Constants = MacUIControls.Constants;
using System.Reactive.Disposables;

namespace Mac.Common
{
    public class TabbedHeaderView : BBViewLayerBacked
    {

		/// <summary>
		/// Headers are 24 tall and start 1 point from the top, so they end at 25. That is where the
		/// content views start and where the border line is drawn.
		/// </summary>
		public const int HEADER_HEIGHT = 25;

        /// <summary>
        /// Kept so the previous horizontal chain can be removed before a new one is added.
        /// </summary>
        private NSLayoutConstraint[] _headerConstraints;
		private List<HeaderView> _headers;

		public TabbedHeaderView ()
		{
			TranslatesAutoresizingMaskIntoConstraints = false;

			BackgroundColor = Constants.MUTED_BLACK;

			_headers = new List<HeaderView> ();
		}

        public void AddTab(HeaderView pHeader)
        {
			pHeader.Clicked += HeaderClicked;

            _headers.Add (pHeader);
            AddSubview (pHeader);
            ConstraintUtilities.ApplyHeightConstraint (this, pHeader, HEADER_HEIGHT-1);
            ConstraintUtilities.SetPositionFromTop (this, pHeader, 1);

            pHeader.TabView.TranslatesAutoresizingMaskIntoConstraints = false;
            AddSubview (pHeader.TabView);
            // A tab added unselected starts hidden; nothing here selects a tab automatically.
            pHeader.TabView.Hidden = !pHeader.Selected;
            ConstraintUtilities.SetPositionFromTop(this, pHeader.TabView, HEADER_HEIGHT);
            ConstraintUtilities.SetPositionFromBottom(this, pHeader.TabView);
            // Every content view gets the same frame below the strip, so they overlap and only
            // their visibility tells them apart.
            ConstraintUtilities.ApplyEqualWidthConstraint(this, pHeader.TabView, this);   

            LayoutHeaders ();
		}

        private void HeaderClicked (HeaderView pHeaderView)
		{
			foreach (HeaderView pView in _headers) {
				pView.Selected = false;
                pView.TabView.Hidden = true;
                pView.NeedsDisplay = true;
			}

			pHeaderView.Selected = true;
            pHeaderView.TabView.Hidden = false;
            pHeaderView.NeedsDisplay = true;
			NeedsDisplay = true;
        }

        private void LayoutHeaders()
        {
            // The old fixed-width chain would otherwise remain alongside the new one.
            if (_headerConstraints != null)
            {
				RemoveConstraints (_headerConstraints);
			}

            int pCount = 0;
            NSString[] pKeys = new NSString[_headers.Count];
            StringBuilder viewConstraintString = new StringBuilder();
            viewConstraintString.Append("|-10-");

            foreach (HeaderView pView in _headers)
            {
                AddSubview (pView);

                string pKey = "view" + pCount.ToString();
                pKeys[pCount] = new NSString(pKey);
                pCount++;

                CGSize pSize = DrawingUtil.StringSize(pView.TitleLabel.StringValue, pView.TitleLabel.Font);
                // The width is the measured title width cut to a whole number, plus 12. For
                // example, a title 53.7 points wide gives a 65-point header.
                float pWidth = (int)pSize.Width + 12; // 12 pixel buffer for preferrable false truncation
                // For two tabs, the string grows to "|-10-[view0(==65)]-2-[view1(==80)]-2-".
                viewConstraintString.Append("[" + pKey + "(==" + pWidth.ToString() + ")]-2-");
            }

            // LayoutHeaders runs only from AddTab after an add, so a trailing "-2-" is always
            // present. Removing it leaves the last header with no spacing to the right edge.
            viewConstraintString.Remove(viewConstraintString.Length - 3, 3); // Remove padding on last item

            NSView[] pViewArray = _headers.ToArray();
            // The keys view0, view1 and so on follow the order of _headers, so each name in the
            // format string resolves to the matching header.
            NSMutableDictionary pMetrics = NSMutableDictionary.FromObjectsAndKeys(pViewArray, pKeys);
            _headerConstraints = NSLayoutConstraint.FromVisualFormat(viewConstraintString.ToString(), 0, null, pMetrics);
            AddConstraints(_headerConstraints);
        }


        override public void DrawRect (CGRect dirtyRect)
        {
            CGContext ctx = NSGraphicsContext.CurrentContext.GraphicsPort;
            // With antialiasing off in this flipped view, the 2-point line drawn at y = 25 sits
            // exactly at the bottom of the header strip.
            ctx.SetAllowsAntialiasing(false);

            // Draw bottom border
            ctx.SetLineWidth(1);
            ctx.SetStrokeColor(Constants.JUICY_BLUE.CGColor);
            ctx.MoveTo(0, HEADER_HEIGHT);
            ctx.AddLineToPoint((nfloat)Bounds.Width, HEADER_HEIGHT);
			ctx.SetLineWidth(2);
            ctx.StrokePath();
		}

		/// <summary>
		/// Flipped so that y grows downward, which puts the y = 25 border line at the strip's
		/// bottom edge.
		/// </summary>
		public override bool IsFlipped
		{
			get
			{
				return true;
			}
		}

    }
}
