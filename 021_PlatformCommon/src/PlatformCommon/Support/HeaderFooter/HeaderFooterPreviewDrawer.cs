/*
 * Renders a two-part preview of a page with its headers and footers: the page is rasterized once
 * into a cached bitmap, then Draw shows the page's top strip in an upper region and its bottom
 * strip in a lower one, separated by a scalloped gap. Headers are drawn in the upper region and
 * footers in the lower, followed by the region outlines and dotted margin guides. SetPage must be
 * called before Draw, since both Draw and DrawPageImage read the stored page; setting
 * NeedToRedrawPageImage forces the bitmap to be rendered again. With FitContent on, the page image
 * is shrunk to fit inside the margins.
 */
using Mirilix.Apple.PDF;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.HeaderFooter;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace PlatformCommon.Support.HeaderFooter
{
    public class HeaderFooterPreviewDrawer
    {
        private const float MARGIN_PEN_THICKNESS        = 0.5f;
        private const int   ARC_WIDTH                   = 10;
        private const int   ARC_HEIGHT                  = 4;

        private HeaderFooterItem                _headerFooterItem;
        private Margins                         _margins;
        protected Page                          _previewPage;
        private IPDFBitmap                      _pageImage;

        protected int                           PROGRESS_ID             = UniqueID.Get();
        private readonly IPDFGraphicsFactory    _pdfGraphicsFactory;

        public HeaderFooterPreviewDrawer(int pWidth, int pHeight)
        {
            Width = pWidth;
            Height = pHeight;
            FitContent = false;

            _headerFooterItem = null;
            _margins = new Margins();
            _pdfGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();

            NeedToRedrawPageImage = true;
        }

        public int Width { get; set; }
        public int Height { get; set; }
        public bool FitContent { get; set; }

        /// <summary>
        /// Draw re-renders the cached bitmap when this is true and clears it only after a
        /// successful render.
        /// </summary>
        public bool NeedToRedrawPageImage { get; set; }

        /// <summary>
        /// Clears only the header/footer item, so a following Draw still shows the page and margins
        /// but no header or footer text.
        /// </summary>
        public void Reset(Documents pTempDocuments)
        {
            _headerFooterItem = null;
        }

        public void SetMargins(Margins pMargins)
        {
            _margins = pMargins.Clone();
        }

        public void SetPage(Page pPage, HeaderFooterItem pHeaderFooterItem)
        {
            _headerFooterItem = pHeaderFooterItem;
            _previewPage = pPage;
            SetMargins(pHeaderFooterItem.Margins);
        }

        public void Draw(APDFGraphics pGraphics)
        {
            // If rendering fails, Draw paints nothing and leaves the flag set, so the next call
            // tries again.
            if (NeedToRedrawPageImage || _pageImage == null)
            {
                if (!DrawPageImage())
                {
                    return;
                }

                NeedToRedrawPageImage = false;
            }

            pGraphics.PushGS(GSCloneEnum.All);

            pGraphics.Clear(BBColor.White);

            // The two regions meet around the middle with a 4-unit gap: for Height 200, the top
            // region starts at 102 and the bottom one ends at 98.
            int topHalf         = (Height / 2) + 2;
            int bottomHalf      = (Height / 2) - 2;

            // Maps page units to preview units; a 612-wide page in a 306-wide preview gives 0.5.
            float scale         = (float)Width / _previewPage.Width;

            IPDFGraphicsPath bottomPath  = CreateBottomPath(bottomHalf);
            IPDFGraphicsPath topPath     = CreateTopPath(topHalf);

            pGraphics.InitializeClip();
            pGraphics.ClipPathIntersect(bottomPath);

            float fitScale       = GetFitScale();
            // Shrinking applies only when FitContent is set and the margins actually reduce the
            // area, meaning fitScale is below 1.
            bool applyFitContent = FitContent && (1.0f - fitScale) > float.Epsilon;

            if (applyFitContent)
            {
                pGraphics.Clear(BBColor.White);
                ApplyFitContentTransformations(pGraphics, _pageImage.Height, scale, fitScale);
            }

            // Drawn at y 0 inside the bottom clip, so the lower part of the page image fills the
            // bottom region.
            pGraphics.DrawImage(_pageImage, 0, 0, Width, _pageImage.Height);

            ResetGraphicsState(pGraphics);

            pGraphics.ClipPathIntersect(topPath);

            // Aligns the image's top edge with the preview's top: a 260-tall image in a 200-tall
            // preview starts at -60; under fit scaling the offset is divided by fitScale because
            // it is applied after the scale transform.
            int pageImageStart = Height - _pageImage.Height;
            if (applyFitContent)
            {
                pGraphics.Clear(BBColor.White);
                
                ApplyFitContentTransformations(pGraphics, _pageImage.Height, scale, fitScale);

                pageImageStart = (int)(pageImageStart / fitScale);
            }
            pGraphics.DrawImage(_pageImage, 0, pageImageStart, Width, _pageImage.Height);

            if (_headerFooterItem != null)
            {
                DrawHeaders(pGraphics, scale, topPath);

                DrawFooters(pGraphics, scale, bottomPath);
            }

            DrawMargins(pGraphics, topPath, bottomPath, topHalf, bottomHalf, scale);

            topPath.Dispose();
            bottomPath.Dispose();

            // Balances the PushGS at the start; ResetGraphicsState pops and pushes again, so the
            // stack depth stays the same.
            pGraphics.PopGS();
        }

        /// <summary>
        /// Renders the page with annotations but without forms or its own headers and footers, so
        /// only the preview's header/footer item appears on top; the y-axis is flipped for the
        /// bitmap and the result of Page.Draw is returned.
        /// </summary>
        private bool DrawPageImage()
        {
            float docScale = Width / _previewPage.Width;
            _pageImage = _pdfGraphicsFactory.CreatePDFBitmap((int)(_previewPage.Width * docScale), (int)(_previewPage.Height * docScale), PDFPixelFormat.ARGB, 1.0f);

            APDFGraphics previewImageGraphics = APDFGraphics.FromImage(_pageImage, APDFGraphicsType.PrintPrecise);
            previewImageGraphics.InitializeClip();
            previewImageGraphics.ScaleTransform(1, -1);
            previewImageGraphics.TranslateTransform(0, -previewImageGraphics.BackgroundRectangle.Height);

            DrawParams drawParams = DrawParams.Page(EnablePagingDisplay: false, EnableAnnotation: true, EnableForms: false);
            drawParams.HideHeaderFooter = true;
            return _previewPage.Draw(previewImageGraphics, BBRectangleF.Empty, PROGRESS_ID, 0, docScale, 1.0f, true, true, false, false, drawParams);
        }

        /// <summary>
        /// Picks the smaller of the width and height fractions left inside the margins: a 600x800
        /// page with 50 left and right and 100 top and bottom gives 500/600 = 0.83 and 600/800 =
        /// 0.75, so 0.75; if either fraction is zero or negative it returns 1.
        /// </summary>
        private float GetFitScale()
        {
            float fitScale = 1.0f;
            float displayAreaWidth = _previewPage.Width - _margins.Left - _margins.Right;
            float displayAreaHeight = _previewPage.Height - _margins.Top - _margins.Bottom;

            float widthScale = displayAreaWidth / _previewPage.Width;
            float heightScale = displayAreaHeight / _previewPage.Height;

            if (heightScale > 0.0f && widthScale > 0.0f)
            {
                // We want to fit to whichever scale is the most contrained.
                // ex) A page that is a square and margins that are very wide
                //     should fit to the widthScale
                fitScale = heightScale > widthScale ? widthScale : heightScale;
            }

            return fitScale;
        }

        /// <summary>
        /// Moves the origin to the scaled left and bottom margins plus the height freed by
        /// shrinking, then scales; the terms cancel so the top of the shrunk image lands at
        /// pImageHeight minus the scaled top margin.
        /// </summary>
        private void ApplyFitContentTransformations(APDFGraphics pGraphics, float pImageHeight, float pScale, float pFitScale)
        {
            float scaledInitialImageHeight = pImageHeight - (_margins.Top + _margins.Bottom) * pScale;
            float scaledDifferenceByFit = (pImageHeight * pFitScale);

            pGraphics.TranslateTransform(
                    _margins.Left * pScale,
                    (_margins.Bottom * pScale) + (scaledInitialImageHeight - scaledDifferenceByFit));

            pGraphics.ScaleTransform(pFitScale, pFitScale);
        }

        /// <summary>
        /// Returns to the state saved at the start of Draw, dropping transforms and clipping, and
        /// pushes a fresh copy so the final PopGS in Draw still has a matching push.
        /// </summary>
        private void ResetGraphicsState(APDFGraphics pGraphics)
        {
            pGraphics.PopGS();
            pGraphics.PushGS(GSCloneEnum.All);
            pGraphics.InitializeClip();
        }

        /// <summary>
        /// Outlines the lower region with sides and outer edge inset by 1 unit and closes it with a
        /// row of arcs 10 wide centered on pBottomHalf; for Width 100 the arcs start at x 10
        /// through 80, eight in all.
        /// </summary>
        private IPDFGraphicsPath CreateBottomPath(int pBottomHalf)
        {
            PDFGraphicsPathCG pdfGfxPath = new PDFGraphicsPathCG();

            pdfGfxPath.AddLine(Width - 1, pBottomHalf, Width - 1, 1);
            pdfGfxPath.AddLine(Width - 1, 1, 1, 1);
            pdfGfxPath.AddLine(1, 1, 1, pBottomHalf);

            pBottomHalf -= ARC_HEIGHT / 2;

            for (int i = ARC_WIDTH; i < Width - ARC_WIDTH; i += ARC_WIDTH)
            {
                pdfGfxPath.AddArc(i, pBottomHalf, ARC_WIDTH, ARC_HEIGHT, 180, 180);
            }

            pdfGfxPath.CloseFigure();

            return pdfGfxPath;
        }

        /// <summary>
        /// Counterpart of CreateBottomPath for the upper region, with arcs swept from 0 to 180
        /// degrees instead of 180 to 360 and laid right to left from Width - 20; for Width 100 that
        /// is x 80 down to 10.
        /// </summary>
        private IPDFGraphicsPath CreateTopPath(int pTopHalf)
        {
            PDFGraphicsPathCG pdfGfxPath = new PDFGraphicsPathCG();

            pdfGfxPath.AddLine(1, pTopHalf, 1, Height - 1);
            pdfGfxPath.AddLine(1, Height - 1, Width - 1, Height - 1);
            pdfGfxPath.AddLine(Width - 1, Height - 1, Width - 1, pTopHalf);

            pTopHalf -= ARC_HEIGHT / 2;

            for (int i = Width - 20; i > 0; i -= ARC_WIDTH)
            {
                pdfGfxPath.AddArc(i, pTopHalf, ARC_WIDTH, ARC_HEIGHT, 0, 180);
            }

            pdfGfxPath.CloseFigure();

            return pdfGfxPath;
        }

        private void DrawHeaders(APDFGraphics pGraphics, float scale, IPDFGraphicsPath pTopPath)
        {
            // restore graphics state, so no transforms done to the box i.e. like fitScale
            ResetGraphicsState(pGraphics);
            pGraphics.ClipPathIntersect(pTopPath);

            // Shifts and scales so page y equal to the page height lands at preview y Height;
            // headers get a scale of 1.0 because the transform already applies it.
            float topTranslation = Height - _previewPage.Height * scale;

            pGraphics.TranslateTransform(0, topTranslation);
            pGraphics.ScaleTransform(scale, scale);


            PageHeaderFooter[] headers = _headerFooterItem.PageHeaders;
            foreach (PageHeaderFooter header in headers)
            {
                if (header != null)
                {
                    header.PreviewDraw(pGraphics, _previewPage, 1.0f, _margins, _headerFooterItem.FontItem, _headerFooterItem.FontSize, _headerFooterItem.FontColor, _headerFooterItem.FontUnderline);
                }
            }
        }

        private void DrawFooters(APDFGraphics pGraphics, float scale, IPDFGraphicsPath pBottomPath)
        {
            // restore graphics state, so no transforms done to the box i.e. like fitScale
            ResetGraphicsState(pGraphics);
            pGraphics.ClipPathIntersect(pBottomPath);

            // No translation is needed here: page y 0 already maps to preview y 0, where the
            // footers belong.
            pGraphics.ScaleTransform(scale, scale);


            PageHeaderFooter[] footers = _headerFooterItem.PageFooters;
            foreach (PageHeaderFooter footer in footers)
            {
                if (footer != null)
                {
                    footer.PreviewDraw(pGraphics, _previewPage, 1.0f, _margins, _headerFooterItem.FontItem, _headerFooterItem.FontSize, _headerFooterItem.FontColor, _headerFooterItem.FontUnderline);
                }
            }
        }

        private void DrawMargins(APDFGraphics pGraphics, IPDFGraphicsPath pTopPath, IPDFGraphicsPath pBottomPath, int pTopHalf, int pBottomHalf, float pScale)
        {
            // restore graphics state, so no transforms done to the box i.e. like fitScale
            ResetGraphicsState(pGraphics);

            var pen = new PDFPenCG(BBColor.DarkGray, MARGIN_PEN_THICKNESS);

            pGraphics.DrawPath(pen, pBottomPath);

            pGraphics.DrawPath(pen, pTopPath);

            float top    = Height - (_margins.Top * pScale);
            float bottom = _margins.Bottom * pScale;
            float left   = _margins.Left * pScale;
            float right  = Width - (_margins.Right * pScale);

            var marginPen = new PDFPenCG(BBColor.FromArgb(56, 128, 242), MARGIN_PEN_THICKNESS);
            marginPen.DashStyle = PDFDashStyle.Dot;

            // Horizontal guides are drawn only when they fall inside their own region, so a top
            // margin below topHalf or a bottom margin above bottomHalf is not shown; the vertical
            // guides always span the full height.
            if (top > pTopHalf)
            {
                pGraphics.DrawLine(marginPen, 0, top, Width, top);
            }

            if (bottom < pBottomHalf)
            {
                pGraphics.DrawLine(marginPen, 0, bottom, Width, bottom);
            }

            pGraphics.DrawLine(marginPen, left, 0, left, Height);
            pGraphics.DrawLine(marginPen, right, 0, right, Height);
            
            pen.Dispose();
            marginPen.Dispose();
        }
    }
}
