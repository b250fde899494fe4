/*
 * Describes how pages of a source document are placed as a layer onto a base page: how the layer
 * is created or merged, its name and colour, blend mode and opacity, rotation, scale, offsets and
 * align points, on top of the page range kept by the base class. The item's DLIType steers
 * everything. ResetLayerItem fills defaults from fixed values or from one of two preference
 * groups. The getters report fixed placement for Target and OverlayBase, while the setters always
 * write the backing fields. The Formatted methods convert between the stored offsets and scale and
 * the units or relative scale a user sees, and BuildTransform combines the settings into one
 * matrix, from align points when both items have them and from offset, scale and rotation
 * otherwise.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using ValviDor.Model.PDF.Core;

namespace PlatformCommon
{
    #region Public Classess

    /// <summary>
    /// Holds the placement settings for one layer entry. Whatever is stored, Target and OverlayBase
    /// items report zero rotation and offset, a scale of 1, Absolute scale type, Inches, and
    /// centred starts. Close, Ref and Project fall to the default branches of those getters and use
    /// their stored values, as OverlayNormal does.
    /// </summary>
    public class DocumentLayerItem : PageRangeDocItem
    {
        #region Constructor / Destructor

        /// <summary>
        /// The type and force-import flag are stored before ResetLayerItem runs, because its switch
        /// reads m_eDLIType and, for AddLayer, m_bForceLayerImport. If reset ran first, it would
        /// act on the field default, which is Target (0). The page range starts as only the active
        /// page in Custom mode, but the AddLayer and overlay branches of the reset may replace
        /// PageRangeType from preferences.
        /// </summary>
        public DocumentLayerItem(Page pBasePage, Document pDoc, List<int> pPages, int pActivePage, string pLayerName, BBColor pLayerColor, bool pForceImportLayers, DLIType pDLIType)
                : base(pDoc, pPages, pActivePage)
        {
            m_sDefaultLayerName = pLayerName;
            m_oDefaultLayerColor = pLayerColor;

            m_eDLIType = pDLIType;
            m_bForceLayerImport = pForceImportLayers;

            SelectedPages = new List<int> { pActivePage };
            PageRangeType = PageRangeEnum.Custom;

            // Passing true means blend mode, opacity, background and layer colour all receive
            // their defaults on creation.
            ResetLayerItem(pBasePage, true);
        }

        /// <summary>
        /// Reached only through Clone. After the base constructor has run, Apply copies this
        /// class's fields from the other item.
        /// </summary>
        private DocumentLayerItem(DocumentLayerItem pOther)
                : base(pOther)
        {
            Apply(pOther);
        }

        #endregion
        #region ICloneable Methods

        /// <summary>
        /// Returns a separate item, but its Region and AlignPoints are the same arrays as the
        /// original's, because Apply assigns the array references.
        /// </summary>
        public object Clone()
        {
            return new DocumentLayerItem(this);
        }

        #endregion
        #region Other Public Methods

        /// <summary>
        /// Copies backing fields such as m_fRotation and m_fScale directly instead of reading the
        /// Rotation and Scale properties. Those getters return fixed values for Target and
        /// OverlayBase, so copying through them would replace the other item's stored settings with
        /// the forced ones. The base class copies its page-range state last.
        /// </summary>
        public void Apply(DocumentLayerItem pOther)
        {
            LayerName = pOther.LayerName;
            m_sDefaultLayerName = pOther.m_sDefaultLayerName;

            LayerType = pOther.LayerType;
            m_eDLIType = pOther.m_eDLIType;

            LayerColor = pOther.LayerColor;
            m_oDefaultLayerColor = pOther.m_oDefaultLayerColor;

            m_eBlendMode = pOther.m_eBlendMode;
            Opacity = pOther.Opacity;
            BackgroundColor = pOther.BackgroundColor;

            m_fRotation = pOther.m_fRotation;

            m_fScale = pOther.m_fScale;
            m_eScaleType = pOther.m_eScaleType;

            m_fOffsetX = pOther.m_fOffsetX;
            m_fOffsetY = pOther.m_fOffsetY;
            m_eOffsetUnits = pOther.m_eOffsetUnits;

            m_eOffsetVerticalStart = pOther.m_eOffsetVerticalStart;
            m_eOffsetHorizontalStart = pOther.m_eOffsetHorizontalStart;

            // Arrays are reference types, so after this both items point to the same Region and
            // AlignPoints arrays, and changing an element in one shows in the other.
            Region = pOther.Region;
            AlignPoints = pOther.AlignPoints;

            base.Apply(pOther);
        }

        /// <param name="pResetAppearance">   Sets if append options should also be reset</param>
        public void ResetLayerItem(Page pBasePage, bool pResetAppearance)
        {
            // Each type resets from its own source. Target uses fixed values, AddLayer uses the
            // LayerAddPages preferences, and the overlay types and the layers the Overlay Pages dialog adds
            // (Close, Ref, Project) use the OverlayPages preferences.
            switch (m_eDLIType)
            {
                case DLIType.Target:
                    LayerType = LayerTypeEnum.MergeDocumentLayers;

                    if (pResetAppearance)
                    {
                        Opacity = 1f;
                        BackgroundColor = BBColor.Transparent;
                    }

                    m_fRotation = 0f;

                    m_fScale = 1f;
                    m_eScaleType = ScaleTypeEnum.RelativeToTarget;

                    m_fOffsetX = 0f;
                    m_fOffsetY = 0f;
                    m_eOffsetUnits = OffsetUnitsEnum.Inches;
                    m_eOffsetVerticalStart = OffsetVerticalStartEnum.Center;
                    m_eOffsetHorizontalStart = OffsetHorizontalStartEnum.Center;

                    // If the active page index is past the end of the document, the item falls
                    // back to page 0, with both the page list and the selection holding only 0.
                    // For example, active page 5 in a 3-page document gives 3 <= 5. A null
                    // document skips this check.
                    if ((m_oDoc != null) && (m_oDoc.DocCatalog.Pages.Count <= m_iActivePage))
                    {
                        m_iActivePage = 0;
                        m_iCurrentPageIndex = 0;
                        m_oPages = new List<int>();
                        m_oPages.Add(m_iActivePage);
                        m_oSelectedPages = new List<int>();
                        m_oSelectedPages.Add(m_iActivePage);
                    }
                    // Target items always end in Custom range mode, whatever the constructor or an
                    // earlier call set.
                    PageRangeType = PageRangeEnum.Custom;
                    break;
                case DLIType.AddLayer:
                    // Name type 0 creates a new layer unless the caller asked to force layer
                    // import, and 1 merges. Any other preference value leaves LayerType as it was
                    // before the reset.
                    switch (APreferences.Keg.LayerAddPagesLayerNameType)
                    {
                        case 0:
                            LayerType = (m_bForceLayerImport == true) ? 
                                LayerTypeEnum.MergeDocumentLayers : LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            LayerType = LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }
                    // With no document, no catalog, or no optional content groups there is nothing
                    // to merge, so a merge request becomes a new layer. The short-circuit order
                    // lets each null check guard the member access after it.
                    if ((m_oDoc == null) || (m_oDoc.DocCatalog == null) ||
                        (m_oDoc.DocCatalog.OCProperties == null) ||
                        (m_oDoc.DocCatalog.OCProperties.GetOCGroups().Count == 0))
                    {
                        // make sure to force to create new layer type when merging empty layers
                        if ((!IsTarget) && (LayerType == LayerTypeEnum.MergeDocumentLayers))
                        {
                            LayerType = LayerTypeEnum.CreateNewLayer;
                        }
                    }

                    // Blend mode, opacity and background come from preferences only when
                    // appearance is reset, so the user's current values survive a plain reset.
                    // Rotation, scale and offsets below are reset either way.
                    if (pResetAppearance)
                    {
                        m_eBlendMode = APreferences.Keg.LayerAddPagesBlendMode;
                        Opacity = APreferences.Keg.LayerAddPagesDefaultOpacity;
                        BackgroundColor = BBColor.FromArgb(APreferences.Keg.LayerAddPagesBackgroundColor);
                    }

                    m_fRotation = APreferences.Keg.LayerAddPagesRotation;

                    // When scale adjustment is off, the preference scale is ignored and the item
                    // uses a factor of 1.
                    if (APreferences.Keg.LayerAddPagesScaleAdjustment)
                    {
                        m_fScale = APreferences.Keg.LayerAddPagesScale;
                    }
                    else
                    {
                        m_fScale = 1f;
                    }
                    // Preference values other than 0 and 1 keep the previous scale type.
                    switch (APreferences.Keg.LayerAddPagesScaleRelative)
                    {
                        case 0:
                            m_eScaleType = ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            m_eScaleType = ScaleTypeEnum.RelativeToTarget;
                            break;
                    }

                    // The units must be set before the two offset setters below, because they
                    // convert through OffsetUnits. A preference of 1 meant as inches is stored as
                    // 72. If the units were set afterwards, that 1 would be converted with
                    // whatever units the item held before.
                    m_eOffsetUnits = (OffsetUnitsEnum)APreferences.Keg.LayerAddPagesOffsetUnits;

                    // Without a base page, a fixed 612 by 792 size is used. The size only matters
                    // for Percent: 10 percent of 612 stores 61.2. The Y call passes the height, so
                    // a Y percentage is taken of the height (792 * 10 / 100 = 79.2).
                    SetOffsetXFormatted(pBasePage == null ? 612 : pBasePage.Width, APreferences.Keg.LayerAddPagesOffsetX);
                    SetOffsetYFormatted(pBasePage == null ? 792 : pBasePage.Height, APreferences.Keg.LayerAddPagesOffsetY);

                    // Preference integers are cast straight to the enums, so they follow the
                    // declared values: 0 means Top vertically and Left horizontally.
                    m_eOffsetVerticalStart = (OffsetVerticalStartEnum)APreferences.Keg.LayerAddPagesOffsetYFrom;
                    m_eOffsetHorizontalStart = (OffsetHorizontalStartEnum)APreferences.Keg.LayerAddPagesOffsetXFrom;

                    // Preference values outside 0 to 2 leave the range mode unchanged.
                    switch (APreferences.Keg.LayerAddPagesPageRangeType)
                    {
                        case 0:
                            PageRangeType = PageRangeEnum.AllPages;
                            break;
                        case 1:
                            PageRangeType = PageRangeEnum.CurrentPage;
                            break;
                        case 2:
                            PageRangeType = PageRangeEnum.Custom;
                            break;
                    }
                    break;
                case DLIType.OverlayBase:
                case DLIType.OverlayNormal:
                case DLIType.Close:
                case DLIType.Ref:
                case DLIType.Project:
                    // Unlike the AddLayer branch, name type 0 here always creates a new layer;
                    // these types never consult the force-import flag.
                    switch (APreferences.Keg.OverlayPagesLayerNameType)
                    {
                        case 0:
                            LayerType = LayerTypeEnum.CreateNewLayer;
                            break;
                        case 1:
                            LayerType = LayerTypeEnum.MergeDocumentLayers;
                            break;
                    }
                    // This is the same rule as in the AddLayer branch: a document with no optional
                    // content groups cannot be merged into, so merge becomes a new layer.
                    if ((m_oDoc == null) || (m_oDoc.DocCatalog == null) ||
                        (m_oDoc.DocCatalog.OCProperties == null) ||
                        (m_oDoc.DocCatalog.OCProperties.GetOCGroups().Count == 0))
                    {
                        // make sure to force to create new layer type when merging empty layers
                        if ((!IsTarget) && (LayerType == LayerTypeEnum.MergeDocumentLayers))
                        {
                            LayerType = LayerTypeEnum.CreateNewLayer;
                        }
                    }

                    if (pResetAppearance)
                    {
                        m_eBlendMode = APreferences.Keg.OverlayPagesBlendMode;
                        Opacity = APreferences.Keg.OverlayPagesDefaultOpacity;
                        BackgroundColor = BBColor.FromArgb(APreferences.Keg.OverlayPagesBackgroundColor);
                    }

                    m_fRotation = APreferences.Keg.OverlayPagesRotation;

                    if (APreferences.Keg.OverlayPagesScaleAdjustment)
                    {
                        m_fScale = APreferences.Keg.OverlayPagesScale;
                    }
                    else
                    {
                        m_fScale = 1f;
                    }
                    switch (APreferences.Keg.OverlayPagesScaleRelative)
                    {
                        case 0:
                            m_eScaleType = ScaleTypeEnum.Absolute;
                            break;
                        case 1:
                            m_eScaleType = ScaleTypeEnum.RelativeToTarget;
                            break;
                    }

                    // As in the AddLayer branch, the units are set before the offsets are
                    // converted through them.
                    m_eOffsetUnits = (OffsetUnitsEnum)APreferences.Keg.OverlayPagesOffsetUnits;

                    // This uses the same 612 by 792 fallback, which only affects Percent offsets.
                    SetOffsetXFormatted(pBasePage == null ? 612 : pBasePage.Width, APreferences.Keg.OverlayPagesOffsetX);
                    SetOffsetYFormatted(pBasePage == null ? 792 : pBasePage.Height, APreferences.Keg.OverlayPagesOffsetY);

                    m_eOffsetVerticalStart = (OffsetVerticalStartEnum)APreferences.Keg.OverlayPagesOffsetYFrom;
                    m_eOffsetHorizontalStart = (OffsetHorizontalStartEnum)APreferences.Keg.OverlayPagesOffsetXFrom;

                    switch (APreferences.Keg.OverlayPagesPageRangeType)
                    {
                        case 0:
                            PageRangeType = PageRangeEnum.AllPages;
                            break;
                        case 1:
                            PageRangeType = PageRangeEnum.CurrentPage;
                            break;
                        case 2:
                            PageRangeType = PageRangeEnum.Custom;
                            break;
                    }
                    break;
            }

            // After every branch the name returns to the default given at construction or copied
            // by Apply, while the colour returns only with an appearance reset. Align points and
            // region are cleared, so a reset item goes through the offset path of BuildTransform.
            LayerName = m_sDefaultLayerName;
            if (pResetAppearance)
            {
                LayerColor = m_oDefaultLayerColor;
            }
            AlignPoints = null;
            Region = null;
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// UpdateDLIType treats an index of 0 as the overlay base; no other code in this class
        /// reads Index.
        /// </summary>
        public Int32 Index { get; set; }

        public Boolean IsTarget
        {
            get { return m_eDLIType == DLIType.Target; }
        }

        public DLIType GetDLIType()
        {
            return m_eDLIType;
        }

        public LayerTypeEnum LayerType { get; set; }
        public String LayerName { get; set; }

        public BBColor LayerColor { get; set; }
        public BBColor BackgroundColor { get; set; }

        /// <summary>
        /// Every type except OverlayBase reads the stored mode, including Close, Ref and Project
        /// through the default branch. Setting it on an OverlayBase item still stores the value,
        /// which shows again if UpdateDLIType later changes the type.
        /// </summary>
        public BlendModeEnum BlendMode
        {
            get
            {
                switch (m_eDLIType)
                {
                    case DLIType.OverlayBase:
                        return BlendModeEnum.Normal; // restrict base page to 'Normal' blend mode to be consistent with app
                    case DLIType.Target:
                    case DLIType.AddLayer:
                    case DLIType.OverlayNormal:
                    default:
                        return m_eBlendMode;
                }
            }
            set { m_eBlendMode = value; }
        }

        public float Opacity { get; set; }

        /// <summary>
        /// Only the getter is pinned for Target and OverlayBase; the setter always stores. Apply
        /// and a later type change therefore keep the stored angle.
        /// </summary>
        public float Rotation
        {
            get
            {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 0f; // force rotation to be 0 for both the target page and base page
                    case DLIType.OverlayNormal:
                    default:
                        return m_fRotation;
                }
            }

            set { m_fRotation = value; }
        }

        /// <summary>
        /// BuildTransform, GetOffsetX and GetOffsetY read this getter, so Target and OverlayBase
        /// are always placed at a factor of 1.
        /// </summary>
        public float Scale
        {
            get
            {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 1f; // force scale to be 1 for both the target page and base page
                    case DLIType.OverlayNormal:
                    default:
                        return m_fScale;
                }
            }

            set { m_fScale = value; }
        }

        /// <summary>
        /// Converts the stored scale into the value shown for a source page of the given size. For
        /// RelativeToTarget, the page is compared with the document's page at the active index, and
        /// the stored scale is divided by the smaller of the two ratios. A 1224 by 1188 page on a
        /// 612 by 792 target gives ratios 2 and 1.5, so a stored 1 reads as about 0.667.
        /// </summary>
        public float ScaleFormatted(float pPageWidth, float pPageHeight)
        {
            switch (ScaleType)
            {
                case ScaleTypeEnum.RelativeToTarget:
                    // This needs m_oDoc to be set and the active page index to lie within the
                    // document; otherwise the page lookup fails.
                    Page targetPage = m_oDoc.DocCatalog.Pages[m_iActivePage];
                    float fWidthRatio = pPageWidth / targetPage.Width;
                    float fHeightRatio = pPageHeight / targetPage.Height;
                    if (fWidthRatio > fHeightRatio)
                    {
                        return m_fScale / fHeightRatio;
                    }
                    else
                    {
                        return m_fScale / fWidthRatio;
                    }
                case ScaleTypeEnum.Absolute:
                default:
                    // This reads m_fScale rather than Scale, so Target and OverlayBase items
                    // return their stored value here, not the forced 1.
                    return m_fScale;
            }
        }
        /// <summary>
        /// Inverse of ScaleFormatted. When either page size is zero or negative, the value is stored
        /// as given to avoid dividing by zero.
        /// </summary>
        public void SetScaleFormatted(float pPageWidth, float pPageHeight, float pValue)
        {
            if ((pPageHeight <= 0) || (pPageWidth <= 0))
            {
                m_fScale = pValue;
                return;
            }

            // Multiplying by the same smaller ratio undoes ScaleFormatted: entering 0.667 for the
            // 1224 by 1188 page stores about 1. A ScaleType other than these two leaves m_fScale
            // unchanged.
            switch (ScaleType)
            {
                case ScaleTypeEnum.RelativeToTarget:
                    Page targetPage = m_oDoc.DocCatalog.Pages[m_iActivePage];
                    float fWidthRatio = pPageWidth / targetPage.Width;
                    float fHeightRatio = pPageHeight / targetPage.Height;
                    if (fWidthRatio > fHeightRatio)
                    {
                        m_fScale = pValue * fHeightRatio;
                    }
                    else
                    {
                        m_fScale = pValue * fWidthRatio;
                    }
                    break;
                case ScaleTypeEnum.Absolute:
                    m_fScale = pValue;
                    break;
            }
        }

        public ScaleTypeEnum ScaleType
        {
            get
            {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return ScaleTypeEnum.Absolute; // force scale to be absolute for both the target page and base page
                    case DLIType.OverlayNormal:
                    default:
                        return m_eScaleType;
                }
            }
            set { m_eScaleType = value; }
        }

        /// <summary>
        /// Both the formatted conversion and GetOffsetX read through this getter, so the pinned 0
        /// for Target and OverlayBase reaches both.
        /// </summary>
        private float OffsetX
        {
            get
            {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 0f; // force X/Y offset to be 0 for both the target page and base page
                    case DLIType.OverlayNormal:
                    default:
                        return m_fOffsetX;
                }
            }
        }

        private float OffsetY
        {
            get
            {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return 0f; // force X/Y offset to be 0 for both the target page and base page
                    case DLIType.OverlayNormal:
                    default:
                        return m_fOffsetY;
                }
            }
        }

        // X and Y returned are based on the bottom left corner origin
        public float GetOffsetX(float pBasePageWidth, float pPageWidth)
        {
            // Returns the left edge of the placed page on the base page. Centre with a base 612
            // wide and a page 306 wide at scale 1 gives (612 - 306) / 2 = 153 plus the offset.
            // Right gives 306 plus the offset. Left, and any unknown value, give the offset alone.
            switch (OffsetHorizontalStart)
            {
                case OffsetHorizontalStartEnum.Left:
                default:
                    return OffsetX;
                case OffsetHorizontalStartEnum.Center:
                    return ((pBasePageWidth - (pPageWidth * Scale)) / 2) + OffsetX;
                case OffsetHorizontalStartEnum.Right:
                    return (pBasePageWidth - (pPageWidth * Scale)) + OffsetX;
            }
        }

        /// <summary>
        /// Converts the stored offset into the chosen units. Points pass through unchanged, so the
        /// stored value is in point units, and Inches divide by 72, so a stored 144 reads as 2.
        /// Percent uses the given width: 61.2 on a 612-wide page reads as 10. A zero width gives
        /// infinity or NaN from float division rather than an exception.
        /// </summary>
        public float OffsetXFormatted(float pPageWidth)
        {
            switch (OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    return OffsetX / 28.346457f;
                case OffsetUnitsEnum.Millimeters:
                    return OffsetX / 2.8346457f;
                case OffsetUnitsEnum.Inches:
                    return OffsetX / 72f;
                case OffsetUnitsEnum.Picas:
                    // Picas here divide on read and multiply on write. The matching setter has to
                    // stay the exact inverse for values to round-trip.
                    return OffsetX / 12f;
                case OffsetUnitsEnum.Percent:
                    return OffsetX / pPageWidth * 100;
                case OffsetUnitsEnum.Points:
                default:
                    return OffsetX;
            }
        }
        /// <summary>
        /// Each case is the exact inverse of OffsetXFormatted. Because it switches on the
        /// OffsetUnits getter, input for Target and OverlayBase is always read as inches, whatever
        /// m_eOffsetUnits holds.
        /// </summary>
        public void SetOffsetXFormatted(float pPageWidth, float pValue)
        {
            switch (OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    m_fOffsetX = pValue * 28.346457f;
                    break;
                case OffsetUnitsEnum.Millimeters:
                    m_fOffsetX = pValue * 2.8346457f;
                    break;
                case OffsetUnitsEnum.Inches:
                    m_fOffsetX = pValue * 72f;
                    break;
                case OffsetUnitsEnum.Picas:
                    m_fOffsetX = pValue * 12f;
                    break;
                case OffsetUnitsEnum.Percent:
                    m_fOffsetX = pValue * pPageWidth / 100;
                    break;
                case OffsetUnitsEnum.Points:
                default:
                    m_fOffsetX = pValue;
                    break;
            }
        }

        public float GetOffsetY(float pBasePageHeight, float pPageHeight)
        {
            // Bottom is both the first case and the default. Top puts the placed page's top edge
            // at the base top: a base 792 high with a page 396 high at scale 1 gives 396 plus the
            // offset. Centre gives 198 plus the offset.
            switch (OffsetVerticalStart)
            {
                case OffsetVerticalStartEnum.Bottom:
                default:
                    return OffsetY;
                case OffsetVerticalStartEnum.Center:
                    return ((pBasePageHeight - (pPageHeight * Scale)) / 2f) + OffsetY;
                case OffsetVerticalStartEnum.Top:
                    return (pBasePageHeight - (pPageHeight * Scale)) + OffsetY;
            }
        }

        /// <summary>
        /// This mirrors OffsetXFormatted for the Y offset, with Percent taken of whatever size is
        /// passed in.
        /// </summary>
        public float OffsetYFormatted(float pPageWidth)
        {
            switch (OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    return OffsetY / 28.346457f;
                case OffsetUnitsEnum.Millimeters:
                    return OffsetY / 2.8346457f;
                case OffsetUnitsEnum.Inches:
                    return OffsetY / 72f;
                case OffsetUnitsEnum.Picas:
                    return OffsetY / 12f;
                case OffsetUnitsEnum.Percent:
                    return OffsetY / pPageWidth * 100;
                case OffsetUnitsEnum.Points:
                default:
                    return OffsetY;
            }
        }
        /// <summary>
        /// ResetLayerItem passes the page height in pPageWidth, so a Percent Y offset is a share of
        /// the height there.
        /// </summary>
        public void SetOffsetYFormatted(float pPageWidth, float pValue)
        {
            switch (OffsetUnits)
            {
                case OffsetUnitsEnum.Centimeters:
                    m_fOffsetY = pValue * 28.346457f;
                    break;
                case OffsetUnitsEnum.Millimeters:
                    m_fOffsetY = pValue * 2.8346457f;
                    break;
                case OffsetUnitsEnum.Inches:
                    m_fOffsetY = pValue * 72f;
                    break;
                case OffsetUnitsEnum.Picas:
                    m_fOffsetY = pValue * 12f;
                    break;
                case OffsetUnitsEnum.Percent:
                    m_fOffsetY = pValue * pPageWidth / 100;
                    break;
                case OffsetUnitsEnum.Points:
                default:
                    m_fOffsetY = pValue;
                    break;
            }
        }

        /// <summary>
        /// Reporting Inches for Target and OverlayBase also fixes the units used by both formatted
        /// setters and both formatted getters.
        /// </summary>
        public OffsetUnitsEnum OffsetUnits
        {
            get
            {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return OffsetUnitsEnum.Inches; // force units to be inches for both the target page and base page
                    case DLIType.OverlayNormal:
                    default:
                        return m_eOffsetUnits;
                }
            }
            set { m_eOffsetUnits = value; }
        }

        public OffsetVerticalStartEnum OffsetVerticalStart
        {
            get
            {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return OffsetVerticalStartEnum.Center; // force vertical start to be center for both the target page and base page
                    case DLIType.OverlayNormal:
                    default:
                        return m_eOffsetVerticalStart;
                }
            }
            set { m_eOffsetVerticalStart = value; }
        }

        public OffsetHorizontalStartEnum OffsetHorizontalStart
        {
            get
            {
                switch (m_eDLIType)
                {
                    case DLIType.Target:
                    case DLIType.OverlayBase:
                        return OffsetHorizontalStartEnum.Center; // force Horizontal start to be center for both the target page and base page
                    case DLIType.OverlayNormal:
                    default:
                        return m_eOffsetHorizontalStart;
                }
            }
            set { m_eOffsetHorizontalStart = value; }
        }

        public BBPointF[] Region { get; set; }
        public BBPointF[] AlignPoints { get; set; }

        /// <summary>
        /// Returns the stored align points either unchanged or shifted to remove the page offset.
        /// Removal copies only the first three points, so AlignPoints must hold at least three. The
        /// direction of the shift depends on Rotate: at 90, X is reduced by the offset and Y is
        /// increased. A Rotate outside 0, 90, 180 and 270 leaves that slot at its array default.
        /// </summary>
        public BBPointF[] GetAlignPointsOffset(Page pPage, bool pRemoveOffset)
        {
            if (AlignPoints != null)
            {
                // no need to remove offset
                if (!pRemoveOffset)
                {
                    return AlignPoints;
                }
                // align points always begin at pPage.PageOffset, hence, we need to subtract the offset if not already begun at 0
                BBPointF[] trimmed = new BBPointF[3];
                for (int i = 0; i < 3; i++)
                {
                    switch (pPage.Rotate)
                    {
                        case 0:
                            trimmed[i] = new BBPointF(AlignPoints[i].X - pPage.PageOffset.X, AlignPoints[i].Y - pPage.PageOffset.Y);
                            break;
                        case 90:
                            trimmed[i] = new BBPointF(AlignPoints[i].X - pPage.PageOffset.X, AlignPoints[i].Y + pPage.PageOffset.Y);
                            break;
                        case 180:
                            trimmed[i] = new BBPointF(AlignPoints[i].X + pPage.PageOffset.X, AlignPoints[i].Y + pPage.PageOffset.Y);
                            break;
                        case 270:
                            trimmed[i] = new BBPointF(AlignPoints[i].X + pPage.PageOffset.X, AlignPoints[i].Y - pPage.PageOffset.Y);
                            break;
                    }
                }
                // The result is a new array, so the stored AlignPoints are not changed.
                return trimmed;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Re-derives the type from the flag and Index: AddLayer when flagged, otherwise
        /// OverlayBase for index 0 and OverlayNormal for any other index. It never produces Target,
        /// Close, Ref or Project, so calling it on such an item replaces that type. ResetLayerItem
        /// is not rerun; the stored values stay, and the getters simply start or stop pinning them.
        /// </summary>
        public void UpdateDLIType(Boolean pIsAddLayer)
        {
            if (pIsAddLayer)
            {
                m_eDLIType = DLIType.AddLayer;
            }
            else if (this.Index == 0)
            {
                m_eDLIType = DLIType.OverlayBase;
            }
            else
            {
                m_eDLIType = DLIType.OverlayNormal;
            }
        }

        /// <summary>Changes the range selection mode to single page selection mode for the given page</summary>
        /// <param name="pPageIndex">   Zero-based index of the page</param>
        public void ForceRangeToSinglePage(int pPageIndex)
        {
            // Custom mode with a single entry selects exactly the given page.
            SelectedPages = new List<int> { pPageIndex };
            PageRangeType = PageRangeEnum.Custom;
        }

        #endregion
        #region Internal Methods

        /// <summary>
        /// Builds the matrix that places page pPageIndex of pSourceDocument onto page
        /// pBasePageIndex of the base item's document. The base item's document and both page
        /// indexes must be valid, since each path looks the pages up first. pAddToActivePage only
        /// matters on the offset path.
        /// </summary>
        internal BBMatrix BuildTransform(DocumentLayerItem pBaseDLI, Document pSourceDocument, int pBasePageIndex, int pPageIndex, bool pAddToActivePage)
        {
            if ((pBaseDLI.AlignPoints != null) && (AlignPoints != null))
            {
                Page basePage = pBaseDLI.Document.DocCatalog.Pages[pBasePageIndex];
                Page nextPage = pSourceDocument.DocCatalog.Pages[pPageIndex];

                // Only the overlay types remove page offsets from the align points. AddLayer keeps
                // them and adds the source offset back as a translation below, and the remaining
                // types keep them with no translation.
                bool hasBasePage = (m_eDLIType == DLIType.OverlayBase) || (m_eDLIType == DLIType.OverlayNormal);

                // Both matrices map the same unit rectangle onto a set of align points. Inverting
                // the source matrix and combining it with the base matrix links this page's align
                // triangle to the base page's align triangle through that shared rectangle.
                BBRectangleF alignTriangle = new BBRectangleF(0.0f, 0.0f, 1.0f, 1.0f);
                BBMatrix matrix1 = new BBMatrix(alignTriangle, pBaseDLI.GetAlignPointsOffset(basePage, hasBasePage));
                BBMatrix matrix2 = new BBMatrix(alignTriangle, GetAlignPointsOffset(nextPage, hasBasePage));

                matrix2.Invert();
                matrix1.MultiplyPrepend(matrix2);
                matrix1 = GraphicUtil.MatrixZeroTrunc(matrix1);

                // Only AddLayer and OverlayNormal receive further shifts; every other type returns
                // the combined matrix as it stands.
                switch (m_eDLIType)
                {
                    case DLIType.AddLayer:
                        // Shifts by the source page offset, with signs and an extra unit that
                        // depend on the source rotation; any other rotation adds nothing.
                        switch (nextPage.Rotate)
                        {
                            case 0:
                                matrix1.Translate(nextPage.PageOffset.X, nextPage.PageOffset.Y);
                                break;
                            case 90:
                                matrix1.Translate(nextPage.PageOffset.X, -nextPage.PageOffset.Y - 1);
                                break;
                            case 180:
                                matrix1.Translate(-nextPage.PageOffset.X, -nextPage.PageOffset.Y);
                                break;
                            case 270:
                                matrix1.Translate(-nextPage.PageOffset.X - 1, nextPage.PageOffset.Y);
                                break;
                        }
                        break;
                    case DLIType.OverlayNormal:
                        // The extra unit shifts depend on the pair of base and source rotations.
                        // Pairs not listed, including any two equal rotations, add no shift.
                        switch (basePage.Rotate)
                        {
                            case 0:
                                switch (nextPage.Rotate)
                                {
                                    case 90:
                                        matrix1.Translate(0, -1);
                                        break;
                                    case 270:
                                        matrix1.Translate(-1, 0);
                                        break;
                                }
                                break;
                            case 90:
                                switch (nextPage.Rotate)
                                {
                                    case 0:
                                        matrix1.Translate(0, 1);
                                        break;
                                    case 180:
                                        matrix1.Translate(0, 1);
                                        break;
                                    case 270:
                                        matrix1.Translate(-1, 1);
                                        break;
                                }
                                break;
                            case 180:
                                switch (nextPage.Rotate)
                                {
                                    case 90:
                                        matrix1.Translate(0, -1);
                                        break;
                                    case 270:
                                        matrix1.Translate(-1, 0);
                                        break;
                                }
                                break;
                            case 270:
                                switch (nextPage.Rotate)
                                {
                                    case 0:
                                        matrix1.Translate(1, 0);
                                        break;
                                    case 90:
                                        matrix1.Translate(1, -1);
                                        break;
                                    case 180:
                                        matrix1.Translate(1, 0);
                                        break;
                                }
                                break;
                        }
                        break;
                }

                return matrix1;
            }
            else
            {
                Page basePage = pBaseDLI.Document.DocCatalog.Pages[pBasePageIndex];
                Page nextPage = pSourceDocument.DocCatalog.Pages[pPageIndex];

                float fOffsetX = 0;
                float fOffsetY = 0;
                float fScale = this.Scale;

                // When the base is the target and its UserUnit isn't 1, the scale is multiplied by
                // the ratio of the units: a source UserUnit of 1 on a base of 2 halves the scale.
                // A base UserUnit of 1 skips this, even if the source unit differs.
                if ((basePage.UserUnit != 1f) && pBaseDLI.IsTarget)
                {
                    fScale *= (nextPage.UserUnit / basePage.UserUnit);
                }

                float fRotation = this.Rotation;

                BBMatrix xTransform = BBMatrix.Identity;

                if (pAddToActivePage)
                {
                    // Adding 360 before the modulo folds a negative rotation into range: -90 gives
                    // 270.
                    int iRotate = (basePage.Rotate + 360) % 360;
                    switch (iRotate)
                    {
                        case 0:
                        case 180:
                        default:
                            fOffsetX = this.GetOffsetX(basePage.Width, nextPage.Width) + basePage.PageOffset.X;
                            fOffsetY = this.GetOffsetY(basePage.Height, nextPage.Height) + basePage.PageOffset.Y;
                            break;
                        // For quarter turns, the base page's width and height, and its page offset
                        // X and Y, swap roles so the offsets are measured along the turned page. A
                        // 612 by 792 base at 90 is centred horizontally against 792.
                        case 90:
                        case 270:
                            fOffsetX = this.GetOffsetX(basePage.Height, nextPage.Width) + basePage.PageOffset.Y;
                            fOffsetY = this.GetOffsetY(basePage.Width, nextPage.Height) + basePage.PageOffset.X;
                            break;
                    }
                    // The translation comes before the rotation about the source page centre and
                    // before the scaling below. Matrix operations don't commute, so reordering
                    // these calls moves or turns the page differently.
                    xTransform.Translate(fOffsetX, fOffsetY);
                    xTransform.RotateAt(iRotate, new BBPointF(nextPage.Width / 2, nextPage.Height / 2));
                }
                else
                {
                    fOffsetX = this.GetOffsetX(basePage.Width, nextPage.Width);
                    fOffsetY = this.GetOffsetY(basePage.Height, nextPage.Height);
                    xTransform.Translate(fOffsetX, fOffsetY);
                }
                // The same factor is applied to both axes, so the page keeps its proportions.
                xTransform.Scale(fScale, fScale);

                // The user rotation turns about the source page centre including its page offset;
                // a zero angle skips this step.
                if (fRotation != 0.0f)
                {
                    xTransform.RotateAt(fRotation, new BBPointF(nextPage.PageOffset.X + (nextPage.Width / 2), nextPage.PageOffset.Y + (nextPage.Height / 2)));
                }

                return xTransform;
            }
        }

        #endregion

        #region enum DLIType

        /// <summary>
        /// Getters pin placement only for Target and OverlayBase; every other value falls to their
        /// default branches and uses the stored settings.
        /// </summary>
        public enum DLIType
        {
            Target = 0,

            AddLayer = 1,

            OverlayBase = 2,
            OverlayNormal = 3,

            /// <summary>
            /// A layer added to an overlay from an open document; it takes the target's colours.
            /// </summary>
            Close = 4,

            /// <summary>
            /// A layer added through the add-layer dialog: the first one is the reference
            /// (Ref), every later one a project layer (Project).
            /// </summary>
            Ref = 5,
            Project = 6,
        }
        #endregion
        #region enum LayerTypeEnum

        public enum LayerTypeEnum : byte
        {
            CreateNewLayer = 0,
            UseExistingLayer = 1,
            MergeDocumentLayers = 2
        }
        #endregion
        #region enum OffsetHorizontalStartEnum

        public enum OffsetHorizontalStartEnum : byte
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }
        #endregion
        #region enum OffsetUnitsEnum

        /// <summary>
        /// ResetLayerItem casts preference integers to this enum, so the member order is what maps
        /// them: 0 is Inches and 5 is Points.
        /// </summary>
        public enum OffsetUnitsEnum : byte
        {
            Inches = 0,
            Centimeters,
            Millimeters,
            Picas,
            Percent,
            Points,
        }
        #endregion
        #region enum OffsetVerticalStartEnum

        /// <summary>
        /// Preference integers are cast to this enum, so 0 is Top, 1 Center and 2 Bottom.
        /// GetOffsetY treats any other value as Bottom.
        /// </summary>
        public enum OffsetVerticalStartEnum : byte
        {
            Top = 0,
            Center,
            Bottom,
        }
        #endregion
        #region enum ScaleTypeEnum

        /// <summary>
        /// Preferences map to these members through an explicit switch on 0 and 1 rather than a
        /// cast.
        /// </summary>
        public enum ScaleTypeEnum : byte
        {
            Absolute = 0,
            RelativeToTarget
        }
        #endregion

        #region Member Variables

        /// <summary>
        /// ResetLayerItem restores this name on every reset, and the colour below only on an
        /// appearance reset.
        /// </summary>
        private string m_sDefaultLayerName;
        private BBColor m_oDefaultLayerColor;

        /// <summary>
        /// The BlendMode getter ignores this field for OverlayBase, but the field keeps whatever
        /// was set.
        /// </summary>
        private BlendModeEnum m_eBlendMode;

        private float m_fRotation;

        /// <summary>
        /// For RelativeToTarget, this is the factor before conversion against the document's page
        /// at the active index; ScaleFormatted and SetScaleFormatted convert it for display and
        /// input.
        /// </summary>
        private float m_fScale;

        private ScaleTypeEnum m_eScaleType;

        /// <summary>
        /// Offsets are stored in point units, which Points returns unchanged; one inch is stored as
        /// 72.
        /// </summary>
        private float m_fOffsetX;
        private float m_fOffsetY;
        private OffsetUnitsEnum m_eOffsetUnits;

        private OffsetVerticalStartEnum m_eOffsetVerticalStart;
        private OffsetHorizontalStartEnum m_eOffsetHorizontalStart;

        /// <summary>
        /// Set at construction and changed only by Apply and UpdateDLIType; it drives the reset
        /// branch and every pinned getter.
        /// </summary>
        private DLIType m_eDLIType;

        /// <summary>
        /// This is read only when an AddLayer item resets with layer name type 0.
        /// </summary>
        private bool m_bForceLayerImport;

        #endregion
    }

    #endregion
}
