/*
 * Adds a filter drop-down to the markup table's column headers. A click within 20 points of a
 * header's right edge opens a menu instead of the normal header handling. This only applies while
 * a document is active and filtering is enabled for it. The menu lists an "All" entry, then one
 * entry per annotation the column can filter by. Entries are text for columns that draw text and a
 * rendered 40-by-20 header image otherwise. Choosing an entry calls back into the table's markup
 * list with the column and the annotation.
 */
using System;
using System.Collections.Generic;
using Mirilix.Apple.PDF;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using PlatformCommon;
using AppKit;
using CoreGraphics;
using Foundation;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.Core.Graphics;



namespace Mac.Common
{
	public class MarkupTableHeaderView : NSTableHeaderView
	{
		private MarkupListTable MarkupTable => TableView as MarkupListTable;

		public MarkupTableHeaderView()
		{
		}

		public override void MouseDown(NSEvent theEvent)
		{
			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{
				var info = MarkupTable.MarkupList.GetMarkupFilterInfo(AApplicationBase.Core.ActiveDocumentContext);
				if (info.FilteringEnabled)
				{
					// The point is converted from window coordinates to this view's coordinates
					// before the hit test.
					if (!ClickedFilterDropDown(ConvertPointFromView(theEvent.LocationInWindow, null)))
					{
						base.MouseDown(theEvent);
					}
				}
				else
				{
					base.MouseDown(theEvent);
				}
			}
			else
			{
				base.MouseDown(theEvent);
			}
		}

		private bool ClickedFilterDropDown(CGPoint pPoint)
		{
			// GetColumn returns -1 when no column is under the point.
			nint x = GetColumn(pPoint);
			if (x > -1)
			{
				var rect = GetHeaderRect(x);
				// The distance from the click to the header's right edge is measured. With a
				// header at X 100 and width 80, a click at x 165 gives 15 and opens the menu,
				// while x 150 gives 30 and falls through to base.
				if (rect.Width + rect.X - pPoint.X < 20)
				{
					ShowFilterDropDown(rect, x);
					return true;
				}
			}

			return false;
		}

		private void ShowFilterDropDown(CGRect pHeaderRect, nint pColumnIndex)
		{
			TableColumn tableColumn = TableView.TableColumns()[(long)pColumnIndex] as TableColumn;
            List<AnnotationMarkup> annotations = AApplicationBase.Core.MarkupList.GetFilterAnnotations(tableColumn.MarkupColumn);

            var menuWindow = Redline.Factory.GetMenuWindow(string.Empty);
            // The "All" entry is always added first, ahead of the per-annotation entries.
            menuWindow.BBMenu.AddMenuItem(Redline.Factory.GetMenuItem($"[{Mirilix.Apple.Resources.Resources.StrAll}]", 
				                                              string.Empty, null, (sender, e) =>
			{
                MarkupTable.MarkupList.AllFilterItemSelected(tableColumn.MarkupColumn);
			}));

            foreach (var markup in annotations)
            {
                var annotation = AApplicationBase.Core.MarkupList.GetAnnotationOrGroupNode(markup);
                if (tableColumn.MarkupColumn.DrawsText)
                {
                    menuWindow.BBMenu.AddMenuItem(Redline.Factory.GetMenuItem(tableColumn.MarkupColumn.GetStringValueForSorting(annotation), 
					              string.Empty, null, (sender, e) =>
                {
                    MarkupTable.MarkupList.AnnotationFilterSelected(tableColumn.MarkupColumn, markup);
                }));
                }
                else
                {
                    // Columns that do not draw text show a picture of their header for this
                    // annotation in place of a label.
                    var menuItem = new Menu.NativeImageMenuItem(GetMenuImage(40f, tableColumn.MarkupColumn, annotation), 
					    (_, __) => MarkupTable.MarkupList.AnnotationFilterSelected(tableColumn.MarkupColumn, markup));

                    menuWindow.BBMenu.AddMenuItem(menuItem);
                }
            }

            menuWindow.BBMenu.Show(pHeaderRect.ToBBRectF(), this);
		}

		private NSImage GetMenuImage(float pWidth, AMarkupColumn pColumn, IAnnotationNode pAnnotation)
		{
			const int height = 20;

			IPDFGraphicsFactory graphicsFactory = Mirilix.PDF.Dependencies.PDFFactory.Worker.CreatePDFGraphicsFactory();
			var context = new PDFGraphicsCG(graphicsFactory, (CGContext)null);

			// The 8 and width-times-4 arguments, with the device RGB color space, size the bitmap
			// at four bytes per pixel. For the 40-point menu images that is 160 bytes per row.
			context.CreateBackgroundGraphics((int)pWidth, height, 8, (int)pWidth * 4, CGColorSpace.CreateDeviceRGB());

			APDFGraphics graphics = context;
			// Flipping y and then shifting by the height maps the top-down header drawing into the
			// bitmap's bottom-up space.
			graphics.ScaleTransform(1, -1);
			graphics.TranslateTransform(0, -height);

			pColumn.DrawHeader(graphics, pAnnotation, new BBRectangleF(0, 0, pWidth, height), string.Empty);

			// The raw graphics must be the bitmap context created above for ToImage to work.
			var imageRef = (graphics.RawGraphics as CGBitmapContext).ToImage();
			return new NSImage(imageRef, new CGSize(pWidth, height));
		}
	}
}
