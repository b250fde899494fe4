/*
 * Lays every page of the active document out as a vertical strip of equal-height slots, each the
 * size of the current print operation's imageable area, and draws the PDF page that falls in each
 * slot. KnowsPageRange sets the frame to page count times slot height and reports the range,
 * RectForPage gives AppKit the slot for a page number, and DrawRect turns the slot's Y back into a
 * page index. It then renders that page with a print graphics object, using the scale, rotation
 * and translation from the page adjuster. An optional selected window fits only that rectangle to
 * the paper, and a page index limits output to that one slot. The size helpers read
 * NSPrintOperation.CurrentOperation, so these overrides work only while a print operation runs.
 */
using AppKit;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics.Rendering;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using ValviDor.ViewModel.Core.Interfaces;
using CoreGraphics;
using Foundation;
using System;
using PlatAppMac = Mac.Common.Application.AApplicationMac;

namespace Mac.Common
{
    /// <summary>
    /// Custom NSView for displaying PDF as it would appear when printed/exported
    /// </summary>
    public class PrintView : NSView
    {
        #region Variables

        private readonly IPDFGraphicsFactory m_pdfGraphicsFactory;
        private readonly IPrintConfigurationViewModel _printConfig;
        private readonly IPrintPageAdjuster _interactor;
        private readonly IAppUnitConverter _unitConverter;
        /// <summary>
        /// Empty means whole pages are fitted to the paper; otherwise this rectangle, in the same
        /// units as the page size and offsets, is fitted instead.
        /// </summary>
        private readonly BBRectangleF _selectedWindow;
        /// <summary>
        /// When set, KnowsPageRange reports one page and RectForPage always returns this page's
        /// slot.
        /// </summary>
        private readonly uint? _selectedPageIndex;

        #endregion

        #region Constructor

        /// <summary>
        /// Whole-document printing uses an empty window and no page index.
        /// </summary>
        public PrintView (IPrintConfigurationViewModel pConfig, IPrintPageAdjuster pInteractor, IAppUnitConverter pConverter) : this(pConfig, pInteractor, pConverter, BBRectangleF.Empty, null) { }

        public PrintView (IPrintConfigurationViewModel pConfig, IPrintPageAdjuster pInteractor, IAppUnitConverter pConverter, BBRectangleF pSelectedWindow, uint? pSelectedPageIndex)
        {
            WantsLayer = true;
            _printConfig = pConfig;
            _interactor = pInteractor;
            m_pdfGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
            _unitConverter = pConverter;
            _selectedWindow = pSelectedWindow;
            _selectedPageIndex = pSelectedPageIndex;
        }

        #endregion

        #region NSView Overrides
        
        /// <summary>
        /// Flipped so that Y grows downward, matching the strip where page index n starts at n
        /// times the page height.
        /// </summary>
        public override bool IsFlipped
        {
            get { return true; }
        }

        /// <summary>
        /// Draws the page to be printed based on the passed dirtyRect
        /// </summary>
        /// <param name="dirtyRect">The rectangle to be drawn</param>
        public override void DrawRect(CGRect dirtyRect)
        {
            var doc = PlatAppMac.Core.ActiveDocument;

            // The exact height is used for the page index and the slot offset, while the rounded
            // integer sizes go to the adjuster as the target paper size.
            var exactPageHeight = GetPrintHeight();
            var pageHeight = (int) Math.Round(exactPageHeight);
            var pageWidth = (int) Math.Round(GetPrintWidth());

            // Example: an imageable height of 720 and a dirty rect at Y 1440 give page index 2;
            // rounding absorbs small float drift in the slot origin.
            var pageNumber = (int) Math.Round(dirtyRect.Y / exactPageHeight);
            var page = doc.DocCatalog.Pages[pageNumber];

            var graphics = m_pdfGraphicsFactory.CreatePDFGraphics(null, APDFGraphicsType.Print);

            PrintPageMetrics metrics;

            if (_selectedWindow.IsEmpty)
            {
                // With no window, the full page size is fitted to the printable area.
                metrics = _interactor.GetAdjustedPrintPageMetrics(_printConfig, page.Width, page.Height, pageWidth, pageHeight);
            }
            else
            {
                // A quarter or three-quarter turn, including values like 450 that reduce to 90,
                // swaps the window's width and height before fitting.
                var isPageRotated = page.Rotate % 360 == 90 || page.Rotate % 360 == 270;
                var inputWidth = isPageRotated ? _selectedWindow.Height : _selectedWindow.Width;
                var inputHeight = isPageRotated ? _selectedWindow.Width : _selectedWindow.Height;

                metrics = _interactor.GetAdjustedPrintPageMetrics(_printConfig, inputWidth, inputHeight, pageWidth, pageHeight);

                // The page size and offset are read along the same swapped axes as the window.
                var pageWidthToZoomedViewWidth = isPageRotated ? page.Height : page.Width;
                var pageHeightToZoomedViewHeight = isPageRotated ? page.Width : page.Height;
                var pageOffsetX = isPageRotated ? page.PageOffset.Y : page.PageOffset.X;
                var pageOffsetY = isPageRotated ? page.PageOffset.X : page.PageOffset.Y;
                // The print rotation plus the page's own rotation decides which corner of the
                // window is moved to the origin; for example, 90 plus 270 gives 0.
                var inputRotation = (metrics.Rotation + (page.Rotate)) % 360;

                // Each branch shifts the drawing by the window's corner, scaled by metrics.Scale,
                // and subtracts the page width or height where that axis is reversed; a combined
                // rotation other than 0, 90, 180 or 270 applies no window shift.
                if (inputRotation == 0)
                {
                    graphics.TranslateTransform(
                        (-_selectedWindow.X + pageOffsetX) * metrics.Scale,
                        (-pageHeightToZoomedViewHeight + _selectedWindow.Y - pageOffsetY + _selectedWindow.Height) * metrics.Scale);
                }
                else if (inputRotation == 90)
                {
                    graphics.TranslateTransform(
                        (-_selectedWindow.Y + pageOffsetY) * metrics.Scale,
                        (-_selectedWindow.X + pageOffsetX) * metrics.Scale);
                }
                else if (inputRotation == 180)
                {
                    graphics.TranslateTransform(
                        (-pageWidthToZoomedViewWidth + _selectedWindow.X - pageOffsetX + _selectedWindow.Width) * metrics.Scale,
                        (-_selectedWindow.Y + pageOffsetY) * metrics.Scale);
                }
                else if (inputRotation == 270)
                {
                    graphics.TranslateTransform(
                        (-pageHeightToZoomedViewHeight + _selectedWindow.Y - pageOffsetY + _selectedWindow.Height) * metrics.Scale,
                        (-pageWidthToZoomedViewWidth + _selectedWindow.X - pageOffsetX + _selectedWindow.Width) * metrics.Scale);
                }
            }

            // This runs after the window shift and adds the adjuster's translation, plus a move
            // down to this page's slot in the strip.
            graphics.TranslateTransform(metrics.XTranslation, metrics.YTranslation + (exactPageHeight * pageNumber));

            // The rotation and scale passed here are the same metrics used for the translations
            // above, so placement and rendering agree.
            page.Draw(graphics, _selectedWindow, -1, metrics.Rotation, metrics.Scale, 1, true, false);
        }

        /// <summary>
        /// Sets the NSRange to cover all pages of the document, or a single page when a page is selected
        /// </summary>
        /// <param name="aRange">The new range of the pages to print</param>
        public override bool KnowsPageRange(ref NSRange aRange)
        {
            var doc = PlatAppMac.Core.ActiveDocument;

            var pageHeight = GetPrintHeight();

            // The frame must cover every slot before AppKit asks for page rectangles; for example,
            // 3 pages at height 720 give a frame 2160 tall.
            Frame = new CGRect(0, 0, GetPrintWidth(), doc.DocCatalog.Pages.Count * pageHeight);

            // AppKit page numbers start at 1, which RectForPage undoes by subtracting one.
            aRange.Location = 1;
            aRange.Length = _selectedPageIndex.HasValue ? 1 : doc.DocCatalog.Pages.Count;

            return true;
        }

        /// <summary>
        /// Defines the Rectangle for a given page/pageNumber
        /// </summary>
        /// <param name="pageNumber">Page to be drawn</param>
        ///  <returns>CGRect of the page to be processed by the DrawRect</returns>
        public override CGRect RectForPage(nint pageNumber)
        {
            var pageHeight = GetPrintHeight();

            if (_selectedPageIndex.HasValue)
            {
                // pageNumber is ignored here: the range holds a single page, so its only slot is
                // the selected page's, and DrawRect resolves that slot back to the same index.
                return new CGRect(0, pageHeight * _selectedPageIndex.Value, GetPrintWidth(), pageHeight);
            }

            // Page 1 maps to Y 0, page 2 to one page height, and so on.
            return new CGRect(0, pageHeight * (pageNumber - 1), GetPrintWidth(), pageHeight);
        }

        #endregion

        #region Private Methods

        private float GetPrintWidth()
        {
            // The imageable bounds are used, not the full paper size, so the slots match the area
            // the printer can mark.
            var info = NSPrintOperation.CurrentOperation.PrintInfo;
            return (float) info.ImageablePageBounds.Width;
        }

        private float GetPrintHeight()
        {
            var info = NSPrintOperation.CurrentOperation.PrintInfo;
            return (float) info.ImageablePageBounds.Height;
        }

        #endregion
    }
}
