/*
 * Keeps one thumbnail item per page of a document context's document and a column count computed
 * from the view width. SetDocumentContext rebuilds the items at the current box size. SetBoxSize
 * recomputes the columns and can rebuild each existing item at the new size. Selection lives on
 * the items themselves; the count and index lists read it from there, and
 * GetActivePageAndSelectedPageIndices adds the context's active page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;

namespace Mirilix.Core.Application.Thumbnails
{
    /// <summary>
    /// The thumbnails of the document of a context, laid out in rows of as many columns as fit
    /// the view, with the pages the user selected.
    /// </summary>
    public class ThumbnailViewInfo : IThumbnailViewModel
    {
        /// <summary>
        /// A cell is the box plus 40 points: 20 around the thumbnail and 20 for its label.
        /// </summary>
        private const int CELL_PADDING = 40;

        /// <summary>
        /// Items in page order, one per page, each carrying its own selection flag.
        /// </summary>
        private readonly List<IThumbnailModel> m_oThumbnailItems;
        private IDocumentContextCore m_oContext;
        private int m_iBoxSize;
        private int m_iColumnCount;

        public ThumbnailViewInfo(int pBoxSize)
        {
            m_iBoxSize = pBoxSize;
            // Starts at 1 so RowCount never divides by zero before SetBoxSize runs.
            m_iColumnCount = 1;
            m_oThumbnailItems = new List<IThumbnailModel>();
        }

        public List<IThumbnailModel> ThumbnailItems
        {
            get { return m_oThumbnailItems; }
        }

        public int ColumnCount
        {
            get { return m_iColumnCount; }
        }

        /// <summary>
        /// Rows needed for every thumbnail; the last row may be partly filled.
        /// </summary>
        public int RowCount
        {
            // Ceiling division: 10 items in 3 columns give (10 + 2) / 3 = 4 rows, and no items
            // give 0.
            get { return (m_oThumbnailItems.Count + m_iColumnCount - 1) / m_iColumnCount; }
        }

        public int SelectedThumbnailCount
        {
            get { return m_oThumbnailItems.Count(item => item.IsSelected); }
        }

        public List<int> SelectedThumbnailIndices()
        {
            return m_oThumbnailItems.Where(item => item.IsSelected).Select(item => item.PageIndex).ToList();
        }

        public List<int> GetActivePageAndSelectedPageIndices()
        {
            List<int> indices = SelectedThumbnailIndices();
            // The active page is added only when missing, and the list is then sorted. Example:
            // selected pages 2 and 5 with active page 3 give [2, 3, 5].
            if (m_oContext != null && !indices.Contains(m_oContext.ActivePageIndex))
            {
                indices.Add(m_oContext.ActivePageIndex);
                indices.Sort();
            }
            return indices;
        }

        public void DeselectAll()
        {
            foreach (IThumbnailModel item in m_oThumbnailItems)
            {
                item.IsSelected = false;
            }
        }

        public void SetDocumentContext(IDocumentContextCore pContext)
        {
            m_oContext = pContext;
            // Cleared first, so a null context or document leaves an empty list and the old
            // selection is dropped.
            m_oThumbnailItems.Clear();
            if (pContext == null || pContext.Document == null)
            {
                return;
            }
            foreach (Page page in pContext.Document.DocCatalog.Pages)
            {
                ThumbnailItem item = new ThumbnailItem();
                item.SetPage(page, m_iBoxSize);
                m_oThumbnailItems.Add(item);
            }
        }

        public void SetBoxSize(IThumbnailView pView, int pBoxSize, bool pResizeItems)
        {
            m_iBoxSize = pBoxSize;
            int iWidth = pView == null ? 0 : pView.Width;
            // Always at least one column. Example: width 500 with box 100 gives 500 / 140 = 3
            // columns, and a null view counts as width 0, giving 1 column.
            m_iColumnCount = Math.Max(1, iWidth / (pBoxSize + CELL_PADDING));
            if (pResizeItems)
            {
                // OfType skips items of other IThumbnailModel types, which keep their old size.
                foreach (ThumbnailItem item in m_oThumbnailItems.OfType<ThumbnailItem>())
                {
                    item.SetPage(item.Page, pBoxSize);
                }
            }
        }
    }
}
