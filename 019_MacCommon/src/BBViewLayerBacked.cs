using AppKit;
using Mirilix.Foundation.Core.DockTabs;
using CoreGraphics;
using Foundation;
using MacUIControls;

/*
 The BBViewLayerBacked class is a specific class that allows Views to be guaranteed to be Layer Backed.
 */
namespace Mac.Common
{
	public class BBViewLayerBacked : NSView
	{
		public BBViewLayerBacked (CGRect pFrame) : base (pFrame)
		{
			// WantsLayer is set before anything touches Layer, because the BackgroundColor setter
			// writes straight to this.Layer.
			this.WantsLayer = true;
			this.BackgroundColor = null;
		}

		public BBViewLayerBacked () : base ()
		{
			this.WantsLayer = true;
		}

		private NSColor m_oBackgroundColor;

		public NSColor BackgroundColor
		{
			get{return m_oBackgroundColor; }
			set{ m_oBackgroundColor = value;

				// A null colour is stored but leaves the layer's existing background as it is.
				if (null != m_oBackgroundColor)
				{
					this.Layer.BackgroundColor = m_oBackgroundColor.CGColor;

				}
			}
		}

		// Sometimes we need to check the Style of a View when moved between
		// left and right docks
		public DockTabStyle Dock{ get; set; }
		
		/// <summary>
		/// Returning true lets the first click in an inactive window reach this view, so a slider
		/// can be dragged without activating the window first.
		/// </summary>
		public override bool AcceptsFirstMouse (NSEvent theEvent)
		{
			return true;
		}
	}
}
