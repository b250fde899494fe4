using System;
using Mirilix.PDF;

namespace Mirilix.Core.Application.Thumbnails
{
    /// <summary>
    /// A page's thumbnail: the page, its size fitted into the thumbnail box, and its selection.
    /// </summary>
    public class ThumbnailItem : IThumbnailModel
    {
        public Page Page { get; private set; }

        public int PageIndex
        {
            get { return Page.Index; }
        }

        public float Width { get; private set; }

        public float Height { get; private set; }

        public bool IsSelected { get; set; }

        public bool IsLoading { get; set; }

        public string PageLabel
        {
            get { return Page.PageLabel(false); }
        }

        public void SetPageLabel(string pLabel)
        {
            Page.SetPageLabel(pLabel);
        }

        /// <summary>
        /// Shows the page, fitted into a square box of the given size keeping its proportions;
        /// e.g. a 612 x 792 page in a 100 box is 77.3 x 100.
        /// </summary>
        public void SetPage(Page pPage, int pBoxSize)
        {
            Page = pPage;
            float fLargest = Math.Max(pPage.Width, pPage.Height);
            float fScale = fLargest > 0 ? pBoxSize / fLargest : 0f;
            Width = pPage.Width * fScale;
            Height = pPage.Height * fScale;
        }

        public void RotatePageBy(float pRadians)
        {
            int iQuarterTurns = (int)Math.Round(pRadians * 180.0 / Math.PI / 90.0);
            if (iQuarterTurns != 0)
            {
                Page.RotateBy(iQuarterTurns * 90);
            }
        }

        public bool BuildCachedImage(int pDeviceScale, Action pCompleted = null)
        {
            if (Page.Width <= 0)
            {
                return false;
            }
            bool bBuilt = Page.BuildCachedImage(Width / Page.Width * pDeviceScale, PageCachedImageType.Low);
            if (bBuilt && pCompleted != null)
            {
                pCompleted();
            }
            return bBuilt;
        }
    }
}
