/*
 * Works out how large the whole document is on screen for the current page layout. It caches the
 * unscaled width and height and multiplies them by the context's current scale on every read of
 * Height or Width. The cache is rebuilt when the layout has changed or InvalidateSize was called.
 * In single-page mode it is rebuilt on every read.
 */
using System;
using PlatformCommon;
using Mirilix.PDF;
using SelleTro.Framework;

namespace Mac.Common
{
    public class PageModeSizer
    {
        public PageModeSizer(DocumentContext pDocumentContext)
        {
            // Held weakly so the sizer does not keep the document context alive; the constructor
            // sizes immediately, so the context must already have a layout and pages.
            m_oDocumentContext = new WeakReference<DocumentContext> (pDocumentContext);
            CalculateUnscaledSize ();
        }

        private DocumentContext DocumentContext
        {
            get
            {
                return m_oDocumentContext.GetTarget();
            }
        }

        public float Height
        {
            get
            {
                // Only the unscaled size is cached, so a zoom change needs no recalculation.
                if (NeedsRecalculateSize ()) {
                    CalculateUnscaledSize ();
                }
                return m_fUnscaledHeight * DocumentContext.Scale;
            }
        }

        public float Width
        {
            get
            {
                if (NeedsRecalculateSize ()) {
                    CalculateUnscaledSize ();
                }
                return m_fUnscaledWidth * DocumentContext.Scale;
            }
        }

        bool NeedsRecalculateSize()
        {
            // Single-page mode is always recalculated because its size comes from the active page,
            // which can change without the layout changing.
            return m_eCachedPageLayout != DocumentContext.PageLayout || DocumentContext.PageLayout == PageLayoutEnum.SinglePage || m_bNeedsRecalculate;
        }

        void CalculateUnscaledSize()
        {
            m_fUnscaledHeight = 0;
            m_fUnscaledWidth = 0;

            m_eCachedPageLayout = DocumentContext.PageLayout;

            // Any other layout leaves both sizes at zero.
            switch (DocumentContext.PageLayout) {
            case PageLayoutEnum.SinglePage:
                m_fUnscaledHeight = DocumentContext.ActivePage.Height;
                m_fUnscaledWidth = DocumentContext.ActivePage.Width;
                break;
            // For example, pages 600 and 800 high and 400 and 500 wide give height 600+10+800+10 =
            // 1420 and width 500.
            case PageLayoutEnum.OneColumn:
                foreach (Page p in DocumentContext.Document.DocCatalog.Pages) {
                    m_fUnscaledHeight += p.Height;
                    if (m_fUnscaledWidth < p.Width)
                    {
                        m_fUnscaledWidth = p.Width;
                    }
                    // A 10-unit gap follows every page, the last one included.
                    m_fUnscaledHeight += 10; 
                }
                break;
            }

            m_bNeedsRecalculate = false;
        }

        public void InvalidateSize()
        {
            m_bNeedsRecalculate = true;
        }

        WeakReference<DocumentContext> m_oDocumentContext;
        PageLayoutEnum m_eCachedPageLayout;

        float m_fUnscaledWidth;
        float m_fUnscaledHeight;

        bool m_bNeedsRecalculate;
    }
}
