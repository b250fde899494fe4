/*
 * Lets the user resize a page's art box by dragging one of four corner handles drawn just outside
 * it on the canvas. A left press on a handle records which corner is held and the pointer's offset
 * from the real corner. Left-drag moves then rebuild a preview box from the grid-snapped corner
 * and the opposite corner, which stays fixed. Left release writes that box to the page inside a
 * document transaction and ends the drag. ProcessPaint draws the preview or stored box, a size
 * label, shading between crop and art box, and the handles. _artBoxEditIndex, -1 when idle, is the
 * state these calls share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Util;
using ValviDor.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Core.Framework.View.Input
{
	public class ArtBoxEditHelper
	{
		/// <summary>
		/// Held corner in RectangleFToPointFArray order, or -1 when no drag is active.
		/// ProcessMouseUpLeft and ProcessMouseMoveLeft do nothing while it is below 0, and
		/// ProcessPaint switches to _tempArtBox while it is 0 or more.
		/// </summary>
		private int _artBoxEditIndex;
		private BBRectangleF _tempArtBox;
		/// <summary>
		/// Screen vector from the real corner to the pointer at press time. Later handlers subtract
		/// it so the box corner, not the handle, follows the pointer.
		/// </summary>
		private BBPointF _mouseDownArtBoxOffset;
		private AFontItem _cachedFont;

		private readonly IAppUnitConverter _unitConverter;
		private readonly IGridSnapper _gridSnapper;

		public ArtBoxEditHelper( IAppUnitConverter pConverter, IGridSnapper pGridSnapper )
		{
			if( pConverter == null || pGridSnapper == null)
			{
				// Both dependencies are required. The exception carries no parameter name.
				throw new ArgumentNullException();
			}

			_artBoxEditIndex = -1;
			_tempArtBox = BBRectangleF.Empty;
			_mouseDownArtBoxOffset = BBPointF.Empty;

			_unitConverter = pConverter;
			_gridSnapper = pGridSnapper;

			InitFont( pConverter );
		}

		/// <summary>
		/// Starts from Helvetica. For each distinct character in the joined names of every UnitsEnu
		/// value, it lets the font cache swap in a better font, each check starting from the font
		/// picked so far. HashSet iteration order is unspecified, so with several swaps the final
		/// font can depend on it.
		/// </summary>
		private void InitFont( IAppUnitConverter pConverter )
		{
			var fontCache = PDFFactory.Worker.GetFontCache();
			var unitsString = new StringBuilder();
			foreach( UnitsEnu val in Enum.GetValues( typeof( UnitsEnu ) ) )
			{
				unitsString.Append( pConverter.GetApplicationUnitName( val ) );
			}

			var found = fontCache.Helvetica;
			var uniqueChars = new HashSet<char>( unitsString.ToString() );
			foreach( var c in uniqueChars )
			{
				if( fontCache.TryFindBetterFont( found, c, out var newFound ) )
				{
					found = newFound;
				}
			}

			_cachedFont = found;
		}

		/// <summary>
		/// Returns true if event was handled, false otherwise.
		/// </summary>
		public bool ProcessMouseDownLeft( IDocumentCanvasCore pDocCanvas, BBPointF pPt )
		{
			if( pDocCanvas?.DocumentContext?.ActivePage?.ArtBox == null )
			{
				return false;
			}

			var page = pDocCanvas.DocumentContext.ActivePage;

			var artBox = page.ArtBox;
			var artRectScreen = pDocCanvas.PDFToScreen( artBox );
			// Handles sit on the art box inflated by twice the display radius in screen pixels.
			// Mapping the inflated box back to PDF lets its corners pair by index with the real
			// corners, since both arrays come from RectangleFToPointFArray.
			artRectScreen.Inflate( ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2 ); // Add I inflate  to make it easier to streatch this box
			var screenRectPDF = pDocCanvas.ScreenToPDF( artRectScreen );
			var oldArtBoxPointsPDF = artBox.RectangleFToPointFArray();
			var screenPointsPDF = screenRectPDF.RectangleFToPointFArray();
			for( var i = 0; i < oldArtBoxPointsPDF.Length; i++ )
			{
				var pt = pDocCanvas.PDFToScreen( screenPointsPDF[i] );
				// The hit square is 2 × selection radius wide and centred on each handle. The
				// first corner that contains the pointer wins, so overlapping handles on a tiny
				// box favour the lower index.
				if( new BBRectangleF( pt.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS, pt.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2, ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 ).Contains( pPt ) )
				{
					// Hit Here!
					var oldArtBoxPointsScreen = pDocCanvas.PDFToScreen( oldArtBoxPointsPDF[i] );
					// Measured to the real corner, not the handle. With the press at (93,91) and
					// the real corner at (100,100), the offset is (-7,-9), so moving the pointer
					// to (143,141) later places the corner at (150,150).
					_mouseDownArtBoxOffset = new BBPointF( pPt.X - oldArtBoxPointsScreen.X, pPt.Y - oldArtBoxPointsScreen.Y );
					_artBoxEditIndex = i;
					// The preview starts equal to the current art box, so a paint before the first
					// move shows no change.
					_tempArtBox = new BBRectangleF( page.ArtBox.X, page.ArtBox.Y, page.ArtBox.Width, page.ArtBox.Height );
					return true;
				}
			}

			// Didn't hit artBox Here
			_artBoxEditIndex = -1;
			return false;
		}

		/// <summary>
		/// Hover test only: it needs no active drag and changes no state. Its hit square is 2 px
		/// wider on each side than the press test, and it checks the inflated screen corners
		/// directly without a round trip through PDF space.
		/// </summary>
		public bool ProcessMouseMove( IDocumentCanvasCore pDocCanvas, BBPointF pPt )
		{
			if( pDocCanvas?.DocumentContext?.ActivePage?.ArtBox == null )
			{
				return false;
			}

			var page = pDocCanvas.DocumentContext.ActivePage;

			var artBox = page.ArtBox;

			var artRectScreen = pDocCanvas.PDFToScreen( artBox );
			artRectScreen.Inflate( ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2 ); // Add I inflate  to make it easier to streatch this box
			// These corners are in screen units; they are compared directly with
			// the screen point.
			var artScreenPoints = artRectScreen.RectangleFToPointFArray();
			foreach( var artScreenPoint in artScreenPoints )
			{
				if( new BBRectangleF( artScreenPoint.X - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2,
									 artScreenPoint.Y - ControlPoint.CONTROL_POINT_SELECTION_RADIUS - 2,
									 ( ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 ) + 4,
									 ( ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2 ) + 4 ).Contains( pPt ) )
				{
					// Hit Here!
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// pPt is a BBPoint here, while the press and drag handlers take BBPointF.
		/// </summary>
		public bool ProcessMouseUpLeft( IDocumentCanvasCore pDocCanvas, BBPoint pPt )
		{
			if( pDocCanvas?.DocumentContext?.ActivePage?.ArtBox == null || _artBoxEditIndex < 0 )
			{
				return false;
			}

			var page = pDocCanvas.DocumentContext.ActivePage;

			//Actually set the ArtBox for the page
			var artBox = page.ArtBox;
			var points = artBox.RectangleFToPointFArray();
			// Removes the press offset, then converts the result to PDF and snaps it to the grid.
			var curPointScreen = new BBPointF( pPt.X - _mouseDownArtBoxOffset.X, pPt.Y - _mouseDownArtBoxOffset.Y );
			var curPointSnapPDF = _gridSnapper.GetGridSnapPointPDF( pDocCanvas, pDocCanvas.ScreenToPDF( curPointScreen ) );

			BBPointF oppositeCorner;
			// The anchor is the corner two places on, (i + 2) mod 4. It stays fixed for the whole
			// drag because page.ArtBox changes only at the commit below. An unexpected index falls
			// to default and anchors at points[2], as for 0.
			switch( _artBoxEditIndex )
			{
			case 0:
			default:
				oppositeCorner = points[2];
				break;

			case 1:
				oppositeCorner = points[3];
				break;

			case 2:
				oppositeCorner = points[0];
				break;

			case 3:
				oppositeCorner = points[1];
				break;
			}

			// With anchor (100,100) and snapped point (50,300), the bounding box is X 50, Y 100,
			// width 50, height 200, so dragging past the anchor flips sides instead of giving a
			// negative size. Intersecting with MediaBox keeps the box on the page.
			var newArtBox = GraphicUtil.FindBoundingBoxPoints( new BBPointF[] { curPointSnapPDF, oppositeCorner } );
			newArtBox.Intersect( page.MediaBox );
			// A box clipped away or collapsed to a line leaves the page as it was, but the drag
			// still ends below.
			if( ( newArtBox.Width > 0 ) && ( newArtBox.Height > 0 ) )
			{
				// TransactionEnd sits in finally, so the transaction is closed even when
				// UpdatePageSetup throws.
				try
				{
					page.Document.TransactionStart( Mirilix.Core.Framework.Properties.Resources.StrResizeStamp, DocTransRebuildEnum.NoRebuild );

					// Only the art box argument is new. MediaBox, CropBox, TrimBox and BleedBox
					// are passed back as read.
					page.UpdatePageSetup( page.MediaBox, page.CropBox, page.TrimBox, page.BleedBox, newArtBox, 1, 0, BBPointF.Empty, false );
				}
				finally
				{
					page.Document.TransactionEnd();
				}
			}

			// Runs whether or not the page changed, so the next paint falls back to the stored
			// ArtBox.
			_artBoxEditIndex = -1;
			_tempArtBox = BBRectangleF.Empty;
			return true;
		}

		/// <summary>
		/// Returns true if event was handled, false otherwise.
		/// </summary>
		public bool ProcessMouseMoveLeft( IDocumentCanvasCore pDocCanvas, BBPointF pPt )
		{
			if( pDocCanvas?.DocumentContext?.ActivePage?.ArtBox == null || _artBoxEditIndex < 0 )
			{
				return false;
			}

			var page = pDocCanvas.DocumentContext.ActivePage;

			var artBox = page.ArtBox;
			var points = artBox.RectangleFToPointFArray();
			// Repeats the ProcessMouseUpLeft geometry step for step so the preview matches what
			// release commits; change both together. Unlike release, it doesn't check for positive
			// size and doesn't touch the page.
			var curPointScreen = new BBPointF( pPt.X - _mouseDownArtBoxOffset.X, pPt.Y - _mouseDownArtBoxOffset.Y );
			var curPointSnapPDF = _gridSnapper.GetGridSnapPointPDF( pDocCanvas, pDocCanvas.ScreenToPDF( curPointScreen ) );

			BBPointF oppositeCorner;
			switch( _artBoxEditIndex )
			{
			case 0:
			default:
				oppositeCorner = points[2];
				break;

			case 1:
				oppositeCorner = points[3];
				break;

			case 2:
				oppositeCorner = points[0];
				break;

			case 3:
				oppositeCorner = points[1];
				break;
			}

			var pts = new BBPointF[]{ curPointSnapPDF, oppositeCorner };
			_tempArtBox = GraphicUtil.FindBoundingBoxPoints( pts );
			_tempArtBox.Intersect( page.MediaBox );

			return true;
		}

		public void ProcessPaint( IDocumentCanvasCore pDocCanvas, APDFGraphics pGraphics, bool pIsDisabledStyle )
		{
			var page = pDocCanvas.DocumentContext.ActivePage;
			if( page == null )
			{
				return;
			}

			// Both rectangles are rounded to whole screen pixels before the comparison below. An
			// art box within rounding of the crop box counts as equal and gets no label and no
			// shading.
			var cropRectScreen = BBRectangle.Round( pDocCanvas.PDFToScreen( page.CropBox ) );

			var artBox = page.ArtBox;

			if( _artBoxEditIndex >= 0 )
			{
				artBox = _tempArtBox;
			}
			BBRectangleF artScreenRect = BBRectangle.Round( pDocCanvas.PDFToScreen( artBox ) );

			if( GraphicUtil.ComparePoints( cropRectScreen.Location, artScreenRect.Location ) == false || GraphicUtil.CompareSize( cropRectScreen.Size, artScreenRect.Size ) == false )
			{
				// Converts the size from points to application units and formats it with two
				// decimals each, as in "8.25 x 10.50 " followed by the unit name.
				var realWidth = _unitConverter.ConvertPointsToUnits( artBox.Width );
				var realHeight = _unitConverter.ConvertPointsToUnits( artBox.Height );
				var artBoxSize = new StringBuilder();
				artBoxSize.Append( realWidth.ToString( "0.00" ) );
				artBoxSize.Append( " x " );
				artBoxSize.Append( realHeight.ToString( "0.00" ) );
				artBoxSize.Append( " " );
				artBoxSize.Append( _unitConverter.ApplicationUnitsName );

				// The transform is saved and restored around the label, so the shading, border and
				// handles below aren't drawn under its translate and 10× scale.
				var oldPageMatrix = pGraphics.Transform;

				pGraphics.TranslateTransform( artScreenRect.X + 8f, artScreenRect.Y - 10f );
				pGraphics.ScaleTransform( 10f, 10f );
				FontRenderer.DrawString( pGraphics, _cachedFont.Font, pGraphics.CreateBrush( PDFColors.Black ), artBoxSize.ToString(), 10 );
				pGraphics.Transform = oldPageMatrix;

				using( var artAreaPath = pGraphics.CreateGraphicsPath() )
				{
					// With Alternate fill, only areas covered by exactly one of the two rectangles
					// are filled. The half-transparent gray therefore lands between crop box and
					// art box, not inside the art box.
					artAreaPath.AddRectangle( cropRectScreen );
					artAreaPath.AddRectangle( artScreenRect );
					artAreaPath.FillMode = PDFFillMode.Alternate;
					// Smoothing is raised only for this fill and restored after it.
					var previousSmoothingMode = pGraphics.SmoothingMode;
					pGraphics.SmoothingMode = PDFSmoothingMode.HighQuality;
					using( var artAreaBrush = pGraphics.CreateBrush( BBColor.FromArgb( 128, BBColor.LightGray ) ) )
					{
						pGraphics.FillPath( artAreaBrush, artAreaPath );
					}
					pGraphics.SmoothingMode = previousSmoothingMode;
				}
			}

			using( var artAreaBorderPen = pGraphics.CreatePen( BBColor.FromArgb( 192, 128, 128, 255 ), 1f ) )
			{
				artAreaBorderPen.DashPattern = new float[] { 3f, 2f };
				pGraphics.DrawRectangle( artAreaBorderPen, artScreenRect );
			}

			// Uses the same inflation as the hit tests, so handles appear where
			// ProcessMouseDownLeft and ProcessMouseMove look for them. Each drawn square is 2 ×
			// display radius wide, while the press hit square is 2 × selection radius wide.
			artScreenRect.Inflate( ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2, ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2 ); // Add I inflate  to make it easier to streatch this box
			var artScreenPoints = artScreenRect.RectangleFToPointFArray();

			using( var fillBrush = pGraphics.CreateBrush( BBColor.FromArgb( 192, 128, 128, 128 ) ) )
			using( var enabledBrush = pGraphics.CreateBrush( BBColor.FromArgb( 192, 0, 0, 255 ) ) )
			using( var borderPen = pGraphics.CreatePen( BBColor.FromArgb( 192, 0, 0, 0 ), 1f ) )
			{
				foreach( var artScreenPoint in artScreenPoints )
				{
					var newRect = new BBRectangleF( artScreenPoint.X - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS,
													artScreenPoint.Y - ControlPoint.CONTROL_POINT_DISPLAY_RADIUS,
													ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2,
													ControlPoint.CONTROL_POINT_DISPLAY_RADIUS * 2
													);

					// Disabled style swaps the blue fill for gray. The black border is drawn in
					// both cases.
					if( pIsDisabledStyle )
					{
						pGraphics.FillRectangle( fillBrush, newRect );
					}
					else
					{
						pGraphics.FillRectangle( enabledBrush, newRect );
					}

					pGraphics.DrawRectangle( borderPen, newRect );
				}
			}
		}
	}
}
