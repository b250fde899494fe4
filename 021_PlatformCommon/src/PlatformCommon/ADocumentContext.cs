namespace PlatformCommon
{
    using System;
    using System.Collections.Generic;
    using Mirilix.Core.Framework;
    using Mirilix.Core.Framework.DocumentView;
    using Mirilix.Core.Framework.View.Input;
    using Mirilix.Core.Graphics;
    using Mirilix.PDF;
    using Mirilix.PDF.Actions;
    using Mirilix.PDF.Annotations;

    /// <summary>
    /// View state shared by every document context: the document, the scale, the pixel offset,
    /// the rotation, the scale type, the page layout and the selected and focused annotations.
    /// The platform's DocumentContext supplies the layout, selection and zoom logic.
    /// </summary>
    public abstract class ADocumentContext : IDocumentContextCore
    {
        #region Constants

        /// <summary>
        /// Gap between two pages, in points (scaled with the view).
        /// </summary>
        protected const float PAGE_PADDING_IN_POINTS = 10f;

        /// <summary>
        /// Margin between the canvas edge and a fitted page, in pixels. A fit leaves 10 pixels of
        /// slack, half of it on each side.
        /// </summary>
        protected const float EDGEPAD_IN_PIXELS = 5f;

        #endregion

        #region Members

        /// <summary>
        /// The document shown.
        /// </summary>
        protected Document m_oDocument;
        /// <summary>
        /// The selected annotations; the first is the primary one.
        /// </summary>
        protected List<Annotation> m_oActiveAnnotations;
        /// <summary>
        /// The annotation with mouse or keyboard focus, or null.
        /// </summary>
        protected Annotation m_oFocusedAnnotation;
        /// <summary>
        /// The view's scale (1 is 100%).
        /// </summary>
        protected float m_fScale;
        /// <summary>
        /// Where the active page's top left corner is drawn on the canvas, in pixels.
        /// </summary>
        protected BBPointF m_oPixelOffset;
        /// <summary>
        /// The view's rotation (0, 90, 180 or 270).
        /// </summary>
        protected int m_iRotation;
        protected ZoomFitEnu m_eScaleType;
        protected PageLayoutEnum m_ePageLayout;
        /// <summary>
        /// Per-view data kept under a key.
        /// </summary>
        private Dictionary<string, ICloneable> m_oData;

        #endregion

        #region Constructors

        protected ADocumentContext()
        {
            m_fScale = 1f;
            m_oPixelOffset = BBPointF.Empty;
            m_iRotation = 0;
            m_eScaleType = ZoomFitEnu.Actual;
            m_oData = new Dictionary<string, ICloneable>();
        }

        /// <summary>
        /// Copies the view state (scale, offset, rotation, scale type, layout and a clone of the
        /// per-view data) of another context.
        /// </summary>
        protected ADocumentContext(ADocumentContext pDocumentContext)
            : this()
        {
            m_fScale = pDocumentContext.m_fScale;
            m_oPixelOffset = pDocumentContext.m_oPixelOffset;
            m_iRotation = pDocumentContext.m_iRotation;
            m_eScaleType = pDocumentContext.m_eScaleType;
            m_ePageLayout = pDocumentContext.m_ePageLayout;
            foreach (KeyValuePair<string, ICloneable> pair in pDocumentContext.m_oData)
            {
                m_oData[pair.Key] = pair.Value == null ? null : (ICloneable)pair.Value.Clone();
            }
        }

        #endregion

        #region Properties

        public Document Document
        {
            get { return m_oDocument; }
        }

        public abstract IDocumentCanvasCore DocumentCanvas { get; }

        public float Scale
        {
            get { return m_fScale; }
        }

        public BBPointF ScreenOffset
        {
            get { return m_oPixelOffset; }
        }

        public int Rotation
        {
            get { return m_iRotation; }
        }

        public ZoomFitEnu ScaleType
        {
            get { return m_eScaleType; }
        }

        public abstract PageLayoutEnum PageLayout { get; set; }

        public abstract int ActivePageIndex { get; set; }

        /// <summary>
        /// The page at the active page index, or null when the document has no such page.
        /// </summary>
        public Page ActivePage
        {
            get
            {
                if (m_oDocument == null || m_oDocument.DocCatalog == null)
                {
                    return null;
                }
                int index = ActivePageIndex;
                if (index < 0 || index >= m_oDocument.DocCatalog.Pages.Count)
                {
                    return null;
                }
                return m_oDocument.DocCatalog.Pages[index];
            }
        }

        public abstract Annotation ActiveAnnotation { get; set; }

        public List<Annotation> ActiveAnnotations
        {
            get { return m_oActiveAnnotations; }
        }

        /// <summary>
        /// The active page's width as the view shows it, unscaled (0 without a page).
        /// </summary>
        public float ActivePageWidth
        {
            get
            {
                Page page = ActivePage;
                return page == null ? 0f : GetWidth(page);
            }
        }

        public float ActivePageHeight
        {
            get
            {
                Page page = ActivePage;
                return page == null ? 0f : GetHeight(page);
            }
        }

        public abstract ArtBoxEditHelper ArtBoxHelper { get; }

        #endregion

        #region Pages

        public bool SetPage(int pPage, bool pRefresh)
        {
            // (-1, -1) is "no point to show": the view stays where it is on the new page.
            return SetPage(pPage, new BBPointF(-1, -1), false, 0f, pRefresh);
        }

        public abstract bool SetPage(int pPage, BBPointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh);

        /// <summary>
        /// Makes the page of a visible page view the active page, keeping it where it is drawn.
        /// </summary>
        public bool SetPage(PageView pPageView)
        {
            if (pPageView == null || pPageView.Page == null || pPageView.Page.Index < 0)
            {
                return false;
            }
            ActivePageIndex = pPageView.Page.Index;
            SetPixelOffset(pPageView.Offset, true);
            return true;
        }

        public void FirstPage()
        {
            SetPage(0, true);
        }

        public void LastPage()
        {
            SetPage(m_oDocument.DocCatalog.Pages.Count - 1, true);
        }

        /// <summary>
        /// Goes to the next page; false on the last page.
        /// </summary>
        public bool NextPage()
        {
            int index = ActivePageIndex;
            if (index + 1 >= m_oDocument.DocCatalog.Pages.Count)
            {
                return false;
            }
            return SetPage(index + 1, true);
        }

        /// <summary>
        /// Goes to the previous page; false on the first page.
        /// </summary>
        public bool PrevPage()
        {
            int index = ActivePageIndex;
            if (index <= 0)
            {
                return false;
            }
            return SetPage(index - 1, true);
        }

        public Mirilix.Core.Framework.DocumentView.PagePosition GetPagePosition(int pPageIndex)
        {
            return new Mirilix.Core.Framework.DocumentView.PagePosition(this, pPageIndex);
        }

        Mirilix.Core.Framework.DocumentView.PagePosition IDocumentContextCore.GetPagePosition()
        {
            return new Mirilix.Core.Framework.DocumentView.PagePosition(this);
        }

        public abstract bool TryFindPage(BBPointF pPoint, out Page pPage, out BBPointF pPDFPoint);

        public abstract List<PageView> GetFitPages(int pDisplayHeight);

        public abstract List<PageView> GetFitPages();

        public abstract bool PageCenterPoint(BBPointF pPDFPoint, float pScale, bool pRefresh);

        public abstract void JumpToRectangle(Page pPage, BBRectangleF pRectangle, bool pCenter, bool pRefresh);

        public abstract ActionGoTo GenerateActionForCurrentView();

        #endregion

        #region Sizes

        /// <summary>
        /// The page's width as the view shows it: at 90 and 270 degrees width and height swap.
        /// </summary>
        public float GetWidth(Page pPage)
        {
            return (m_iRotation % 180 == 0) ? pPage.Width : pPage.Height;
        }

        public float GetHeight(Page pPage)
        {
            return (m_iRotation % 180 == 0) ? pPage.Height : pPage.Width;
        }

        /// <summary>
        /// The page's width on screen, in pixels.
        /// </summary>
        public float GetScaledWidth(Page pPage)
        {
            return GetWidth(pPage) * m_fScale * AFramework.BaseScaleX;
        }

        public float GetScaledHeight(Page pPage)
        {
            return GetHeight(pPage) * m_fScale * AFramework.BaseScaleY;
        }

        public float GetScaledWidth()
        {
            return GetScaledWidth(ActivePage);
        }

        public float GetScaledHeight()
        {
            return GetScaledHeight(ActivePage);
        }

        #endregion

        #region Scale and offset

        public abstract void SetPixelOffset(BBPointF pOffset, bool pRefresh);

        public abstract void SetScale(float pScale, ZoomFitEnu pZoomType, bool pRefresh);

        public abstract void ZoomFit(ZoomFitEnu pZoomFit, bool pKeepOffset);

        public void ZoomFit(ZoomFitEnu pZoomFit)
        {
            ZoomFit(pZoomFit, false);
        }

        public abstract void ZoomToPoint(BBPointF pPoint, float pFactor);

        /// <summary>
        /// Moves the view by a distance in pixels (a pan).
        /// </summary>
        public void MoveRelative(float pX, float pY)
        {
            SetPixelOffset(new BBPointF(m_oPixelOffset.X + pX, m_oPixelOffset.Y + pY), false);
        }

        /// <summary>
        /// Zooms to the given scale, keeping the point at the centre of the canvas in place.
        /// </summary>
        public void ZoomToCenterScreen(float pScale)
        {
            if (m_fScale <= 0f || pScale <= 0f)
            {
                return;
            }
            BBSize size = DocumentCanvas.Size;
            ZoomToPoint(new BBPointF(size.Width / 2f, size.Height / 2f), pScale / m_fScale);
        }

        /// <summary>
        /// Zooms so that a rectangle of the canvas (in pixels) fills it, centred.
        /// </summary>
        public void ZoomToRectangle(BBRectangleF pRectangle, bool pRefresh)
        {
            if (pRectangle.Width <= 0f || pRectangle.Height <= 0f)
            {
                return;
            }
            BBSize size = DocumentCanvas.Size;
            float fFactor = Math.Min(size.Width / pRectangle.Width, size.Height / pRectangle.Height);
            BBPointF center = pRectangle.CenterPoint;
            // The rectangle's centre moves to the canvas centre; the distance from the offset
            // grows with the factor.
            BBPointF offset = new BBPointF(size.Width / 2f - (center.X - m_oPixelOffset.X) * fFactor,
                                           size.Height / 2f - (center.Y - m_oPixelOffset.Y) * fFactor);
            SetPixelOffset(offset, false);
            SetScale(m_fScale * fFactor, ZoomFitEnu.Custom, false);
            if (pRefresh)
            {
                DocumentCanvas.Refresh();
            }
        }

        public void ZoomToRectangle(BBRectangleF pRectangle)
        {
            ZoomToRectangle(pRectangle, true);
        }

        public void ZoomToRectangle(BBRectangle pRectangle)
        {
            ZoomToRectangle(new BBRectangleF(pRectangle.X, pRectangle.Y, pRectangle.Width, pRectangle.Height), true);
        }

        #endregion

        #region Annotations

        public abstract void SetFocusedAnnotation(Annotation pAnnotation, bool pMouse);

        public void ClearFocusedAnnotation()
        {
            SetFocusedAnnotation(null, false);
        }

        public abstract void SelectAnnotations(List<Annotation> pAnnotations);

        public abstract void ProcessMultiSelectAnnotation(Annotation pAnnotation);

        public abstract BBRectangleF GetAnnotationRect(Annotation ann);

        /// <summary>
        /// The rectangle of the annotation, or of its group when it is a grouped child.
        /// </summary>
        public BBRectangleF GetAnnotationRectWithGroup(Annotation ann)
        {
            AnnotationMarkup markup = ann as AnnotationMarkup;
            if (markup != null && markup.GroupParent != null)
            {
                return GetAnnotationRect(markup.GroupParent);
            }
            return GetAnnotationRect(ann);
        }

        public abstract BBPointF[] GetAnnotationDisplayPath(AnnotationMarkup ann);

        /// <summary>
        /// Brings the annotation's page up and centres the annotation in view.
        /// </summary>
        public void JumpToMarkup(Annotation pAnnotation)
        {
            if (pAnnotation == null || pAnnotation.Page == null)
            {
                return;
            }
            JumpToRectangle(pAnnotation.Page, GetAnnotationRectWithGroup(pAnnotation), true, true);
        }

        /// <summary>
        /// Brings the annotation's page up and zooms so the annotation fills the view.
        /// </summary>
        public void ZoomFitMarkup(Annotation pAnnotation, bool pRefresh)
        {
            if (pAnnotation == null || pAnnotation.Page == null)
            {
                return;
            }
            if (pAnnotation.Page != ActivePage)
            {
                SetPage(pAnnotation.Page.Index, false);
            }
            ZoomToRectangle(DocumentCanvas.PDFToScreen(GetAnnotationRectWithGroup(pAnnotation)), pRefresh);
        }

        #endregion

        #region View data

        public abstract BBPoint? GetCursorPosition();

        /// <summary>
        /// A page view has no 3D camera: there is no 3D position.
        /// </summary>
        public string Get3DPosition()
        {
            return null;
        }

        public ICloneable GetData(string pKey)
        {
            ICloneable data;
            m_oData.TryGetValue(pKey, out data);
            return data;
        }

        public void SetData(string pKey, ICloneable pData)
        {
            m_oData[pKey] = pData;
        }

        #endregion
    }
}
