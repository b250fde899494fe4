/*
 * A color-picker panel that draws a fixed grid of swatches, outlines the one under the pointer,
 * and raises OnColorSelected when a swatch is clicked. The constructor runs Initialize, which adds
 * a mouse tracking area, fills the shared color table, works out each tile's rectangle from its
 * index, and pins a custom button along the bottom edge with Auto Layout. MouseMoved stores a
 * hot-spot rectangle that DrawRect outlines, and MouseUp reports the clicked tile's color. The
 * clear tile counts as a "no color" choice only while SupportsNoColor is true. Pressing the custom
 * button opens a color panel whose changes come back through DidChangeColor to the same event.
 */
using Foundation;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;
using System;
using Mac.Common.Application;

namespace Mac.Common.Controls
{
	public class ColorPopoverView : NSView
	{
		/// <summary>
		/// Offset in points from the view's top-left corner to the first tile, added to both x and
		/// y in GetTileBounds.
		/// </summary>
		private const float VIEW_BUFFER = 20.0f;

		#region "Data Members"

		/// <summary>
		/// Pairs a palette color with its rectangle in flipped view coordinates; DrawRect uses the
		/// list for painting and the mouse handlers use it for hit testing.
		/// </summary>
		private class ColorTile
		{
			public NSColor Color { get; set; }
			public CGRect Bounds { get; set; }
		}

		public delegate void ColorSelectedHandler(NSColor pColor);
		public event ColorSelectedHandler OnColorSelected;

		public delegate void CustomButtonHandler();
		public event CustomButtonHandler OnCustomButtonPressed;

		/// <summary>
		/// Spacing between tile origins; with 16-point tiles this leaves a 6-point gap between
		/// neighbouring swatches.
		/// </summary>
		private readonly CGSize COLOR_TILE_SELECTION_AREA = new CGSize(22, 22);
		private readonly CGSize COLOR_TILE_SIZE = new CGSize(16, 16);
		/// <summary>
		/// Static, so every instance shares it; SetupColorTable rebuilds it each time a view is
		/// constructed.
		/// </summary>
		private static NSColor[] STANDARD_COLORS;

		private const int NUMBER_OF_COLUMNS = 8;
		private const int NUMBER_OF_ROWS = 6;

		private bool m_bSupportsNoColor = false;
		private List<ColorTile> m_oTiles;
		/// <summary>
		/// Empty while the pointer is not over a selectable tile; DrawRect outlines it only when it
		/// is non-empty.
		/// </summary>
		private CGRect m_rHotSpot;

		private CustomColorButton m_oCustomButton;

		#endregion

		#region "Constructor"

		public ColorPopoverView(CGRect pRect)
			: base(pRect)
		{
			Initialize();
		}

		#endregion

		#region "Functions"

		private void Initialize()
		{
			NSTrackingAreaOptions oOptions = NSTrackingAreaOptions.ActiveAlways
				| NSTrackingAreaOptions.InVisibleRect
				| NSTrackingAreaOptions.MouseEnteredAndExited
				| NSTrackingAreaOptions.MouseMoved;

			// InVisibleRect makes AppKit track the current visible rect rather than the bounds
			// passed here, so a resize needs no new area; MouseMoved depends on this area.
			NSTrackingArea trackingArea = new NSTrackingArea(this.Bounds, oOptions, this, new NSDictionary());
			this.AddTrackingArea(trackingArea);

			// SetupColorTable must run first because BuildColorTiles walks STANDARD_COLORS.
			SetupColorTable();
			BuildColorTiles();

			SetupCustomButton();
		}

		private void SetupCustomButton()
		{
			m_oCustomButton = new CustomColorButton();
			m_oCustomButton.TranslatesAutoresizingMaskIntoConstraints = false;
			AddSubview(m_oCustomButton);

			m_oCustomButton.Activated += Custom_Activated;

			var oDictionary = NSDictionary.FromObjectAndKey(m_oCustomButton, new NSString("Button"));

			// The button is 22 points tall and sits 4 points above the bottom edge; the horizontal
			// rule insets it 18 points on each side, so its width follows the view.
			var oVerticalConstraints = NSLayoutConstraint.FromVisualFormat("V:[Button(==22)]-4-|",
				NSLayoutFormatOptions.None,
				new NSDictionary(), oDictionary);

			var oHorizontalConstraints = NSLayoutConstraint.FromVisualFormat("|-18-[Button]-18-|",
				NSLayoutFormatOptions.None,
				new NSDictionary(), oDictionary);

			this.AddConstraints(oVerticalConstraints);
			this.AddConstraints(oHorizontalConstraints);
		}

		/// <summary>
		/// Tiles are placed in row-major order by index: the 41 colors fill five rows of eight, and
		/// the clear tile at index 40 lands in row 5, column 0.
		/// </summary>
		private void BuildColorTiles()
		{
			var iTile = 0;
			m_oTiles = new List<ColorTile>();
			foreach (NSColor oColor in STANDARD_COLORS)
			{
				m_oTiles.Add(new ColorTile
				{
					Color = oColor,
					Bounds = GetTileBounds(iTile)
				});
				iTile++;
			}
		}

		private static void SetupColorTable()
		{
			STANDARD_COLORS = new NSColor[]
			{
                // Row 1
                NSColor.FromDeviceRgba(0.0f, 0.0f, 0.0f, 1.0f), 
                NSColor.FromDeviceRgba(0.6f, 0.2f, 0.0f, 1.0f), 
                NSColor.FromDeviceRgba(0.2f, 0.2f, 0.0f, 1.0f), 
                NSColor.FromDeviceRgba(0.0f, 0.2f, 0.0f, 1.0f), 
                NSColor.FromDeviceRgba(0.0f, 0.2f, 0.4f, 1.0f), 
                NSColor.FromDeviceRgba(0.0f, 0.0f, 0.5019608f, 1.0f), 
                NSColor.FromDeviceRgba(0.2f, 0.2f, 0.6f, 1.0f), 
                NSColor.FromDeviceRgba(0.2f, 0.2f, 0.2f, 1.0f),

                // Row 2
                NSColor.FromDeviceRgba(0.5019608f, 0.0f, 0.0f, 1.0f), 
                NSColor.FromDeviceRgba(1.0f, 0.4f, 0.0f, 1.0f), 
                NSColor.FromDeviceRgba(0.5019608f, 0.5019608f, 0f, 1.0f),
                NSColor.FromDeviceRgba(0.0f, 0.5019608f, 0.0f, 1.0f), 
                NSColor.FromDeviceRgba(0.0f, 0.5019608f, 0.5019608f, 1.0f), 
                NSColor.FromDeviceRgba(0.0f, 0.0f, 1.0f, 1.0f), 
                NSColor.FromDeviceRgba(0.4f, 0.4f, 0.6f, 1.0f), 
                NSColor.FromDeviceRgba(0.5019608f, 0.5019608f, 0.5019608f, 1.0f), 
                
                // Row 3
                NSColor.FromDeviceRgba(1.0f, 0.0f, 0.0f, 1.0f), 
                NSColor.FromDeviceRgba(1.0f, 0.6f, 0.0f, 1.0f),
                NSColor.FromDeviceRgba(0.6f, 0.8f, 0.0f, 1.0f),
                NSColor.FromDeviceRgba(0.2f, 0.6f, 0.4f, 1.0f),
                NSColor.FromDeviceRgba(0.2f, 0.8f, 0.8f, 1.0f), 
                NSColor.FromDeviceRgba(0.2f, 0.4f, 1.0f, 1.0f),
                NSColor.FromDeviceRgba(0.5019608f, 0.0f, 0.5019608f, 1.0f), 
                NSColor.FromDeviceRgba(0.6f, 0.6f, 0.6f, 1.0f), 
                
                // Row 4
                NSColor.FromDeviceRgba(1.0f, 0.0f, 1.0f, 1.0f), 
                NSColor.FromDeviceRgba(1.0f, 0.8f, 0.0f, 1.0f), 
                NSColor.FromDeviceRgba(1.0f, 1.0f, 0.0f, 1.0f),
                NSColor.FromDeviceRgba(0.0f, 1.0f, 0.0f, 1.0f),
                NSColor.FromDeviceRgba(0.0f, 1.0f, 1.0f, 1.0f),
                NSColor.FromDeviceRgba(0.0f, 0.8f, 1.0f, 1.0f),
                NSColor.FromDeviceRgba(0.6f, 0.2f, 0.4f, 1.0f),
                NSColor.FromDeviceRgba(0.7529412f, 0.7529412f, 0.7529412f, 1.0f), 
                
                // Row 5
                NSColor.FromDeviceRgba(1.0f, 0.6f, 0.8f, 1.0f),
                NSColor.FromDeviceRgba(1.0f, 0.8f, 0.6f, 1.0f),
                NSColor.FromDeviceRgba(1.0f, 1.0f, 0.6f, 1.0f),
                NSColor.FromDeviceRgba(0.8f, 1.0f, 0.8f, 1.0f),
                NSColor.FromDeviceRgba(0.8f, 1.0f, 1.0f, 1.0f), 
                NSColor.FromDeviceRgba(0.6f, 0.8f, 1.0f, 1.0f),
                NSColor.FromDeviceRgba(0.8f, 0.6f, 1.0f, 1.0f),
                NSColor.FromDeviceRgba(1.0f, 1.0f, 1.0f, 1.0f),
                
                // Row 6
                NSColor.Clear, 
			};
		}

		/// <summary>
		/// Listeners are told first, then the panel's target and action are pointed at this view so
		/// its color changes reach DidChangeColor.
		/// </summary>
		private void Custom_Activated(object sender, EventArgs e)
		{
			if (OnCustomButtonPressed != null)
			{
				OnCustomButtonPressed();
			}

			NSColorPanel oColorPanel = AApplicationMac.GetColorPanel(this.SupportsNoColor);
			oColorPanel.SetAction(new ObjCRuntime.Selector("didChangeColor:"));
			oColorPanel.SetTarget(this);

			oColorPanel.Mode = NSColorPanelMode.ColorList;

			oColorPanel.MakeKeyAndOrderFront(this);
		}

		/// <summary>
		/// The exported name must match the selector set in Custom_Activated; the panel sends it on
		/// each change, so OnColorSelected can fire many times per session.
		/// </summary>
		[Export("didChangeColor:")]
		private void DidChangeColor(NSColorPanel sender)
		{
			if (OnColorSelected != null)
			{
				OnColorSelected(sender.Color);
			}
		}

		#endregion

		#region "Properties"

		public bool SupportsNoColor
		{
			get
			{
				return m_bSupportsNoColor;
			}
			set
			{
				m_bSupportsNoColor = value;
				// Redraw because the clear tile is painted differently depending on this flag.
				this.NeedsDisplay = true;
			}
		}

		/// <summary>
		/// Flipped coordinates put y = 0 at the top, so row 0 from GetTileBounds appears at the top
		/// of the view.
		/// </summary>
		public override bool IsFlipped
		{
			get
			{
				return true;
			}
		}

		#endregion

		#region "Event Handlers"

		public override void MouseMoved(NSEvent theEvent)
		{
			base.MouseMoved(theEvent);

			CGPoint pngsLocation = theEvent.LocationInWindow;
			CGPoint pointLocation = this.ConvertPointFromView(pngsLocation, null);

			// Tiles do not overlap, so at most one matches; points in the gaps or margins give
			// null.
			var colorTile = m_oTiles.Find(tile => { return tile.Bounds.Contains(pointLocation); });
			if (colorTile != null)
			{
				// Returning here leaves m_rHotSpot unchanged, so an earlier highlight stays on
				// screen.
				if (colorTile.Color == NSColor.Clear && !this.SupportsNoColor)
				{
					return;
				}

				m_rHotSpot = colorTile.Bounds;
				// Growing by 1 point on each side turns a 16x16 tile into an 18x18 outline just
				// around it.
				m_rHotSpot.Inflate(new CGSize(1, 1));
				this.NeedsDisplay = true;
			}
			else
			{
				m_rHotSpot = CGRect.Empty;
				this.NeedsDisplay = true;
			}
		}

		public override void MouseUp(NSEvent theEvent)
		{
			base.MouseUp(theEvent);

			CGPoint pngsLocation = theEvent.LocationInWindow;
			CGPoint pointLocation = this.ConvertPointFromView(pngsLocation, null);

			var colorTile = m_oTiles.Find(tile => { return tile.Bounds.Contains(pointLocation); });
			if (colorTile != null)
			{
				// The clear tile cannot be picked unless "no color" is supported.
				if (colorTile.Color == NSColor.Clear && !this.SupportsNoColor)
				{
					return;
				}

				this.FireSelectionEvent(colorTile);
			}
		}

		private void FireSelectionEvent(ColorTile pTile)
		{
			if (pTile != null)
			{
				if (OnColorSelected != null)
				{
					OnColorSelected(pTile.Color);
				}
			}
		}

		#endregion

		private CGRect GetTileBounds(int i)
		{
			// Example: i = 10 gives column 2, row 1, so x = 2 * 22 + 20 = 64, y = 1 * 22 + 20 =
			// 42, size 16x16.
			int iColumnNumber = i % NUMBER_OF_COLUMNS;
			int iRowNumber = i / NUMBER_OF_COLUMNS;

			return new CGRect(iColumnNumber * COLOR_TILE_SELECTION_AREA.Width + VIEW_BUFFER,
				iRowNumber * COLOR_TILE_SELECTION_AREA.Height + VIEW_BUFFER, COLOR_TILE_SIZE.Width,
				COLOR_TILE_SIZE.Height);
		}

		#region "Drawing"

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);

			// GraphicsPort is the CoreGraphics context used for all fills and strokes below.
			var context = NSGraphicsContext.CurrentContext.GraphicsPort;

			Constants.DARK_GREY.SetFill();
			context.FillRect(this.Bounds);

			foreach (var m_oTile in m_oTiles)
			{
				// The "no color" tile is drawn as a white square with a 3-point red border.
				if (m_oTile.Color == NSColor.Clear && this.SupportsNoColor)
				{
					context.SetLineWidth(3);
					NSColor.Red.SetStroke();
					NSColor.White.SetFill();
					context.FillRect(m_oTile.Bounds);
					context.StrokeRect(m_oTile.Bounds);

					// In flipped coordinates Bottom is the larger y, so this red diagonal runs
					// from bottom-left to top-right.
					context.MoveTo(m_oTile.Bounds.X, m_oTile.Bounds.Bottom);
					context.AddLineToPoint(m_oTile.Bounds.Right, m_oTile.Bounds.Top);
					context.StrokePath();
				}
				else
				{
					// Without "no color" support the clear tile falls through to here and is
					// filled with the clear color.
					m_oTile.Color.SetFill();
					context.FillRect(m_oTile.Bounds);
				}

				// The hot spot is stroked in a 2-point blue line over the swatch it surrounds.
				if (!m_rHotSpot.IsEmpty)
				{
					context.SetLineWidth(2);
					Constants.JUICY_BLUE.SetStroke();
					context.StrokeRect(m_rHotSpot);
				}
			}
		}

		#endregion
	}
}
