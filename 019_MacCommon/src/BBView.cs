/*
 * A view that paints its own background in DrawRect, either as a gradient from CommonUtilities or
 * as a flat fill of BackgroundColor, depending on HasGradient.
 */
using AppKit;
using CoreGraphics;
using Mac.Common.Util;
using Mirilix.Foundation.Core.DockTabs;

namespace Mac.Common
{
	public class BBView : NSView
	{
		/*****************************************************************/
		#region Members
		/*****************************************************************/

		#endregion // Members

		/*****************************************************************/
		#region Properties
		/*****************************************************************/
        public bool HasGradient { get; set; }

	    NSColor m_oBackgroundColor;
		public NSColor BackgroundColor
	    {
            get
            {
                return m_oBackgroundColor;
            }
	        set
	        {
	            m_oBackgroundColor = value;
                // Marking the view dirty makes AppKit call DrawRect again, so a colour change
                // appears without the caller asking for a redraw.
                NeedsDisplay = true;
	        }
	    }

        public DockTabStyle Dock { get; set; }
		#endregion // Properties

		/*****************************************************************/
		#region Construction
		/*****************************************************************/

		public BBView (CGRect pFrame) : base(pFrame)
		{

		}
		#endregion // Construction

		/*****************************************************************/
		#region Overrides
		/*****************************************************************/
	    public override void DrawRect (CGRect dirtyRect)
		{
			// Get graphics context from current NSView.
			CGContext lContext = NSGraphicsContext.CurrentContext.GraphicsPort;
            // The gradient takes priority: while HasGradient is true, BackgroundColor is not read
            // at all.
            if (HasGradient)
                CommonUtilities.DrawViewGradient(lContext, dirtyRect);
            else
            {
                BackgroundColor.SetFill();
                // Fills the whole Bounds rather than only dirtyRect, so the flat path repaints the
                // entire view on every draw, while the gradient path is given just the dirty area.
                lContext.FillRect(Bounds);
            }
		}
		#endregion // Overrides
	}
}
