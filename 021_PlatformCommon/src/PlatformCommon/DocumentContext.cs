/*
 * Keeps the view state of one open PDF document: the active page, the scale and zoom-fit type, the
 * pixel offset, the page layout, and the selected and focused annotations. Most setters write the
 * m_ fields shared with the base class and then notify PlatformRedlineBase.Platform and
 * AApplicationBase.Core, so the canvas redraws and listeners hear about page, scale, layout and
 * selection changes. GetFitPages walks outward from the active page, using the pixel offset and
 * the scaled page heights, to build the list of visible PageViews. Hit testing, zoom fitting and
 * jumping all build on that list and on the canvas PDF/screen conversions. The nested PagePosition
 * takes a snapshot of this state, turns it into a pipe-separated string and can later write it
 * back into a context, rescaling for a different display size or base scale.
 */
namespace PlatformCommon
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Mirilix.Core.Framework;
    using Mirilix.Core.Framework.DocumentView;
    using Mirilix.Apple.PDF;
    using Mirilix.Core.Framework.View.Input;
    using Mirilix.Core.Graphics;
    using Mirilix.PDF;
    using Mirilix.PDF.Actions;
    using Mirilix.PDF.Annotations;
    using Mirilix.PDF.Forms;
    using Mirilix.PDF.Util;
    using VeldaTix;
    using ValviDor.ViewModel.Core;
    using Mirilix.Types.Core.Interfaces;
    using static Mirilix.Framework.Redline;
    using Mirilix.Framework.Views;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Document Context (Document information that is view specific)
    /// </summary>
    public abstract class DocumentContext : ADocumentContext, IDocumentContext
    {
        // Private Variables
        /// <summary>
        /// This member is the document canvas.
        /// </summary>
        private IDocumentCanvasCore m_oDocumentCanvas;
        /// <summary>
        /// This member holds the current active page index for the document.
        /// </summary>
        private int m_iPrivateActivePageIndex;
        /// <summary>
        /// Private reference to the tag for this document context
        /// </summary>
        private object m_oTag;
        /// <summary>
        /// Tells if this document has been opened or not
        /// </summary>
        private bool m_bOpened;
        /// <summary>
        /// Determines whether or not to use the m_fMinZoom
        /// </summary>
        private float m_fMinZoom;
        /// <summary>
        /// Determines whether or not to use the m_fMaxZoom
        /// </summary>
        private float m_fMaxZoom;
        /// <summary>
        /// Created only for stamp or summary-template documents (see InitArtBoxHelper). For every
        /// other document it stays null, so callers of ArtBoxHelper must handle null.
        /// </summary>
        private readonly ArtBoxEditHelper m_oArtBoxHelper;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pCanvas">Document Canvas.</param>
        /// <param name="pDocument">The Document object to display.</param>
        public DocumentContext(IDocumentCanvas pCanvas, Document pDocument)
            : this(pCanvas, pDocument, PageLayoutEnum.SinglePageContinous)
        {
        }
        /// <summary>
        /// Called from the main constructor when the layout preference is 5, while the object is
        /// still being built. Fields the constructor assigns afterwards, such as m_bOpened,
        /// SelectedInGroupAnnotations and the art box helper, are not yet set when an override
        /// runs. The constructor's switch assigns no layout in that case, so any layout must come
        /// from the override.
        /// </summary>
        public abstract void SetDefaultPageMode();

        // Max zoom 50x and minmum is .1
        private float MAX_ZOOM = 50;
        /// <summary>
        /// These are the fallback bounds when MinimumZoom or MaximumZoom was never set. ZoomToPoint
        /// clamps against these two fields directly, not against the properties, so custom limits
        /// set through the properties do not affect it.
        /// </summary>
        private float MIN_ZOOM = .1f;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDocumentCanvas">Presentor as an IDocumentCanvas</param>
        /// <param name="pDocument">Document object that is being viewed</param>
        public DocumentContext(IDocumentCanvasCore pDocumentCanvas, Document pDocument,
                               PageLayoutEnum pDefaultPageLayout)
        {
            // Element init
            m_fMaxZoom = -1f;
            // -1 marks both zoom limits as unset, which makes the MinimumZoom and MaximumZoom
            // getters fall back to MIN_ZOOM and MAX_ZOOM.
            m_fMinZoom = -1f;
            m_oDocumentCanvas = pDocumentCanvas;

            // Values init
            m_oDocument = pDocument;
            // Starts as true for every context built through this constructor. The private cloning
            // constructor leaves it at its default value.
            this.ShouldBuildUp = true;


            this.m_oTag = null;

            // The active annotation list has this shape throughout the class: index 0 is the
            // primary selection, and the children of a group follow their parent directly.
            this.m_oActiveAnnotations = new List<Annotation>();
            this.m_oFocusedAnnotation = null;

            // -1 means that no page has been chosen yet. The first read of ActivePageIndex after
            // the catalog exists turns it into 0 through the setter.
            this.m_iPrivateActivePageIndex = -1;

            // Get the default page layout from the preferences
            switch (APreferences.Keg.DocumentPageLayout)
            {
                // Preference values 0 to 3 select a fixed layout and 5 defers to
                // SetDefaultPageMode. Any other value uses the layout stored in the document's
                // catalog.
                case 0:
                    m_ePageLayout = PageLayoutEnum.SinglePage;
                    break;
                case 1:
                    // Single
                    m_ePageLayout = PageLayoutEnum.SinglePageContinous;
                    break;
                case 2:
                    // Two Page
                    m_ePageLayout = PageLayoutEnum.RightFacing;
                    break;
                case 3:
                    m_ePageLayout = PageLayoutEnum.ContinousFacing;
                    break;
                default:
                    // If default the undefined mode, get it from the doc
                    m_ePageLayout = pDocument.DocCatalog.PageLayout;
                    if (m_ePageLayout == PageLayoutEnum.Undefined)
                    {
                        m_ePageLayout = pDefaultPageLayout;
                    }
                    break;
                case 5:
                    {
                        // This is a virtual call made during construction; see the note on
                        // SetDefaultPageMode.
                        SetDefaultPageMode();
                        break;
                    }
            }

            m_bOpened = false;

            // Each context starts with an empty in-group selection. The ActiveAnnotation setter
            // and ProcessMultiSelectAnnotation later prune or replace it.
            SelectedInGroupAnnotations = new SelectedInGroupAnnotations();

            // Runs last because InitArtBoxHelper reads m_oDocument, which is assigned above.
            m_oArtBoxHelper = InitArtBoxHelper();
        }

        /// <summary>
        /// Clones another context for a different canvas. The base constructor copies the shared
        /// view state; here the selection, focus and tag start empty, while the page index and the
        /// opened flag are copied. Reading pDocumentContext.ActivePageIndex goes through that
        /// context's getter, which can clamp the index and, when it does, raise that context's page
        /// events.
        /// </summary>
        private DocumentContext(DocumentContext pDocumentContext, IDocumentCanvas pDocumentCanvas)
            : base(pDocumentContext)
        {
            m_oActiveAnnotations = new List<Annotation>();
            m_oFocusedAnnotation = null;
            m_oDocumentCanvas = pDocumentCanvas;
            m_oDocument = pDocumentContext.m_oDocument;
            m_oTag = null;

            this.m_iPrivateActivePageIndex = pDocumentContext.ActivePageIndex;
            m_bOpened = pDocumentContext.m_bOpened;

            SelectedInGroupAnnotations = new SelectedInGroupAnnotations();

            m_oArtBoxHelper = InitArtBoxHelper();
        }

        /// <summary>
        /// Stamps and summary templates get a helper built with the same UnitsManager instance
        /// passed as both constructor arguments. A null document or any other document gets null.
        /// </summary>
        private ArtBoxEditHelper InitArtBoxHelper()
        {
            if (m_oDocument != null && (m_oDocument.IsStamp || m_oDocument.IsSummaryTemplate))
            {
                var unitsManager = new UnitsManager();
                return new ArtBoxEditHelper(unitsManager, unitsManager);
            }
            else
            {
                return null;
            }
        }

        private DimmerViewModel _dimmerViewModel;
        public DimmerViewModel DimmerViewModel
        {
            get
            {
                // Built lazily on the first read and reused afterwards. Its callback asks the
                // application core to refresh the document display, and it reads preferences from
                // APreferences.Keg.
                if (this._dimmerViewModel == null)
                {
                    this._dimmerViewModel = new DimmerViewModel(APreferences.Keg, () => AApplicationBase.Core.RefreshDocumentDisplay());
                }

                return this._dimmerViewModel;
            }
        }

        #region Override Properties
        /// <summary>
        /// Returns the rotation of the current active page, following the rotation calculation done in the viewer
        /// </summary>
        public int ActivePageRotation
        {
            get
            {   
                // The page's own rotation plus the view rotation, wrapped to the range 0 to 359.
                // For example, a page rotated 270 in a view rotated 180 gives 450 % 360 = 90.
                int pageRotation = this.ActivePage.Rotate;
                int docAndPageRotationSum = pageRotation + this.Rotation;
                return docAndPageRotationSum % 360;
            }
        }

        /// <summary>
        /// Object to store change the minimum zoom level.
        /// </summary>
        public float MinimumZoom
        {
            set
            {
                // Assigning -1 restores the MIN_ZOOM fallback, because the getter treats -1 as
                // "unset".
                this.m_fMinZoom = value;
            }
            get
            {
                // If  m_fMinZoom hasnt been set, then return the MIN_ZOOM
                if (this.m_fMinZoom == -1)
                {
                    return MIN_ZOOM;
                }
                else
                    return this.m_fMinZoom;
            }
        }

        /// <summary>
        /// Object to store change the maximum zoom level.
        /// </summary>
        public float MaximumZoom
        {
            get
            {
                // If  m_fMaxZoom hasnt been set, then return the MAX_ZOOM
                if (this.m_fMaxZoom == -1)
                {
                    return MAX_ZOOM;
                }
                else
                    return this.m_fMaxZoom;
            }
            set
            {
                // Assigning -1 restores the MAX_ZOOM fallback, for the same reason as MinimumZoom.
                this.m_fMaxZoom = value;
            }
        }

        /// <summary>
        /// Creator of this DocumentViewer GUI wants the DocumentViewer object to fit the page 
        /// to the presenter or control.
        /// </summary>
        public bool ShouldBuildUp { get; set; }

        public float LastScale
        {
            get;
            set;
        }

        /// <summary>
        /// Creator of this DocumentViewer GUI wants the DocumentViewer object to store some
        /// object for its use.
        /// </summary>
        public object Tag
        {
            get
            {
                return m_oTag;
            }
            set
            {
                m_oTag = value;
            }
        }

        #endregion

        #region Core View Overrides

        public override PageLayoutEnum PageLayout
        {
            get
            {
                return m_ePageLayout;
            }
            set
            {
                // Within this class PageLayoutChanged is only ever set to true, here and in
                // PagePosition.ApplyPosition. Reading and clearing it is up to whoever consumes
                // it.
                if (m_ePageLayout != value)
                {
                    this.PageLayoutChanged = true;
                }
                this.m_ePageLayout = value;
                // The platform notification fires on every assignment, even when the layout value
                // did not change.
                PlatformRedlineBase.Platform.DoDocumentContextPageLayoutChanged(this);
            }
        }

        public bool PageLayoutChanged { get; set; }

        public override Mirilix.Core.Framework.View.Input.ArtBoxEditHelper ArtBoxHelper
        {
            // Null unless the document is a stamp or a summary template.
            get { return m_oArtBoxHelper; }
        }

        /// <summary>
        /// Sets the currently focused annotation, which is the annotation that the mouse is hovering over or the annotation
        /// with keyboard focus. If it is null, then there is no annotation focused.
        /// </summary>
        public override void SetFocusedAnnotation(Annotation pAnnotation, bool pMouse)
        {
            // An annotation that cannot take focus is ignored outright, so the current focus stays
            // as it is. Passing null is allowed and removes the focus.
            if (pAnnotation != null && !pAnnotation.CanFocus)
                return;

            if (pAnnotation != m_oFocusedAnnotation)
            {
                // Focus and selection are kept apart: focusing clears the selection here, and
                // selecting clears the focus in the ActiveAnnotation setter.
                if (pAnnotation != null)
                {
                    // We are focusing an annotation, lets clear the selection.
                    ActiveAnnotation = null;
                }
                // The field is updated before either ProcessFocus call. The previously focused
                // annotation is notified first that it lost focus, then the new one that it gained
                // focus.
                Annotation prevFocused = m_oFocusedAnnotation;
                m_oFocusedAnnotation = pAnnotation;
                if (prevFocused != null)
                {
                    prevFocused.ProcessFocus(false, false, false, false);
                }
                if (m_oFocusedAnnotation != null)
                {
                    m_oFocusedAnnotation.ProcessFocus(true, false, false, false);
                }

                // Focusing a form widget switches the input manager to an editing interaction that
                // suits the field type. Other annotations, and null, leave the current interaction
                // unchanged.
                if (m_oFocusedAnnotation is AnnotationWidget)
                {
                    // "PanZoom" stands for "no editing interaction needed" and is never passed to
                    // SetCurrentInteraction.
                    string name = "PanZoom";
                    // The widget becomes the current input annotation even when no editing
                    // interaction is chosen, for example for a text field that cannot be filled.
                    AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation = m_oFocusedAnnotation;

                    AcroFormFieldText formText = (m_oFocusedAnnotation as AnnotationWidget).FormField as AcroFormFieldText;
                    if (formText != null && formText.CanFill)
                    {
                        // Fillable text fields formatted as dates get the date editor. All other
                        // fillable text fields get the plain text editor.
                        if (formText.GetFormatCategory() == AcroFormField.FormatCategory.Date)
                        {
                            name = "EditFormDateField";
                        }
                        else
                        {
                            name = "EditTextFieldContent";
                        }
                    }

                    AcroFormFieldChoiceComboBox formCombo = (m_oFocusedAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceComboBox;
                    if (formCombo != null && formCombo.CanFill)
                    {
                        name = "EditComboBoxContent";
                    }
                    AcroFormFieldChoiceListBox formList = (m_oFocusedAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceListBox;
                    if (formList != null && formList.CanFill)
                    {
                        name = "EditListBoxContent";
                    }
                    if (name != "PanZoom")
                    {
                        // If the requested interaction is already the current one, it is reset
                        // first so that it starts fresh for the newly focused widget instead of
                        // keeping state from the previous one.
                        if (AApplicationBase.Core.InputManagerInterface.CurrentInteractionInterface.Key == name)
                        {
                            // If its the same switch, then reset.
                            AApplicationBase.Core.InputManagerInterface.CurrentInteractionInterface.Reset();
                        }
                        AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction(name);
                    }
                }
            }
        }

        public SelectedInGroupAnnotations SelectedInGroupAnnotations { get; set; }

        /// <summary>
        /// Gets the active annotation, which is the first of the active annotations, or null if there are none.
        /// </summary>
        public override Annotation ActiveAnnotation
        {
            get
            {
                if (m_oActiveAnnotations.Count > 0)
                {
                    return m_oActiveAnnotations[0];
                }
                return null;
            }
            set
            {
                // Selecting an annotation always clears focus first. Assigning null leaves the
                // focus as it is.
                if (value != null)
                {
                    ClearFocusedAnnotation();
                }

                // The count is captured before any change so the check at the end can tell whether
                // anything was selected before or after the assignment.
                int currentActiveAnnotationsCount = m_oActiveAnnotations.Count;

                // Check if the current markup is already selected
                if (currentActiveAnnotationsCount > 0)
                {
                    // Selecting an annotation that is already selected only reorders the list. It,
                    // or its group parent, moves to index 0 and becomes the primary selection,
                    // everything else stays selected, and a primary-switch event is raised instead
                    // of the usual annotations-switch event.
                    if (value != null && m_oActiveAnnotations.Contains(value))
                    {

                        var annMarkup = value as AnnotationMarkup;
                        if (annMarkup != null && annMarkup.GroupParent != null)
                        {
                            // A grouped child stands in for its group parent, so it is the parent
                            // that moves to the front.
                            value = annMarkup.GroupParent;
                        }

                        m_oActiveAnnotations.Remove(value);
                        m_oActiveAnnotations.Insert(0, value);

                        // The new first entry and the entry now at index 1 are both activated
                        // again. Any further entries keep their current state.
                        m_oActiveAnnotations[0].Activate();
                        if (m_oActiveAnnotations.Count > 1)
                        {
                            m_oActiveAnnotations[1].Activate();
                        }

                        AApplicationBase.Core.DoAnnotationPrimarySwitch(value);

                        return;
                    }

                    // Only top-level entries are deactivated before the list is cleared. Grouped
                    // children are skipped, as in every other deactivation loop of this class.
                    for (int count = 0; count < m_oActiveAnnotations.Count; count++)
                    {
                        Annotation oAnnotation = m_oActiveAnnotations[count];

                        var annMarkup = oAnnotation as AnnotationMarkup;
                        if (annMarkup != null && annMarkup.IsGroupedChild == true)
                            continue;

                        oAnnotation.DeActivate();
                    }
                    m_oActiveAnnotations.Clear();
                }

                if (value != null)
                {
                    List<AnnotationMarkup> otherChildren = null;
                    // A markup that has no children but has a group parent is swapped for that
                    // parent and the parent's children. For example, selecting child C of group G
                    // selects G followed by all of G's children.
                    if (value is AnnotationMarkup)
                    {
                        // We are selecting a group that was already selected; we need to get the children groups again
                        // because when a group is already selected, and a line is grouped with it; the group only has the
                        // line as its parent.
                        AnnotationMarkup annotationMarkup = (AnnotationMarkup)value;
                        otherChildren = annotationMarkup.GroupChildren.ToList();

                        if (annotationMarkup.GroupChildren.Count == 0)
                        {
                            AnnotationMarkup parentGroup = annotationMarkup.GroupParent as AnnotationMarkup;
                            if (parentGroup != null)
                            {
                                value = parentGroup;
                                // The "as" cast yields null if GroupChildren is not a List, and in
                                // that case only the parent is added below.
                                otherChildren = parentGroup.GroupChildren as List<AnnotationMarkup>;
                            }
                        }
                    }

                    // Add all of the children of the group annotation. Only the group parent will be shown in 
                    // the active annotations, but all will have activated and other actions will be actioned upon them.
                    if (otherChildren != null && otherChildren.Count > 0)
                    {
                        // Only the group parent is activated. The children are added to the list
                        // without Activate, which matches how the deactivation loops skip grouped
                        // children.
                        m_oActiveAnnotations.Add(value);
                        value.Activate();
                        foreach (AnnotationMarkup mark in otherChildren)
                        {
                            m_oActiveAnnotations.Add(mark);
                        }
                    }
                    else
                    {
                        m_oActiveAnnotations.Add(value);
                        value.Activate();
                    }
                    //clear out any SelectedInGroupAnnotations that don't belong to the active group
                    if (SelectedInGroupAnnotations != null)
                    {
                        // Removals are gathered first and applied after the enumeration, so the
                        // collection is not changed while it is being iterated.
                        List<IAnnotationNode> annotsToRemove = new List<IAnnotationNode>();
                        foreach (IAnnotationNode annNode in SelectedInGroupAnnotations)
                        {
                            AnnotationMarkup mark = annNode.Annotation;
                            // Nodes whose markup belongs to a group other than the new primary
                            // selection are removed. Nodes without a markup are kept.
                            if (mark != null && mark.GroupParent != m_oActiveAnnotations[0])
                            {
                                annotsToRemove.Add(annNode);
                            }

                        }
                        foreach (IAnnotationNode annNode in annotsToRemove)
                        {
                            SelectedInGroupAnnotations.Remove(annNode);
                        }
                    }
                }
                else
                {
                    // Deselecting discards the in-group selection completely.
                    SelectedInGroupAnnotations = new SelectedInGroupAnnotations();
                }

                // Dont Fire the event when nothing has changed.
                if (currentActiveAnnotationsCount == 0 && m_oActiveAnnotations.Count == 0)
                {
                    return;
                }

                AApplicationBase.Core.DoAnnotationsSwitch(m_oActiveAnnotations);
            }
        }

        public bool ActivePageChanged { get; set; }

        /// <summary>
        /// Gets the active page index.
        /// </summary>
        public override int ActivePageIndex
        {
            get
            {
                // Without a catalog the stored value is returned as it is, which can still be -1.
                if (m_oDocument.DocCatalog == null)
                {
                    return m_iPrivateActivePageIndex;
                }
                // Reading the index also normalises it through the setter. For example, with 5
                // pages a stored 7 becomes 4 and a stored -1 becomes 0. Because the setter is
                // used, a plain read can raise page-switch and update events and clear the
                // selection.
                int maxPageIndex = m_oDocument.DocCatalog.Pages.Count == 0 ? 0 :
                                   m_oDocument.DocCatalog.Pages.Count - 1;
                if (m_iPrivateActivePageIndex <= -1)
                {
                    this.ActivePageIndex = 0;
                }
                if (m_iPrivateActivePageIndex > maxPageIndex)
                {
                    this.ActivePageIndex = maxPageIndex;
                }
                return m_iPrivateActivePageIndex;
            }
            set
            {
                // The setter clamps only the upper end, to the last page. Negative values pass
                // through unchanged.
                Pages pages = m_oDocument.DocCatalog.Pages;

                int maxPage = pages.Count - 1;
                if (value > maxPage)
                {
                    value = maxPage;
                }
                // Events are raised only for the application's active context. Other contexts
                // still change their page and selection, but silently.
                bool isActiveDocumentContext = AApplicationBase.Core.ActiveDocumentContext == this;

                // Only a real change moves the page. The before-switch event is raised before the
                // index changes and the page-switch event after it.
                if (m_iPrivateActivePageIndex != value)
                {
                    if (isActiveDocumentContext)
                    {
                        PlatformRedlineBase.Platform.DoBeforeDocumentContextPageSwitch(this);
                    }

                    // ActivePageChanged stays false for the very first assignment away from -1.
                    if (m_iPrivateActivePageIndex != -1)
                    {
                        this.ActivePageChanged = true;
                    }
                    m_iPrivateActivePageIndex = value;
                    // Changing the page always drops the annotation selection.
                    this.ActiveAnnotation = null;

                    if (isActiveDocumentContext)
                    {
                        AApplicationBase.Core.DoDocumentContextPageSwitch(this);
                    }
                }
                // The update notification fires on every assignment, changed or not, with its
                // second argument true.
                PlatformRedlineBase.Platform.DoDocumentContextUpdate(this, true);
            }
        }


        /// <summary>
        /// Sets page to the specified page, and make the specified point as the point of view.
        /// </summary>
        /// <param name="pPage">Page number to jump to.</param>
        /// <param name="pPDFPoint">Coordinate on page to view.</param>
        /// <param name="pProcessPoint">Whether or not the pPDFPoint parameter is valid</param>
        /// <returns>True if successful. Otherwise false.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if <paramref name="pPage"/> is invalid.</exception>
        public override bool SetPage(int pPage, BBPointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh)
        {
            // The finally block makes sure a last update notification is sent whether the method
            // returns normally, through the early FitWhole return, or by an exception.
            try
            {
                this.ActivePageIndex = pPage;

                // If PDF View, and scale type is fit page, then refresh entire document & Bookmarks
                if (pRefresh)
                {
                    // FitWidth refits and then goes on to refresh the canvas and apply pScale and
                    // the point. FitWhole refits and returns at once, ignoring pScale and
                    // pPDFPoint.
                    if (m_eScaleType == ZoomFitEnu.FitWidth)
                    {
                        this.ZoomFit(m_eScaleType);
                    }
                    // If page mode is getting fit to page, then switch the scale to the doc is refreshed
                    if (m_eScaleType == ZoomFitEnu.FitWhole)
                    {
                        this.ZoomFit(m_eScaleType);
                        return true;
                    }

                    ((IDocumentCanvas)m_oDocumentCanvas).Refresh();
                }

                // Set page view scale
                if (pScale > 1.0f || (pScale > 0f && pScale < 1.0f))
                {
                    // Only a positive scale other than exactly 1.0 is applied, as a custom
                    // percentage. A scale of 0, a negative scale or exactly 1.0 keeps the current
                    // scale and scale type.
                    this.SetScale(pScale, ZoomFitEnu.CustomPercentage, pRefresh);
                }
                // The refresh argument is always true here, whatever pRefresh was.
                return this.PageShowPoint(pPDFPoint, pProcessPoint, pScale, true);
            }
            finally
            {
                PlatformRedlineBase.Platform.DoDocumentContextUpdate(this, false);
            }
        }

        /// <summary>
        /// Shows the requested point of the current page at the origin of the current view.
        /// </summary>
        /// <param name="pPDFPoint">Coordinate on page to view.</param>
        /// <param name="pProcessPoint">Whether or not the pPDFPoint parameter is valid.</param>
        /// <param name="pScale">The scale factor.</param>
        /// <param name="pRefresh">Indicates if the view should be refreshed.</param>
        /// <returns>True if successful. Otherwise false.</returns>
        public bool PageShowPoint(BBPointF pPDFPoint, bool pProcessPoint, float pScale, bool pRefresh)
        {
            // The point (-1, -1) means "no target point". The method reports success without
            // moving the view.
            if (pPDFPoint.X == -1 && pPDFPoint.Y == -1)
            {
                return true;
            }
            // The point is converted to screen space under the current offset, and the offset is
            // then changed so that this point lands at the view's origin. For example, with a
            // screen offset of (20, 30) and the point at screen (120, 430), the custom-scale
            // branch produces an offset of (-100, -400).
            BBPointF oPoint = m_oDocumentCanvas.PDFToScreen(pPDFPoint);
            if (m_eScaleType == ZoomFitEnu.FitWidth)
            {
                // FitWidth keeps the left edge padding and scrolls only vertically.
                oPoint = new BBPointF(EDGEPAD_IN_PIXELS, -(oPoint.Y - ScreenOffset.Y));
            }
            else if (m_eScaleType == ZoomFitEnu.FitWhole)
            {
                // FitWhole keeps the current offset, because the whole page is already in view.
                oPoint = new BBPointF(ScreenOffset.X, ScreenOffset.Y);
            }
            else
            {
                oPoint = new BBPointF(-(oPoint.X - ScreenOffset.X), -(oPoint.Y - ScreenOffset.Y));
            }
            // When pProcessPoint is false, the offset is computed but not applied, and the method
            // still returns true.
            if (pProcessPoint)
            {
                this.SetPixelOffset(oPoint, pRefresh);
            }
            return true;
        }

        /// <summary>
        /// Gets the page position relative from the current view to the specified page.  In
        /// other words, this function gives you the coordinates at which to draw the specified
        /// page so it can fit in nicely with the other pages and based on the current view.
        /// </summary>
        /// <param name="pPage">The page to get the offsets for.</param>
        /// <returns>A point that corresponds to the page coordinate at which you should draw the
        /// specified page, relative to the current view.</returns>
        public float GetPageHeightOffset(Page pPage)
        {
            // Only SinglePageContinous gives a non-zero result: the scaled heights plus the scaled
            // padding of every page before pPage, matched by Index. Every other layout returns 0.
            // For example, if PAGE_PADDING_IN_POINTS times Scale is 10, two earlier pages of
            // scaled height 800 give 1620.
            float fPageYPosition = 0;
            switch (PageLayout)
            {
                case PageLayoutEnum.SinglePage:
                    // For single page and right facing, no offset from the left is necessary.
                    break;
                case PageLayoutEnum.SinglePageContinous:
                    // Add the offset of each previous page.
                    foreach (Page page in Document.DocCatalog.Pages)
                    {
                        if (page.Index == pPage.Index)
                        {
                            break;
                        }
                        fPageYPosition += GetScaledHeight(page) + PAGE_PADDING_IN_POINTS * Scale;
                    }
                    break;
            }
            return fPageYPosition;
        }

        /// <summary>
        /// Sets the pixel offset to the specified point.
        /// </summary>
        /// <param name="pOffset">Pixel offset, position of PDF on the screen.</param>
        public override void SetPixelOffset(BBPointF pOffset, bool pRefresh)
        {
            // The offset is stored as given, with no clamping to the page or canvas, and an update
            // notification follows.
            m_oPixelOffset = pOffset;

            PlatformRedlineBase.Platform.DoDocumentContextUpdate(this, false);
        }

        /// <summary>
        /// Set the scale factor greater than zero to resize the PDF view. Value of 2.0
        /// will zoom in and make elements on the PDF twice as big.  Value of 0.5 will
        /// zoom out and make elements on the PDF twice as small.  Value of m_fScale = 0
        /// is not valid.  Value must be greater than zero.
        /// </summary>
        /// <param name="pScale">Scale factor for the PDF view zoom.</param>
        /// <param name="pZoomType">Zoom type (Fit Height, Fit Width, Fit Whole, or custom percentage)</param>
        public override void SetScale(float pScale, ZoomFitEnu pZoomType, bool pRefresh)
        {
            // The scale type is recorded even when the scale value itself is unchanged, and both
            // notifications fire either way.
            m_eScaleType = pZoomType;
            if (m_fScale != pScale)
            {
                m_fScale = pScale;
                // The document is told about the new scale only when the value actually changes.
                m_oDocument.SetScale(m_fScale);
            }

            PlatformRedlineBase.Platform.DoDocumentContextUpdate(this, false);
            PlatformRedlineBase.Platform.DoDocumentContextScaleChange(this);
        }

        /// <summary>
        /// Center the point specified and scale by the specified value.
        /// </summary>
        /// <param name="pPDFPoint">Coordinate on page.</param>
        /// <param name="pScale">Scale.</param>
        /// <returns>True if successful. Otherwise false.</returns>
        public override bool PageCenterPoint(BBPointF pPDFPoint, float pScale, bool pRefresh)
        {
            // The offset is zeroed and the scale applied before the conversion, so PDFToScreen
            // gives the point's position relative to the page origin at the new scale. Negating
            // that position and adding half the canvas size centres the point. For example, a
            // point at screen (300, 500) on an 800x600 canvas yields an offset of (100, -200).
            this.SetPixelOffset(new BBPointF(0f, 0f), false);
            // A scale of 0 or less keeps the current scale and scale type.
            if (pScale > 0)
            {
                this.SetScale(pScale, ZoomFitEnu.CenterPage, false);
            }
            BBPointF oPoint = m_oDocumentCanvas.PDFToScreen(pPDFPoint);
            oPoint = new BBPointF(-oPoint.X + (m_oDocumentCanvas.Size.Width / 2),
                                  -oPoint.Y + (m_oDocumentCanvas.Size.Height / 2));
            this.SetPixelOffset(oPoint, pRefresh);
            return true;
        }

        /// <summary>
        /// Gets a list of PageViews representing all visible pages.
        /// </summary>
        /// <returns>A list of all PageViews that represent visible pages.</returns>
        public override List<PageView> GetFitPages()
        {
            // Uses the canvas height, truncated to an int, as the height of the display window.
            return GetFitPages((int)GetDocumentCanvasHeight());
        }

        /// <summary>
        /// Gets a list of PageViews representing all visible pages, given the specified display height as the window size.
        /// </summary>
        /// <param name="pDisplayHeight">The size of the window on screen.</param>
        /// <returns>A list of all PageViews that represent visible pages.</returns>
        public override List<PageView> GetFitPages(int pDisplayHeight)
        {
            List<PageView> fitPages = new List<PageView>();

            if (m_oDocument.DocCatalog == null)
            {
                // Without a catalog there are no pages, so the list is returned empty.
                return fitPages;
            }

            switch (m_ePageLayout)
            {
                // Reader and SinglePage show only the active page, drawn at the current pixel
                // offset.
                case PageLayoutEnum.Reader:
                case PageLayoutEnum.SinglePage:
                    if (m_oDocument.DocCatalog != null)
                    {
                        Page page = m_oDocument.DocCatalog.Pages[this.ActivePageIndex];
                        fitPages.Add(new PageView(page, m_oPixelOffset, GetScaledWidth(page), GetScaledHeight(page)));
                    }
                    break;

                // In continuous mode the active page is first re-chosen so that it is the top
                // visible page, and the offset is adjusted so the scroll position stays the same.
                // The pages above and below it are then added.
                case PageLayoutEnum.SinglePageContinous:
                    Page singlePage = m_oDocument.DocCatalog.Pages[this.ActivePageIndex];

                    int topPage = -1;
                    float offsetY = 0;
                    float offsetX = 0;
                    // offsetY is the screen Y of the active page's bottom edge. A negative value
                    // means the page has scrolled completely off the top.
                    offsetY = GetScaledHeight(singlePage) + m_oPixelOffset.Y;
                    offsetX = m_oPixelOffset.X + (GetScaledWidth(singlePage) / 2);

                    // Scroll up and show next page
                    if (offsetY < 0)
                    {
                        topPage = this.ActivePageIndex;
                        float tempOffset = 0;
                        // Steps down the document until a page's bottom edge reaches the screen,
                        // keeping tempOffset as the top of the last page reached. For example, at
                        // scale 1 with a scaled padding of 10, an offset of -1000 and pages 792
                        // high: the first bottom is at -208; the next page's top is at -198 and
                        // its bottom at 594, so that page becomes active with an offset of -198.
                        while (topPage < m_oDocument.DocCatalog.Pages.Count - 1 && offsetY < 0)
                        {
                            topPage++;

                            // Save the last pixel offset, that is so when switching active page
                            // the pixel offset remains consistent
                            Page tempPage = m_oDocument.DocCatalog.Pages[topPage];
                            tempOffset = offsetY + (PAGE_PADDING_IN_POINTS * m_fScale);

                            offsetY += GetScaledHeight(tempPage) + (PAGE_PADDING_IN_POINTS * m_fScale);
                        }
                        // This goes through the ActivePageIndex setter, so scrolling past a page
                        // can raise page-switch events and clears the annotation selection.
                        ActivePageIndex = topPage;
                        singlePage = m_oDocument.DocCatalog.Pages[this.ActivePageIndex];
                        // Save the last pixel offset
                        m_oPixelOffset = new BBPointF(m_oPixelOffset.X, tempOffset);
                    }
                    // Scroll down and show previous page
                    else if (m_oPixelOffset.Y > pDisplayHeight)
                    {
                        offsetY = m_oPixelOffset.Y;
                        topPage = this.ActivePageIndex;

                        while (topPage > 0 && offsetY > pDisplayHeight)
                        {
                            topPage--;
                            Page tempPage = m_oDocument.DocCatalog.Pages[topPage];
                            offsetY -= GetScaledHeight(tempPage) + (PAGE_PADDING_IN_POINTS * m_fScale);
                        }
                        ActivePageIndex = topPage;
                        singlePage = m_oDocument.DocCatalog.Pages[this.ActivePageIndex];
                        // Save the last pixel offset
                        m_oPixelOffset = new BBPointF(m_oPixelOffset.X, offsetY);
                    }

                    // Add the first page, since this is a single page view
                    fitPages.Add(new PageView(singlePage, m_oPixelOffset, GetScaledWidth(singlePage), GetScaledHeight(singlePage)));

                    // Check for the page above active page, if found add it to the fitPages
                    CheckPageAboveActivePage(fitPages);
                    // Check for the page below active page, if found add it to the fitPages
                    CheckPageBelowActivePage(fitPages, pDisplayHeight);

                    break;
            }

            return fitPages;
        }

        /// <summary>
        /// Puts earlier pages at the front of the list while they are visible in the gap above the
        /// active page, working upward until the gap is filled or page 0 has been passed. Each page
        /// is placed so that its bottom sits one scaled padding above the top of the page after it.
        /// </summary>
        private void CheckPageAboveActivePage(List<PageView> pPageViews)
        {
            // Nothing is added unless the active page's top is more than one scaled padding below
            // the top of the screen.
            if (m_oPixelOffset.Y > (PAGE_PADDING_IN_POINTS * m_fScale))
            {
                int topPage = this.ActivePageIndex - 1;

                float offsetY = m_oPixelOffset.Y - (PAGE_PADDING_IN_POINTS * m_fScale);
                while (topPage >= 0 && offsetY > 0)
                {
                    Page tempPage = m_oDocument.DocCatalog.Pages[topPage];
                    float tempHeight = GetScaledHeight(tempPage);
                    float tempWidth = GetScaledWidth(tempPage);

                    // The centre is computed and then half the width is subtracted again, so every
                    // neighbour's X equals the offset's X. The pages therefore share a left edge
                    // rather than being centred on one another.
                    float xOffsetScreenCentre = tempWidth / 2 + m_oPixelOffset.X;

                    float xOffsetScreenLeft = xOffsetScreenCentre - tempWidth / 2;

                    pPageViews.Insert(0, new PageView(tempPage, xOffsetScreenLeft, offsetY - tempHeight, tempWidth, tempHeight));

                    offsetY -= tempHeight + (PAGE_PADDING_IN_POINTS * m_fScale);
                    topPage--;
                }

            }
        }

        /// <summary>
        /// Appends the pages below the active one while their tops are still above pDisplayHeight.
        /// The first such page is considered only if at least one scaled padding of space is left
        /// at the bottom of the screen.
        /// </summary>
        private void CheckPageBelowActivePage(List<PageView> pPageViews, float pDisplayHeight)
        {
            int bottomPage = this.ActivePageIndex + 1;
            float offsetY = m_oPixelOffset.Y + GetScaledHeight(this.ActivePage) + (PAGE_PADDING_IN_POINTS * m_fScale);
            if (offsetY < pDisplayHeight - (PAGE_PADDING_IN_POINTS * m_fScale))
            {
                while (bottomPage < m_oDocument.DocCatalog.Pages.Count && offsetY < pDisplayHeight)
                {
                    Page tempPage = m_oDocument.DocCatalog.Pages[bottomPage];
                    float tempHeight = GetScaledHeight(tempPage);
                    float tempWidth = GetScaledWidth(tempPage);
                    float xOffsetScreenCentre = tempWidth / 2 + m_oPixelOffset.X;
                    float xOffsetScreenLeft = xOffsetScreenCentre - tempWidth / 2;
                    pPageViews.Add(new PageView(tempPage, xOffsetScreenLeft, offsetY, tempWidth, tempHeight));
                    offsetY += GetScaledHeight(tempPage) + (PAGE_PADDING_IN_POINTS * m_fScale);
                    bottomPage++;
                }
            }
        }

        /// <summary>
        /// Makes this object identical to the one specified, except for the document referenced.
        /// </summary>
        /// <param name="pDocumentTabInfo">The source to referene for synchronization.</param>
        /// <param name="pSyncDocument">Determines if the document referenced should be changed.</param>
        public void SynchronizeWith(DocumentContext pDocumentTabInfo, bool pSyncDocument)
        {
            // Scale, offset and rotation are always copied, while layout, scale type and page are
            // copied only when pSyncDocument is true. The fields are assigned directly, so
            // m_oDocument.SetScale is not called the way SetScale would call it. The page,
            // however, goes through the ActivePageIndex setter and its events.
            m_fScale = pDocumentTabInfo.m_fScale;
            this.m_oPixelOffset = pDocumentTabInfo.m_oPixelOffset;
            this.m_iRotation = pDocumentTabInfo.m_iRotation;
            if (pSyncDocument)
            {
                this.m_eScaleType = pDocumentTabInfo.m_eScaleType;
                this.m_ePageLayout = pDocumentTabInfo.m_ePageLayout;
                this.ActivePageIndex = pDocumentTabInfo.ActivePageIndex;
            }

            PlatformRedlineBase.Platform.DoDocumentContextUpdate(this, false);
            PlatformRedlineBase.Platform.DoDocumentContextScaleChange(this);
        }

        /// <summary>
        /// Gets the document canvas.
        /// </summary>
        public override IDocumentCanvasCore DocumentCanvas
        {
            get
            {
                return m_oDocumentCanvas;
            }
        }

        /// <summary>
        /// Sets the document canvas. Should only be used in exceptional circumstances.
        /// </summary>
        public void SetDocumentCanvas(IDocumentCanvasCore pDocumentCanvas)
        {
            // Swaps the canvas without any notification or re-layout. Later conversions and fits
            // use the new canvas's size.
            this.m_oDocumentCanvas = pDocumentCanvas;
        }

        public void SetScaleTypeInternal(ZoomFitEnu pZoomType)
        {
            // Changes only the scale type, leaving scale and offset as they are, and then signals
            // a scale change.
            m_eScaleType = pZoomType;
            PlatformRedlineBase.Platform.DoDocumentContextScaleChange(this);
        }

        public override BBPointF[] GetAnnotationDisplayPath(AnnotationMarkup ann)
        {
            // A group parent is drawn with the bounding path of the whole group, and any other
            // markup with its own path. Both combine the view scale with AFramework.BaseScaleX.
            if (ann.IsGroupedParent)
            {
                return ann.GetGroupBoundingPath(m_iRotation, m_fScale * AFramework.BaseScaleX, AFramework.BaseScaleX);
            }
            else
            {
                return ann.GetBoundingPath(m_iRotation, m_fScale * AFramework.BaseScaleX, AFramework.BaseScaleX);
            }
        }

        public override BBRectangleF GetAnnotationRect(Annotation ann)
        {
            // Reads rotation and scale through the properties, whereas the path and hit-test
            // methods read the fields directly.
            return ann.GetRect(this.Rotation, this.Scale, AFramework.BaseScaleX);
        }

        public CoreGraphics.CGPath GetAnnotationSelectableRegion(Annotation ann)
        {
            return ((ann.GetHitTester(m_iRotation, m_fScale * AFramework.BaseScaleX, AFramework.BaseScaleX)) as AppleHitTester).CGPath;
        }

        public override void SelectAnnotations(List<Annotation> pAnnotations)
        {
            // A null or empty list deselects everything through the ActiveAnnotation setter.
            if (pAnnotations == null || pAnnotations.Count == 0)
            {
                ActiveAnnotation = null;
                return;
            }
            this.ClearFocusedAnnotation();

            // Top-level entries are deactivated and grouped children are skipped, matching the
            // ActiveAnnotation setter.
            foreach (Annotation oAnnotation in m_oActiveAnnotations)
            {
                var annMarkup = oAnnotation as AnnotationMarkup;
                if (annMarkup != null && annMarkup.IsGroupedChild == true)
                    continue;

                oAnnotation.DeActivate();
            }

            m_oActiveAnnotations.Clear();

            List<Annotation> list = new List<Annotation>();
            foreach (Annotation annotation in pAnnotations)
            {
                // The new selection is normalised: only markups are kept, a grouped child is
                // replaced by its parent, and a parent is added only once. For example, the input
                // [child A1 of group A, A, note N] becomes [A, N].
                AnnotationMarkup asMarkup = annotation as AnnotationMarkup;
                if (asMarkup != null)
                {
                    if (annotation.IsGroupedParent)
                    {
                        if (list.Contains(annotation) == false)
                        {
                            list.Add(annotation);
                        }
                    }
                    else if (asMarkup.IsGroupedChild)
                    {
                        if (list.Contains(asMarkup.GroupParent) == false)
                        {
                            list.Add(asMarkup.GroupParent);
                        }
                    }
                    else
                    {
                        list.Add(annotation);
                    }
                }
            }

            // Each parent is then followed by all of its children, so [A, N] with A holding A1 and
            // A2 becomes [A, A1, A2, N].
            List<Annotation> list2 = new List<Annotation>();
            foreach (Annotation annotation2 in list)
            {
                list2.Add(annotation2);
                if (annotation2.IsGroupedParent)
                {
                    AnnotationMarkup markup = annotation2 as AnnotationMarkup;
                    foreach (AnnotationMarkup markup2 in markup.GroupChildren)
                    {
                        list2.Add(markup2);
                    }

                }
            }

            // Every entry goes into the list, but only the entries that are not grouped children
            // are activated.
            foreach (Annotation annotation3 in list2)
            {
                m_oActiveAnnotations.Add(annotation3);

                var annMarkup = annotation3 as AnnotationMarkup;
                if (annMarkup != null && annMarkup.IsGroupedChild == true)
                    continue;

                annotation3.Activate();
            }

            // Raised even when the new selection equals the previous one.
            AApplicationBase.Core.DoAnnotationsSwitch(m_oActiveAnnotations);
        }

        /// <summary>
        /// Searches only the annotations of the active page and selects the first one whose NameID
        /// equals pName. A null name, or no match, deselects.
        /// </summary>
        public void SelectAnnotationByName(string pName)
        {
            // Ensure we haven't ask to deselect.
            if (pName == null)
            {
                this.ActiveAnnotation = null; // Deselect annotation
                return;
            }

            Page oPage = ActivePage;
            if (oPage != null)
            {
                foreach (Annotation oAnnotation in oPage.Annotations)
                {
                    if (oAnnotation.NameID == pName)
                    {
                        this.ActiveAnnotation = oAnnotation;
                        return;
                    }
                }
            }

            this.ActiveAnnotation = null;  // Deselect annotation
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Attempt to find a page that the point fits in, taking care that a point could fit in two pages in two-page modes.
        /// 
        /// Note: The screen point provided will be used for the returned pPDFPoint as a screen offset.  In other words,
        /// the final output coordinate in pPDFPoint will be ( pScreenPoint.X - offset pixel screen, pScreenPoint.Y - offset pixel screen ).
        /// </summary>
        /// <param name="pPoint">The screen point.</param>
        /// <param name="pPage">The page.</param>
        /// <param name="pPDFPoint"></param>
        /// <returns></returns>
        public override bool TryFindPage(BBPointF pPoint, out Page pPage, out BBPointF pPDFPoint)
        {
            // pPoint is first tested as a PDF point against the active page's crop box. Only if it
            // misses, and the layout is neither Undefined nor SinglePage, is the screen point
            // converted up front checked against each visible page.
            pPDFPoint = pPoint;

            BBPointF oScreenPoint = m_oDocumentCanvas.PDFToScreen(pPDFPoint);
            pPage = null;

            Page oActivePage = ActivePage;
            if (oActivePage.CropBox.Contains(pPDFPoint))
            {
                pPage = oActivePage;
                return true;
            }

            // Next, check if we are in any multipage mode; if we are, other pages could be in range
            if (this.PageLayout != PageLayoutEnum.Undefined && this.PageLayout != PageLayoutEnum.SinglePage)
            {
                // For a hit on another page, the PDF point is recomputed for that page from the
                // screen point and the base scales.
                List<PageView> fitPages = GetFitPages();
                foreach (PageView pageView in fitPages)
                {
                    if (pageView.DisplayRectangleF.Contains(oScreenPoint))
                    {
                        pPage = pageView.Page;
                        pPDFPoint = pageView.ScreenToPDF(this, oScreenPoint, AFramework.BaseScaleX, AFramework.BaseScaleY);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Gets the page from a screen point
        /// </summary>
        /// <param name="pPoint">The screen point.</param>
        /// <param name="pPage">The page.</param>
        /// <param name="pPDFPoint">The pdf point translated.</param>
        /// <returns>If the point is valid and it fits in a page.</returns>
        public bool GetPageFromScreenPoint(BBPointF pPoint, out Page pPage, out BBPointF pPDFPoint)
        {
            // Unlike TryFindPage, the input here is a screen point. It is converted to PDF for the
            // active-page test, and the visible pages are then searched in every layout,
            // SinglePage included.
            pPDFPoint = pPoint;
            pPage = null;

            pPDFPoint = m_oDocumentCanvas.ScreenToPDF(pPoint);

            Page oActivePage = ActivePage;
            if (oActivePage.CropBox.Contains(pPDFPoint))
            {
                pPage = oActivePage;
                return true;
            }

            // Next, check the other visible pages; they could be in range
                List<PageView> fitPages = GetFitPages();
                foreach (PageView pageView in fitPages)
                {
                    if (pageView.DisplayRectangleF.Contains(pPoint))
                    {
                        pPage = pageView.Page;
                        // The PDF point is recomputed relative to the page that was hit, replacing
                        // the conversion done for the active page.
                        pPDFPoint = pageView.ScreenToPDF(this, pPoint, AFramework.BaseScaleX, AFramework.BaseScaleY);
                        return true;
                    }
                }
            return false;
        }

        /// <summary>
        /// Gets the documents canvas height
        /// </summary>
        /// <returns></returns>
        private float GetDocumentCanvasHeight()
        {
            return m_oDocumentCanvas.Size.Height;
        }

        /// <summary>
        /// Gets a page position from the current document context
        /// </summary>
        /// <returns>Current page position</returns>
        public PagePosition GetPagePosition()
        {
            // The snapshot is taken at the active page; see PagePosition for how it is stored and
            // applied again.
            return new PagePosition(this);
        }

        public void DeleteAnnotations()
        {
            // With nothing selected there is nothing to delete, and no transaction is started.
            if (m_oActiveAnnotations.Count == 0)
            {
                return;
            }

            // Iterates over a copy, so exactly the annotations selected at the start are deleted
            // even if deleting changes m_oActiveAnnotations.
            var annotations = new List<Annotation>(m_oActiveAnnotations);

            Annotation newActiveAnnotation = null;
            var transactionString = EditMarkupBase.ResolveDocTransactionDisplayText(EditMarkupBase.EditMarkupTransactionType.Delete, annotations);
            try
            {
                // All the deletions form one batch transaction whose display text is built from
                // the delete type and the list. End runs in finally, so the batch is closed even
                // if a delete throws.
                Redline.Core.BatchAnnotationManager.Begin(m_oDocument, transactionString);

                foreach (var ann in annotations)
                {
                    // Try to get the next annotation to focus on
                    if (newActiveAnnotation == null)
                    {
                        // Each deleted annotation's successor on the active page is tried in turn
                        // until one is found that is not itself being deleted. After that, no more
                        // candidates are looked up.
                        newActiveAnnotation = this.ActivePage.Annotations.Next(ann);
                        if (annotations.Contains(newActiveAnnotation))
                        {
                            newActiveAnnotation = null;
                        }
                    }
                    // Now actually delete
                    ann.Page.Annotations.Delete(ann, false);
                }
            }
            finally
            {
                Redline.Core.BatchAnnotationManager.End(m_oDocument);
            }
            // The selection is set only after the batch has closed, and null deselects.
            this.ActiveAnnotation = newActiveAnnotation;
        }

        /// <summary>
        /// Goes to the Next Annotation
        /// </summary>
        public void NextAnnotation()
        {
            // There are three cases. With a focused annotation, focus moves through the whole
            // document and may change the page. With a selection, the selection moves within the
            // active page only. With neither, the document's next focusable annotation is focused
            // if there is one, and otherwise an annotation of the page is selected.
            Annotation annotation = ActiveAnnotation;
            Annotation newAnnotation = null;

            // Achieve next focused from the document.
            if (m_oFocusedAnnotation != null)
            {
                newAnnotation = Document.Annotations.NextFocused(ActivePage, m_oFocusedAnnotation);
                if (newAnnotation != null && newAnnotation.Page != ActivePage)
                {
                    // The page is switched before the focus is set, so the newly focused
                    // annotation is on the active page.
                    SetPage(newAnnotation.Page.Index, false);
                }

                // Perform focus override.
                this.SetFocusedAnnotation(newAnnotation, false);
            }
                // Achieve next from page.
            else if (annotation != null)
            {
                newAnnotation = this.ActivePage.Annotations.Next(this.ActiveAnnotation);
                this.ActiveAnnotation = newAnnotation;
            }
            else // If we don't have anything selected, plus we can try the document for some reason.
            {
                Annotation testAnnotation = Document.Annotations.NextFocused(ActivePage, null);
                if (testAnnotation != null)
                {
                    if (testAnnotation.Page != ActivePage)
                    {
                        SetPage(testAnnotation.Page.Index, false);
                    }
                    newAnnotation = testAnnotation;

                    // Perform focus override.
                    SetFocusedAnnotation(newAnnotation, false);
                }
                else
                {
                    newAnnotation = this.ActivePage.Annotations.Next(null);
                    ActiveAnnotation = newAnnotation;
                }
            }

            if (newAnnotation != null)
            {
                BBRectangleF rect = m_oDocumentCanvas.PDFToScreen(GetAnnotationRect(newAnnotation));
                    JumpToMarkup(newAnnotation);
            }
        }

        /// <summary>
        /// Goes to the Previous Annotation
        /// </summary>
        public void PreviousAnnotation()
        {

            // Mirrors NextAnnotation, using PrevFocused and Previous in place of NextFocused and
            // Next.
            Annotation annotation = ActiveAnnotation;
            Annotation newAnnotation = null;

            // Achieve previous focused from the document.
            if (m_oFocusedAnnotation != null)
            {
                newAnnotation = Document.Annotations.PrevFocused(ActivePage, m_oFocusedAnnotation);
                if (newAnnotation != null && newAnnotation.Page != ActivePage)
                {
                    // The page is switched before the focus is set, as in NextAnnotation.
                    SetPage(newAnnotation.Page.Index, false);
                }

                // Perform focus override.
                SetFocusedAnnotation(newAnnotation, false);
            }
                // Achieve prev from page.
            else if (annotation != null)
            {
                newAnnotation = this.ActivePage.Annotations.Previous(ActiveAnnotation);
                this.ActiveAnnotation = newAnnotation;
            }
            else // If we don't have anything selected, plus we can try the document for some reason.
            {
                Annotation testAnnotation = Document.Annotations.PrevFocused(ActivePage, null);
                if (testAnnotation != null)
                {
                    if (testAnnotation.Page != ActivePage)
                    {
                        SetPage(testAnnotation.Page.Index, false);
                    }
                    newAnnotation = testAnnotation;

                    // Perform focus override.
                    SetFocusedAnnotation(newAnnotation, false);
                }
                else
                {
                    newAnnotation = this.ActivePage.Annotations.Previous(null);
                    ActiveAnnotation = newAnnotation;
                }
            }

            if (newAnnotation != null)
            {
                BBRectangleF rect = m_oDocumentCanvas.PDFToScreen(GetAnnotationRect(newAnnotation));
                    JumpToMarkup(newAnnotation);
            }
        }

        public override ActionGoTo GenerateActionForCurrentView()
        {
            // Builds a GoTo action that reproduces this view: the active page, the PDF location at
            // the canvas origin, and the current scale.
            ActionGoTo action = AAction.CreateAction(ActivePage.Document, AAction.ActionTypeEnu.GoTo) as ActionGoTo;
            UpdateActionForCurrentView(ActivePage, action);
            return action;
        }

        private void UpdateActionForCurrentView(Page pPage, ActionGoTo pActionGoTo)
        {
            // The PDF location under the screen origin point, under the current offset and scale,
            // becomes the action's target position.
            BBPointF location = m_oDocumentCanvas.ScreenToPDF(BBPointF.Empty);
            pActionGoTo.EditXYZ(pPage, location, m_fScale);
        }
        public override void ProcessMultiSelectAnnotation(Annotation pAnnotation)
        {
            // A null annotation changes nothing and raises no event.
            if (pAnnotation == null)
            {
                return;
            }
            // Multi-select toggling always resets the in-group selection and the focus first, and
            // ends by raising the annotations-switch event.
            SelectedInGroupAnnotations = new SelectedInGroupAnnotations();
            ClearFocusedAnnotation();

            List<AnnotationMarkup> groupChildren = null;
            AnnotationMarkup markup = pAnnotation as AnnotationMarkup;
            if (markup != null)
            {
                groupChildren = markup.GroupChildren.ToList();

                // If its a group and there is no children then its a blank group and there is no point in actually selecting it.
                if (groupChildren.Count == 0)
                {
                    // A childless markup that has a group parent is toggled as that parent
                    // together with its children.
                    AnnotationMarkup parent = markup.GroupParent as AnnotationMarkup;
                    if (parent != null)
                    {
                        pAnnotation = parent;
                        groupChildren = parent.GroupChildren as List<AnnotationMarkup>;
                    }
                }
            }

            // Removing: the annotation and its children are deactivated and taken out of the list.
            // If it was the primary selection, the new first entry is activated again.
            if (this.m_oActiveAnnotations.Contains(pAnnotation))
            {
                bool wasFirst = (m_oActiveAnnotations.IndexOf(pAnnotation) == 0);

                pAnnotation.DeActivate();
                m_oActiveAnnotations.Remove(pAnnotation);

                // Deactivate all children
                if (groupChildren != null && groupChildren.Count > 0)
                {
                    foreach (Annotation ann in groupChildren)
                    {
                        ann.DeActivate();
                        m_oActiveAnnotations.Remove(ann);
                    }
                }

                if (wasFirst)
                {
                    if (m_oActiveAnnotations.Count > 0)
                    {
                        m_oActiveAnnotations[0].Activate();
                    }
                }
            }
            else
            {
                // Adding appends at the end, so the primary selection changes only when the list
                // was empty before.
                m_oActiveAnnotations.Add(pAnnotation);
                pAnnotation.Activate();

                // Activate all children
                if (groupChildren != null && groupChildren.Count > 0)
                {
                    foreach (Annotation ann in groupChildren)
                    {
                        m_oActiveAnnotations.Add(ann);
                        ann.Activate();
                    }
                }
            }
            AApplicationBase.Core.DoAnnotationsSwitch(m_oActiveAnnotations);
        }


        /// <summary>
        /// Zoom fits the document using the type specified. If the fit type is "CenterPage"
        /// then nothing happens, because this fit type is not available through this method.
        /// </summary>
        /// <param name="pZoomFit">Zoom fit.</param>
        public override void ZoomFit(ZoomFitEnu pZoomFit, bool pKeepOffset)
        {
            // Computes a fit scale from the active page's size and the canvas size, then sets the
            // offset and the scale. Only the single-page style layouts set a page size, and when
            // the size stays 0 the method returns without changing the view.
            Page oPage = this.ActivePage;
            float fPageWidth = 0;
            float fPageHeight = 0;
            float fLeftPad = EDGEPAD_IN_PIXELS;
            float fTopPad = EDGEPAD_IN_PIXELS;
            float fPadding = 10;
            float fRightPad = 10;
            float fOffsetAdd = 0;
            switch (this.PageLayout)
            {
                case PageLayoutEnum.Undefined:
                case PageLayoutEnum.SinglePage:
                case PageLayoutEnum.SinglePageContinous:
                case PageLayoutEnum.Reader:
                    fPageWidth = this.ActivePageWidth * AFramework.BaseScaleX;
                    fPageHeight = this.ActivePageHeight * AFramework.BaseScaleY;
                    break;
                case PageLayoutEnum.ContinousFacing:
                case PageLayoutEnum.ContinousRightFacing:
                case PageLayoutEnum.RightFacing:
                case PageLayoutEnum.LeftFacing:
                    break;
            }
            if (fPageWidth == 0 || fPageHeight == 0)
            {
                return;
            }
            float fTempScale = 1.0f;
            // Each factor is the canvas size minus a small margin, divided by the scaled page
            // size. For example, an 800x1000 canvas and a 612x792 page at base scale 1 give
            // 790/612, about 1.29, and 990/792 = 1.25, so FitWhole picks 1.25.
            float fWidthFactor = (DocumentCanvas.Size.Width - fPadding) / fPageWidth;
            float fHeightFactor = (DocumentCanvas.Size.Height - fRightPad) / fPageHeight;
            switch (pZoomFit)
            {
                case ZoomFitEnu.FitWhole:
                    fTempScale = Math.Min(fWidthFactor, fHeightFactor);
                    float fCenterWidthScaled = fTempScale * fPageWidth + fOffsetAdd;
                    // FitWhole also centres the page. With the example above, the left pad is (800
                    // - 765) / 2 = 17.5 and the top pad is (1000 - 990) / 2 = 5.
                    fLeftPad = (DocumentCanvas.Size.Width - fCenterWidthScaled) / 2;
                    float fCenterHeightScaled = fTempScale * fPageHeight;
                    fTopPad = (DocumentCanvas.Size.Height - fCenterHeightScaled) / 2;
                    break;
                case ZoomFitEnu.FitWidth:
                    fTempScale = fWidthFactor;
                    break;
                case ZoomFitEnu.FitHeight:
                    fTempScale = fHeightFactor;
                    break;
                // CustomPercentage always resets the scale to 100%.
                case ZoomFitEnu.CustomPercentage:
                    fTempScale = 1.0f;
                    break;
                case ZoomFitEnu.CenterPage:
                    // Unable to perform Zoom fit if to remain centered on current page location.
                    return;
            }

            // Center align single pages
            switch (this.PageLayout)
            {
                case PageLayoutEnum.ContinousFacing:
                case PageLayoutEnum.ContinousRightFacing:
                case PageLayoutEnum.RightFacing:
                case PageLayoutEnum.LeftFacing:
                    // Center align the odd pages
                    if (oPage.Index % 2 == 0)
                    {
                        float nScaledWidth = fTempScale * fPageWidth;
                        fLeftPad = fLeftPad + nScaledWidth / 2 + PAGE_PADDING_IN_POINTS;
                    }
                    else
                    {
                        // Align left for a custom percentage
                        if (pZoomFit == ZoomFitEnu.CustomPercentage)
                        {
                            fLeftPad = EDGEPAD_IN_PIXELS;
                        }
                        else
                        {
                            // Do nothing for fitting width and fitting height
                        }
                    }
                    break;
            }

            // Maintain the view offset to remain centered at the origin while rescaling
            if (pKeepOffset)
            {
                // Keeping the offset scales the vertical offset by the ratio of the new scale to
                // the old one, so the same document position stays at the top. An offset equal to
                // the edge pad counts as "at the top" and is left alone. For example, an offset Y
                // of -400 at scale 2 refitted to 1.25 becomes -250.
                if (pZoomFit == ZoomFitEnu.FitWidth || pZoomFit == ZoomFitEnu.FitWhole)
                {
                    BBPointF pPoint = this.ScreenOffset;
                    if (!BBMath.Equals(pPoint.Y, EDGEPAD_IN_PIXELS))
                    {
                        float scale = Scale;
                        fTopPad = (pPoint.Y / scale * fTempScale);
                    }
                }
            }
            // The offset is set before the scale, both without a refresh. The canvas is refreshed
            // only when this document is the application's active document.
            SetPixelOffset(new BBPointF(fLeftPad, fTopPad), false);
            SetScale(fTempScale, pZoomFit, false);

            if (AApplicationBase.Core.ActiveDocument == Document)
            {
                ((IDocumentCanvas)m_oDocumentCanvas).Refresh();
            }
        }

        public override void JumpToRectangle(Page pPage, BBRectangleF pRectangle, bool pCenter, bool pRefresh)
        {

            // Switches the page first so that PDFToScreen maps the rectangle on the correct page.
            if (pPage != ActivePage)
            {
                SetPage(pPage.Index, false);
            }

            BBRectangleF oFitPageRect = DocumentCanvas.PDFToScreen(pRectangle);

            // Ensure the markup fits in the visible screen area
            BBRectangleF screeRect = new BBRectangleF(0, 0, DocumentCanvas.Size.Width, DocumentCanvas.Size.Height);

            // A rectangle that is already fully on screen leaves the view unchanged.
            if (screeRect.Contains(oFitPageRect))
            {
                return;
            }

            float fWidthDelta = screeRect.Width - oFitPageRect.Width;
            float fHeightDelta = screeRect.Height - oFitPageRect.Height;

            // Zoom if fit page doesn't work.
            if (fWidthDelta < 0 || fHeightDelta < 0)
            {
                // A rectangle larger than the canvas in either direction is zoomed to instead of
                // scrolled to.
                ZoomToRectangle(oFitPageRect);
                return;
            }

            // Otherwise the view is either centred on the rectangle at the current scale, or
            // nudged just enough to bring each off-screen edge back in with a margin of 36 times
            // the base scale.
            if (pCenter)
            {
                PageCenterPoint(new BBPointF(pRectangle.X + pRectangle.Width / 2, pRectangle.Y + pRectangle.Height / 2), Scale, pRefresh);
            }
            else
            {
                BBPointF newOffset = ScreenOffset;

                if (oFitPageRect.X < 0)
                {
                    // For example, a rectangle starting at X = -50 with base scale 1 moves the
                    // offset right by 86.
                    newOffset.X += -oFitPageRect.X + 36 * AFramework.BaseScaleX;
                }

                if (oFitPageRect.Y < 0)
                {
                    newOffset.Y += -oFitPageRect.Y + 36 * AFramework.BaseScaleY;
                }

                // An overflow on the right or the bottom moves the offset the other way, by the
                // overflow plus the same margin.
                if (oFitPageRect.X + oFitPageRect.Width > screeRect.Width)
                {
                    newOffset.X -= (oFitPageRect.X + oFitPageRect.Width) - screeRect.Width + 36 * AFramework.BaseScaleX;
                }

                if (oFitPageRect.Y + oFitPageRect.Height > screeRect.Height)
                {
                    newOffset.Y -= (oFitPageRect.Y + oFitPageRect.Height) - screeRect.Height + 36 * AFramework.BaseScaleY;
                }

                SetPixelOffset(newOffset, pRefresh);
            }

        }

        /// <summary>
        /// Zooms by pFactor around a screen point so that the point stays fixed on screen. The new
        /// scale is clamped only in the direction of travel, and the factor is then recomputed from
        /// the clamped scale so the offset calculation matches the scale actually applied.
        /// </summary>
        public override void ZoomToPoint(BBPointF pPoint, float pFactor)
        {
            float fNewScale = Scale * pFactor;
            if (fNewScale > MAX_ZOOM && pFactor > 1)
            {
                fNewScale = MAX_ZOOM;
                pFactor = (fNewScale / Scale);
            }

            if (fNewScale < MIN_ZOOM && pFactor < 1)
            {
                fNewScale = MIN_ZOOM;
                pFactor = (fNewScale / Scale);
            }

            // This is the currently selected point to zoom from in screen coordinates
            float fScreenSpaceX = pPoint.X - ScreenOffset.X;
            float fScreenSpaceY = pPoint.Y - ScreenOffset.Y;

            // For example, with an offset of (0, 0), the point at (100, 200) and a factor of 2,
            // the new offset is (-100, -200). Content that was 100 px right of the origin is now
            // 200 px right of an origin at -100, so it stays at screen X 100.
            BBPointF pPixelOffset = new BBPointF(ScreenOffset.X - ((fScreenSpaceX * pFactor) - fScreenSpaceX),
                                                 ScreenOffset.Y - ((fScreenSpaceY * pFactor) - fScreenSpaceY));
            
            SetPixelOffset(pPixelOffset, false);
            // The scale type becomes CenterPage, so later page changes and refits no longer
            // reapply a fit mode.
            SetScale(fNewScale, ZoomFitEnu.CenterPage, false);
        }

        #endregion

        #region Inner Classes

        internal delegate void PageNumberHandler(int pNumber);

        /// <summary>
        /// A snapshot of a context's view state (page, offset, scale, rotation, scale type, layout,
        /// display size and base scale) that can be stored as text and applied again later. Being
        /// nested, it reads and writes the context's fields directly, so applying a snapshot
        /// bypasses the property setters and their clamping.
        /// </summary>
        public class PagePosition
        {
            #region Members

            private DocumentContext m_oContext;
            private int m_iPageIndex;
            private BBPointF m_oPageOffset;
            private float m_fPagescale;
            private int m_iPageRotation;
            private ZoomFitEnu m_ePageScaleType;
            private PageLayoutEnum m_ePageLayoutType;
            private float m_fDisplayWidth;
            private float m_fDisplayHeight;
            private float m_fBaseScale;

            #endregion

            #region Constructors

            /// <summary>
            /// Captures the context's current state at its active page. The index is normalised by
            /// the ActivePageIndex getter.
            /// </summary>
            public PagePosition(DocumentContext pDocumentContext)
                : this(pDocumentContext, pDocumentContext.ActivePageIndex)
            {
            }

            public PagePosition(DocumentContext pDocumentContext, string pFromString)
                : this(pDocumentContext, -1)
            {
                // Parses the text produced by ToString. The display size defaults to -1, meaning
                // "unknown", which makes CenterPage reuse the stored scale as it is when the
                // position is applied.
                m_fDisplayWidth = -1;
                m_fDisplayHeight = -1;
                m_fBaseScale = AFramework.BaseScaleX;

                // Seven, nine or ten fields are accepted, so shorter strings without the display
                // size or base scale still load. For any other count, the offset, scale, rotation
                // and modes keep the values taken from the context.
                bool pageIndexFound = false;
                string[] parts = pFromString.Split('|');
                // note that we have to accept length of the parts that did not have
                // some of the values yet
                if (parts.Length == 7 || parts.Length == 9 || parts.Length == 10)
                {
                    // A failed TryParse writes 0 into its out field, so a malformed scale or
                    // rotation becomes 0 rather than keeping the context's value. The offset and
                    // the two mode fields go through temporaries and do keep the context's values.
                    pageIndexFound = int.TryParse(parts[0], out m_iPageIndex);
                    float tempx = 0;
                    float tempy = 0;
                    if (float.TryParse(parts[1], NumberStyles.Float, PDFUtil.NFI, out tempx) &&
                        float.TryParse(parts[2], NumberStyles.Float, PDFUtil.NFI, out tempy))
                    {
                        m_oPageOffset = new BBPointF(tempx, tempy);
                    }
                    float.TryParse(parts[3], NumberStyles.Float, PDFUtil.NFI, out m_fPagescale);
                    int.TryParse(parts[4], out m_iPageRotation);
                    int tempi;
                    if (int.TryParse(parts[5], out tempi))
                    {
                        m_ePageScaleType = (ZoomFitEnu)tempi;
                    }
                    if (int.TryParse(parts[6], out tempi))
                    {
                        m_ePageLayoutType = (PageLayoutEnum)tempi;
                    }
                    if (parts.Length == 9 || parts.Length == 10)
                    {
                        if (float.TryParse(parts[7], NumberStyles.Float, PDFUtil.NFI, out tempx) &&
                            float.TryParse(parts[8], NumberStyles.Float, PDFUtil.NFI, out tempy))
                        {
                            m_fDisplayWidth = tempx;
                            m_fDisplayHeight = tempy;
                        }
                    }
                    if (parts.Length == 10)
                    {
                        if (float.TryParse(parts[9], NumberStyles.Float, PDFUtil.NFI, out tempx))
                        {
                            m_fBaseScale = tempx;

                            // Handle cross-platform conversion
                            if (!BBMath.Equals(m_fBaseScale, AFramework.BaseScaleX))
                            {
                                m_fPagescale *= m_fBaseScale / AFramework.BaseScaleX;
                                m_fBaseScale = AFramework.BaseScaleX;
                            }
                        }
                    }
                }
                // If the page index field was missing or unreadable, the context's active page is
                // used.
                if (!pageIndexFound && pDocumentContext != null)
                {
                    m_iPageIndex = pDocumentContext.ActivePageIndex;
                }
            }

            public PagePosition(DocumentContext pDocumentContext, int pPageIndex)
            {
                m_oContext = pDocumentContext;
                m_iPageIndex = pPageIndex;
                if (m_oContext != null)
                {
                    m_oPageOffset = m_oContext.m_oPixelOffset;
                    m_fPagescale = m_oContext.m_fScale;
                    m_iPageRotation = m_oContext.m_iRotation;
                    m_ePageScaleType = m_oContext.m_eScaleType;
                    m_ePageLayoutType = m_oContext.m_ePageLayout;
                    m_fDisplayWidth = m_oContext.DocumentCanvas.Size.Width;
                    m_fDisplayHeight = m_oContext.DocumentCanvas.Size.Height;
                    m_fBaseScale = AFramework.BaseScaleX;
                }
                else
                {
                    // Without a context the snapshot uses fixed defaults: 100%, custom percentage,
                    // single page, a 1024x768 display and an empty offset.
                    m_oPageOffset = BBPointF.Empty;
                    m_fPagescale = 1f;
                    m_iPageRotation = 0;
                    m_ePageScaleType = ZoomFitEnu.CustomPercentage;
                    m_ePageLayoutType = PageLayoutEnum.SinglePage;
                    m_fDisplayWidth = 1024f;
                    m_fDisplayHeight = 768f;
                    m_fBaseScale = AFramework.BaseScaleX;
                }
            }

            #endregion

            #region Properties

            public int PageIndex
            {
                get
                {
                    return m_iPageIndex;
                }
            }

            public DocumentContext DocumentContext
            {
                get
                {
                    return m_oContext;
                }
            }

            public bool CanLightRefresh
            {
                // True when page, rotation, scale type and layout all still match the context, so
                // that only the offset or the scale can differ.
                get
                {
                    // Page, Scale Type, Layout & Rotation
                    if (m_oContext.m_iPrivateActivePageIndex != m_iPageIndex)
                    {
                        return false;
                    }
                    else if (m_oContext.m_iRotation != m_iPageRotation)
                    {
                        return false;
                    }
                    else if (m_oContext.m_eScaleType != m_ePageScaleType)
                    {
                        return false;
                    }
                    else if (m_oContext.m_ePageLayout != m_ePageLayoutType)
                    {
                        return false;
                    }
                    return true;
                }
            }
            #endregion

            #region Public Methods

            public void ApplyPosition(bool pFollowing)
            {
                ApplyPosition(pFollowing, true);
            }

            public void ApplyPosition(bool pFollowing, bool pFireEvents)
            {
                // Restores the snapshot into its context. An unloaded document is reloaded first,
                // then page, offset, rotation, scale type and layout are written straight into the
                // fields, and the scale (and for some scale types the offset) is recomputed for
                // the current canvas.
                if (m_oContext.Document.Unloaded)
                {
                    m_oContext.Document.Reload();
                }

                bool pageChanged = !(m_oContext.m_iPrivateActivePageIndex == m_iPageIndex);

                // Events fire only when pFireEvents is true: the before-switch event now, and the
                // page-switch, update and scale-change events at the end.
                if (pageChanged && pFireEvents)
                {
                    PlatformRedlineBase.Platform.DoBeforeDocumentContextPageSwitch(m_oContext);
                }

                // Assigned directly, so there is none of the clamping or selection reset that the
                // ActivePageIndex setter performs.
                m_oContext.m_iPrivateActivePageIndex = m_iPageIndex;
                m_oContext.m_oPixelOffset = m_oPageOffset;
                if (m_oContext.m_ePageLayout != m_ePageLayoutType)
                {
                    m_oContext.PageLayoutChanged = true;
                }
                m_oContext.m_iRotation = m_iPageRotation;
                m_oContext.m_eScaleType = m_ePageScaleType;
                m_oContext.m_ePageLayout = m_ePageLayoutType;

                var m_oDocumentCanvas = m_oContext.DocumentCanvas;
                float fLeftPad = EDGEPAD_IN_PIXELS;
                float fTopPad = EDGEPAD_IN_PIXELS;
                float fPageWidth = 0f;
                float fPageHeight = 0f;
                float fPadding = 10;
                float fRightPad = 10;
                float fOffsetAdd = 0;
                switch (m_ePageLayoutType)
                {
                    case PageLayoutEnum.Undefined:
                    case PageLayoutEnum.SinglePage:
                    case PageLayoutEnum.SinglePageContinous:
                    case PageLayoutEnum.Reader:
                        fPageWidth = m_oContext.ActivePageWidth * AFramework.BaseScaleX;
                        fPageHeight = m_oContext.ActivePageHeight * AFramework.BaseScaleY;
                        break;
                    case PageLayoutEnum.ContinousFacing:
                    case PageLayoutEnum.ContinousRightFacing:
                    case PageLayoutEnum.RightFacing:
                    case PageLayoutEnum.LeftFacing:
                        {
                            // Find the largest width and height pages and fit those to the screen.  
                            // We need these to fit nicely together as we page up and down.
                            float fMaxWidth = 0.0001f;
                            float fMaxHeight = 0.0001f;
                            // GetFitPages runs after the layout field has been restored above, so
                            // it sees the restored layout.
                            List<PageView> fitPages = m_oContext.GetFitPages();
                            foreach (PageView pageView in fitPages)
                            {
                                Page page = pageView.Page;
                                if (page.Width > fMaxWidth)
                                {
                                    fMaxWidth = page.Width;
                                }
                                if (page.Height > fMaxHeight)
                                {
                                    fMaxHeight = page.Height;
                                }
                            }
                            // At 90 or 270 degrees, width and height swap roles. Any other
                            // rotation value leaves the size at 0 and the method returns below.
                            switch (m_oContext.Rotation)
                            {
                                case 0:
                                case 180:
                                    fPageWidth = fMaxWidth * AFramework.BaseScaleX * 2; // Double the width for 2 page views.
                                    fPageHeight = fMaxHeight * AFramework.BaseScaleY;
                                    break;
                                case 90:
                                case 270:
                                    fPageHeight = fMaxWidth * AFramework.BaseScaleX;
                                    fPageWidth = fMaxHeight * AFramework.BaseScaleY * 2; // Double the width for 2 page views.
                                    break;
                            }
                            // Facing layouts use a wider margin and add 10 to the centred width.
                            fPadding = 20;
                            fOffsetAdd = 10;
                        }
                        break;

                    default:
                        break;
                }
                if (fPageWidth == 0 || fPageHeight == 0)
                {
                    return;
                }
                float fTempScale = 1.0f;
                float fWidthFactor = (m_oDocumentCanvas.Size.Width - fPadding) / fPageWidth;
                float fHeightFactor = (m_oDocumentCanvas.Size.Height - fRightPad) / fPageHeight;
                switch (m_ePageScaleType)
                {
                    case ZoomFitEnu.FitWidth:
                        // FitWidth recomputes the scale for this canvas. If it differs from the
                        // stored scale, X goes back to the edge pad and Y is scaled by the ratio.
                        // For example, a stored Y of -600 at scale 1.5 on a canvas whose fit is
                        // 1.0 gives -400.
                        m_oContext.m_fScale = fWidthFactor;
                        if (!BBMath.Equals(m_fPagescale, fWidthFactor))
                        {
                            fLeftPad = EDGEPAD_IN_PIXELS;
                            fTopPad = (m_oPageOffset.Y * fWidthFactor) / m_fPagescale;
                            m_oContext.m_oPixelOffset = new BBPointF(fLeftPad, fTopPad);
                        }
                        break;
                    case ZoomFitEnu.FitHeight:
                        // FitHeight takes the new fit scale but keeps the restored offset
                        // unchanged.
                        m_oContext.m_fScale = fHeightFactor;
                        break;
                    case ZoomFitEnu.FitWhole:
                        // FitWhole recentres from scratch and ignores the stored offset.
                        fTempScale = Math.Min(fWidthFactor, fHeightFactor);
                        float fCenterWidthScaled = fTempScale * fPageWidth + fOffsetAdd;
                        fLeftPad = (m_oDocumentCanvas.Size.Width - fCenterWidthScaled) / 2;
                        float fCenterHeightScaled = fTempScale * fPageHeight;
                        fTopPad = (m_oDocumentCanvas.Size.Height - fCenterHeightScaled) / 2;
                        switch (m_oContext.PageLayout)
                        {
                            case PageLayoutEnum.ContinousFacing:
                            case PageLayoutEnum.ContinousRightFacing:
                            case PageLayoutEnum.RightFacing:
                            case PageLayoutEnum.LeftFacing:
                                Page page = m_oContext.ActivePage;
                                // Even indexes start just right of the centre line, one padding
                                // away from it. Odd indexes are shifted so that their right side
                                // ends at the centre.
                                if (m_iPageIndex % 2 == 0)
                                {
                                    float nScaledWidth = fTempScale * fPageWidth;
                                    fLeftPad = fLeftPad + nScaledWidth / 2 + PAGE_PADDING_IN_POINTS;
                                }
                                else
                                {
                                    switch (m_iPageRotation) {
                                        case 0: case 180:
                                            float fOldWidth = fTempScale * fPageWidth / 2f;
                                            float pageWidth = fTempScale * page.Width * AFramework.BaseScaleX;
                                            fLeftPad = fTempScale * fPageWidth + fOffsetAdd;
                                            fLeftPad = (m_oDocumentCanvas.Size.Width - fLeftPad) / 2;
                                            fLeftPad += fOldWidth - pageWidth;
                                            break;
                                        case 90: case 270:
                                            float fOldHeight = fTempScale * fPageWidth / 2f;
                                            float pageHeight = fTempScale * page.Height * AFramework.BaseScaleX;
                                            fLeftPad = fTempScale * fPageWidth + fOffsetAdd;
                                            fLeftPad = (m_oDocumentCanvas.Size.Width - fLeftPad) / 2;
                                            fLeftPad += fOldHeight - pageHeight;
                                            break;
                                    }
                                }
                                break;
                        }
                        m_oContext.m_oPixelOffset = new BBPointF(fLeftPad, fTopPad);
                        m_oContext.m_fScale = fTempScale;
                        break;
                    case ZoomFitEnu.CustomPercentage:
                        m_oContext.m_fScale = 1.0f;
                        break;
                    case ZoomFitEnu.CenterPage:
                        {
                            // CenterPage: with an unknown display size the stored scale is reused.
                            // Otherwise scale and offset are divided by the larger of the
                            // old-to-new width and height ratios. For example, a snapshot stored
                            // on 1600x1200 and applied on 800x800 gives ratios 2 and 1.5, so scale
                            // and offset are halved.
                            if (m_fDisplayWidth <= 0)
                            {
                                m_oContext.m_fScale = m_fPagescale;
                            }
                            else
                            {
                                float fTempWidthFactor = m_fDisplayWidth / m_oDocumentCanvas.Size.Width;
                                float fTempHeightFactor = m_fDisplayHeight / m_oDocumentCanvas.Size.Height;
                                if (fTempWidthFactor > fTempHeightFactor)
                                {
                                    m_oContext.m_fScale = m_fPagescale / fTempWidthFactor;
                                    m_oContext.m_oPixelOffset = new BBPointF(m_oContext.m_oPixelOffset.X / fTempWidthFactor,
                                                                             m_oContext.m_oPixelOffset.Y / fTempWidthFactor);
                                }
                                else
                                {
                                    m_oContext.m_fScale = m_fPagescale / fTempHeightFactor;
                                    m_oContext.m_oPixelOffset = new BBPointF(m_oContext.m_oPixelOffset.X / fTempHeightFactor,
                                                                             m_oContext.m_oPixelOffset.Y / fTempHeightFactor);
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }

                if (pageChanged && pFireEvents)
                {
                    AApplicationBase.Core.DoDocumentContextPageSwitch(m_oContext);
                }

                if (pFireEvents)
                {
                    PlatformRedlineBase.Platform.DoDocumentContextUpdate(m_oContext, pFollowing);
                    PlatformRedlineBase.Platform.DoDocumentContextScaleChange(m_oContext);
                }
            }

            public override bool Equals(object obj)
            {
                // Compares the snapshot with a DocumentContext; any other argument, another
                // PagePosition included, gives false. Document, page, scale type, layout and
                // rotation must match before the offset test, which depends on the scale type.
                DocumentContext other = obj as DocumentContext;
                if (other != null)
                {
                    if (m_oContext.Document != other.Document ||
                        m_iPageIndex != other.m_iPrivateActivePageIndex ||
                        m_ePageScaleType != other.m_eScaleType ||
                        m_ePageLayoutType != other.m_ePageLayout ||
                        m_iPageRotation != other.m_iRotation)
                    {
                        return false;
                    }
                    switch (m_ePageScaleType)
                    {
                        case ZoomFitEnu.FitWhole:
                            // FitWhole always recentres on apply, so the offset is not compared.
                            return true;
                        case ZoomFitEnu.FitWidth:
                            // If scales dont match, then test the y offsets
                            if (!BBMath.Equals(m_fPagescale, m_oContext.Scale))
                            {
                                return BBMath.Equals(m_oContext.ScreenOffset.Y, m_oPageOffset.Y * m_oContext.Scale / m_fPagescale);
                            }

                            // Else just get out with compare on the offsets
                            return m_oPageOffset.Equals(other.m_oPixelOffset);
                        case ZoomFitEnu.FitHeight:
                            return (m_oPageOffset == other.m_oPixelOffset);
                        case ZoomFitEnu.CustomPercentage:
                            // CustomPercentage matches only at exactly 100% with the same offset
                            // and scale.
                            return (m_oPageOffset == other.m_oPixelOffset &&
                                    m_fPagescale == other.m_fScale &&
                                    m_fPagescale == 1f);
                        case ZoomFitEnu.CenterPage:
                            // On a canvas of the same size, the offsets are compared through
                            // PDFUtil.ComparePoint with an argument of 1. Otherwise the stored
                            // offset is first rescaled the same way ApplyPosition does for
                            // CenterPage.
                            if (m_oContext.DocumentCanvas.Size.Width == m_fDisplayWidth && m_oContext.DocumentCanvas.Size.Height == m_fDisplayHeight)
                            {
                                return PDFUtil.ComparePoint(m_oPageOffset, other.m_oPixelOffset, 1f);
                            }
                            else
                            {
                                BBPointF point = BBPointF.Empty;
                                float fTempWidthFactor = m_fDisplayWidth / m_oContext.DocumentCanvas.Size.Width;
                                float fTempHeightFactor = m_fDisplayHeight / m_oContext.DocumentCanvas.Size.Height;
                                if (fTempWidthFactor > fTempHeightFactor)
                                {
                                    point = new BBPointF(m_oPageOffset.X / fTempWidthFactor, m_oPageOffset.Y / fTempWidthFactor);
                                }
                                else
                                {
                                    point = new BBPointF(m_oPageOffset.X / fTempHeightFactor, m_oPageOffset.Y / fTempHeightFactor);
                                }
                                return PDFUtil.ComparePoint(point, other.m_oPixelOffset, 1f);
                            }
                    }
                }
                return false;
            }

            public override int GetHashCode()
            {
                // The hash follows the serialized text, so it changes whenever any stored field
                // changes.
                return (ToString().GetHashCode());
            }

            public override string ToString()
            {
                // Writes ten pipe-separated fields in the order the string constructor reads them:
                // page, offset X, offset Y, scale, rotation, scale type, layout, display width,
                // display height and base scale. The floats are formatted with PDFUtil.NFI, the
                // same format used for parsing, and the enums are written as ints.
                StringBuilder sb = new StringBuilder();
                sb.Append(m_iPageIndex);
                sb.Append('|');
                sb.Append(m_oPageOffset.X.ToString(PDFUtil.NFI));
                sb.Append('|');
                sb.Append(m_oPageOffset.Y.ToString(PDFUtil.NFI));
                sb.Append('|');
                sb.Append(m_fPagescale.ToString(PDFUtil.NFI));
                sb.Append('|');
                sb.Append(m_iPageRotation);
                sb.Append('|');
                sb.Append((int)m_ePageScaleType);
                sb.Append('|');
                sb.Append((int)m_ePageLayoutType);
                sb.Append('|');
                sb.Append(m_fDisplayWidth.ToString(PDFUtil.NFI));
                sb.Append('|');
                sb.Append(m_fDisplayHeight.ToString(PDFUtil.NFI));
                sb.Append('|');
                sb.Append(m_fBaseScale.ToString(PDFUtil.NFI));
                return sb.ToString();
            }

            public static int GetPageIndex(string pPagePosition)
            {
                // Reads only the first field. It returns -1 when there is no bar, when the bar is
                // the first character, or when the text before it is not an integer. For example,
                // "4|0|..." gives 4 and "|0" gives -1.
                int bar = pPagePosition.IndexOf('|');
                if (bar > 0)
                {
                    string pageIndexText = pPagePosition.Substring(0, bar);
                    int index;
                    if (int.TryParse(pageIndexText, out index))
                    {
                        return index;
                    }
                }
                return -1;
            }

            #endregion

            #region Global Methods

            private static BBPointF ScreenToPDF(BBPointF pScreenPoint, Page pPage, BBPointF pOffset, float pScale, float pBaseScaleX, float pBaseScaleY, int pRotation)
            {
                float x;
                float y;
                switch (pRotation % 360)
                {
                    case 0:
                    default:
                        x = (pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX);
                        y = pPage.Height - ((pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY));
                        break;
                    case 90:
                        y = (pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX);
                        x = ((pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY));
                        break;
                    case 180:
                        x = pPage.Width - ((pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX));
                        y = ((pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY));
                        break;
                    case 270:
                        y = pPage.Height - ((pScreenPoint.X - pOffset.X) / (pScale * pBaseScaleX));
                        x = pPage.Width - ((pScreenPoint.Y - pOffset.Y) / (pScale * pBaseScaleY));
                        break;
                }
                return pPage.ConvertToPDF(x, y);
            }

            #endregion

            #region Helper Methods

            public void MakeLayoutReaderMode()
            {
                // Changes only the snapshot's layout; the context changes when the position is
                // applied.
                m_ePageLayoutType = PageLayoutEnum.Reader;
            }

            #endregion
        }

        #endregion
    }

}
