/*
 * Draws a vertical, scrollable strip of page thumbnails for a document. Update sizes the view so
 * each page gets one row, and DrawRect paints only the rows that the dirty rectangle touches. Each
 * row gets a white page background, the thumbnail image and a centered page label. A page without
 * a cached image is built on a background task, and m_oLoadingIndex keeps the same page from being
 * queued twice while that runs. When a build finishes, only that page's rectangle is marked for
 * redraw on the main thread.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Mirilix.Apple.PDF;
using Mirilix.Core.Application.Thumbnails;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using MacUIControls;
using PlatformCommon;

namespace Mac.Common
{
    public class ThumbnailRenderingView : BBViewLayerBacked
    {
        public const float THUMBNAIL_SIZE = 120;
        public const float THUMBNAIL_PADDING = 15;

        private readonly IPDFGraphicsFactory m_oPDFGraphicsFactory;
        private ThumbnailViewInfo m_oThumbnailInfo;
        /// <summary>
        /// Page indexes whose cached image is being built; it is read and written from both the UI
        /// thread and background tasks, so every access goes through a lock on the list.
        /// </summary>
        private List<int> m_oLoadingIndex;

        public ThumbnailRenderingView(IThumbnailViewModel pViewModel)
        {
            ViewModel = pViewModel;
            m_oLoadingIndex = new List<int>();
            m_oPDFGraphicsFactory = PDFFactory.Worker.CreatePDFGraphicsFactory();
        }

        public IThumbnailViewModel ViewModel { get; private set; }

        public Document Document { get; set; }

        /// <summary>
        /// Flipped coordinates make y grow downward, so row i starts at ThumbnailSize * i measured
        /// from the top of the view.
        /// </summary>
        public override bool IsFlipped { get { return true; } }
        
        /// <summary>
        /// Row height, derived from the view width: for a width of 200 it is (int)(30 + 200 - 120)
        /// = 110.
        /// </summary>
        public float ThumbnailSize
        {
            get { return (int)((float)30 + (Bounds.Width - THUMBNAIL_SIZE)); }
        }

        public void Update(DocumentContext pContext)
        {
            BackgroundColor = Constants.DARK_GREY;

            Layer.BorderColor = Constants.JUICY_BLUE.CGColor;
            Layer.BorderWidth = 3;

            Document = pContext.Document;

            // The info object is created only once, with the thumbnail width fixed from the bounds
            // at that moment; later calls only give it the new context.
            if (m_oThumbnailInfo == null)
                m_oThumbnailInfo = new ThumbnailViewInfo((int)(Bounds.Width - THUMBNAIL_SIZE));

            m_oThumbnailInfo.SetDocumentContext(pContext);

            // The view height covers one row per page plus top padding, for example 10 pages at
            // 110 gives 1115, so a scroll view can scroll the whole strip.
            Frame = new CGRect(0, 0, Frame.Width, ThumbnailSize * Document.DocCatalog.Pages.Count + THUMBNAIL_PADDING);

            NeedsDisplay = true;
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            if (Document != null)
            {
                //calculate what pages are visible
                int index = (int)Math.Floor(dirtyRect.Y / ThumbnailSize);
                int finalIndex = (int)Math.Ceiling(dirtyRect.Bottom / ThumbnailSize);

                APDFGraphics oGraphics = m_oPDFGraphicsFactory.CreatePDFGraphics(null, 0);

                for (int i = index; i < finalIndex; i++)
                {
                    // The dirty band can reach past the last page, such as the padding at the
                    // bottom, so rows without an item are skipped.
                    if (i < m_oThumbnailInfo.ThumbnailItems.Count)
                    {
                        IThumbnailModel item = m_oThumbnailInfo.ThumbnailItems[i];

                        // Centers the thumbnail horizontally within the view's frame.
                        float x = (float)(Frame.Width - item.Width) / 2;
                        float y = ThumbnailSize * i + THUMBNAIL_PADDING;
                        BBRectangleF rect = GetPageRectangle(item, x, y);

                        DrawBackground(oGraphics, rect);

                        DrawThumbnail(oGraphics, item, rect);

                        DrawPageLabel(item, y);
                    }
                }
            }
        }

        private static void DrawBackground(APDFGraphics pGraphics, BBRectangleF pPageRect)
        {
            pGraphics.FillColor = BBColor.White;
            pGraphics.FillRectangle(pPageRect);
        }

        private static BBRectangleF GetPageRectangle(IThumbnailModel pItem, float pX, float pY)
        {
            return new BBRectangleF(pX, pY, pItem.Width, pItem.Height);
        }

        private void DrawThumbnail(APDFGraphics pGraphics, IThumbnailModel item, BBRectangleF pPageRect)
        {
            if (item.Page.HasCachedImage())
            {
                // Scales the cached image by the ratio of the thumbnail width to the page width,
                // so it fills exactly the white background rectangle.
                item.Page.DrawCachedImage(pGraphics, pPageRect.Location, (pPageRect.Width / item.Page.Width), 1f);
            }
            else
            {
                // Building the image is too slow for DrawRect, so it runs on a task, and any
                // exception it throws is reported instead of being allowed to escape.
                var task = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        DrawCachedThumbnail(pGraphics, item, pPageRect);
                    }
                    catch (Exception ex)
                    {
                        Mirilix.PDF.Util.PDFUtil.Report.Err(ex);
                    }
                });
                if (task.Exception != null)
                {
                    foreach (var ex in task.Exception.InnerExceptions)
                    {
                        Mirilix.PDF.Util.PDFUtil.Report.Err(ex);
                    }
                }
            }
        }

        private void AddIndex(int pIndex)
        {
            lock (m_oLoadingIndex)
            {
                m_oLoadingIndex.Add(pIndex);
            }
        }

        private Boolean ContainsIndex(int pIndex)
        {
            lock (m_oLoadingIndex)
            {
                return m_oLoadingIndex.Contains(pIndex);
            }
        }

        private void RemoveIndex(int pIndex)
        {
            lock (m_oLoadingIndex)
            {
                m_oLoadingIndex.Remove(pIndex);
            }
        }

        private void DrawCachedThumbnail(APDFGraphics pGraphics, IThumbnailModel pItem, BBRectangleF pPageRect)
        {
            // Only the first request for a page index starts a build, which stops repeated redraws
            // from queuing duplicate work.
            if (!this.ContainsIndex(pItem.Page.Index))
            {
                this.AddIndex(pItem.Page.Index);

                pItem.BuildCachedImage((int)Mirilix.Framework.Redline.Core.BaseDeviceScale);

                // The view must be invalidated on the main thread; clearing the index there as
                // well lets a later redraw queue that page again.
                this.BeginInvokeOnMainThread(() =>
                {
                    this.SetNeedsDisplayInRect(pPageRect.ToRect());

                    this.RemoveIndex(pItem.Page.Index);
                });
            }
        }

        private void DrawPageLabel(IThumbnailModel item, float pY)
        {
            CGSize size = TextRenderingUtilities.MeasureText(item.PageLabel);
            Foundation.NSString label = new Foundation.NSString(item.PageLabel);
            // The label is centered horizontally, and its bottom sits 7.5 points above the end of
            // the row.
            CGRect pos = new CGRect((Frame.Width - size.Width) / 2, (pY + ThumbnailSize) - size.Height - 7.5f, size.Width, size.Height);
            Foundation.NSDictionary stringAttributes = Foundation.NSDictionary.FromObjectAndKey(NSColor.White, NSStringAttributeKey.ForegroundColor);

            label.DrawString(pos, stringAttributes);
        }
    }
}
