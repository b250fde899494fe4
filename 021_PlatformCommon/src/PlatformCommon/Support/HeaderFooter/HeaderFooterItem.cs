/*
 * Holds one named header/footer setup: font settings, page margins, and up to three header and
 * three footer templates placed left, center and right. FromXML builds an instance by reading
 * child elements through LoadUserSettings, and SaveUserSettings writes the same element names
 * back, so the key constants are the contract between the two. Property setters and the template
 * setters raise a dirty flag only when a value actually changes, and Save names the item and
 * clears that flag. RefreshText asks each present template slot to load its content for a given
 * page, and Clone gives a copy with its own slot arrays and margins.
 */
using System.Linq;
using System;
using System.Xml.Linq;
using System.Xml;

using Mirilix.PDF.HeaderFooter;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.Util;

using Mirilix.Core.Graphics;
using Mirilix.PDF;
using static Mirilix.Framework.Redline;

namespace PlatformCommon.Support.HeaderFooter
{
    public class HeaderFooterItem
    {
        #region Constants

        /// <summary>
        /// XML element names used by both LoadUserSettings and SaveUserSettings; renaming one
        /// breaks reading of settings that were already saved under the old name.
        /// </summary>
        private const string KEY_FONT = "Font";
        private const string KEY_FONTCOLOR = "FontColor";
        private const string KEY_FONTSIZE = "FontSize";
        private const string KEY_FONTITALIC = "FontItalic";
        private const string KEY_FONTUNDERLINE = "FontUnderline";

        private const string KEY_MARGIN_TOP = "MarginTop";
        private const string KEY_MARGIN_BOTTOM = "MarginBottom";
        private const string KEY_MARGIN_LEFT = "MarginLeft";
        private const string KEY_MARGIN_RIGHT = "MarginRight";

        private const string KEY_HEADER_LEFT = "HeaderLeft";
        private const string KEY_HEADER_CENTER = "HeaderCenter";
        private const string KEY_HEADER_RIGHT = "HeaderRight";
        private const string KEY_FOOTER_LEFT = "FooterLeft";
        private const string KEY_FOOTER_CENTER = "FooterCenter";
        private const string KEY_FOOTER_RIGHT = "FooterRight";

        private const string KEY_NAME = "HeaderFooterName";
        private const string KEY_FIT_CONTENT_IN_MARGINS = "FitContentInMargins";

        #endregion Constants

        #region Private Variables

        private string m_sName = null;
        /// <summary>
        /// Set by setters only when a value differs from the stored one, and cleared by Save;
        /// IsDirty also reports the margins' own dirty state.
        /// </summary>
        private bool m_bDirty = false;

        /// <summary>
        /// May stay null after construction; the FontItem getter then falls back to the cache's
        /// Helvetica entry.
        /// </summary>
        private AFontItem m_oFontItem = null;
        private float m_fFontSize;
        private BBColor m_oFontColor;
        private bool m_bFontUnderline = false;

        /// <summary>
        /// Margins are stored unscaled; the Get/SetMargins methods convert through UnitScalar.
        /// </summary>
        private Margins m_oMargins;
        private bool m_bFitContentInMargins = false;

        /// <summary>
        /// Three slots each, indexed 0 = left, 1 = center, 2 = right; a slot stays null until a
        /// non-empty template is assigned or loaded.
        /// </summary>
        private PageHeaderFooter[] m_oHeaderData;
        private PageHeaderFooter[] m_oFooterData;

        #endregion Private Variables

        #region HeaderFooterItem Methods

        public HeaderFooterItem()
        {
            m_sName = null;
            m_bDirty = false;

            m_oHeaderData = new PageHeaderFooter[3];
            m_oFooterData = new PageHeaderFooter[3];

            // Defaults apply whenever the matching XML element is absent, because LoadUserSettings
            // keeps the current value in that case.
            m_fFontSize = 8f;
            m_oFontColor = BBColor.Black;
            m_bFontUnderline = false;
            m_oMargins = new Margins();

            m_oFontItem = null;

            // A scalar of 1 makes the margin getters return the stored values unchanged.
            UnitScalar = 1;
        }

        /// <summary>
        /// The slot arrays are new, but each PageHeaderFooter element is the same object as in the
        /// source, so editing a template through one item's slot is seen by the other. Margins are
        /// cloned, so margin edits stay separate.
        /// </summary>
        private HeaderFooterItem(HeaderFooterItem pCopy)
        {
            m_sName = pCopy.m_sName;
            m_bDirty = pCopy.m_bDirty;

            m_oHeaderData = new PageHeaderFooter[3];
            m_oFooterData = new PageHeaderFooter[3];
            for (int i = 0; i < 3; i++)
            {
                m_oHeaderData[i] = pCopy.m_oHeaderData[i];
                m_oFooterData[i] = pCopy.m_oFooterData[i];
            }

            m_oFontItem = pCopy.m_oFontItem;
            m_fFontSize = pCopy.m_fFontSize;
            m_oFontColor = pCopy.m_oFontColor;
            m_bFontUnderline = pCopy.m_bFontUnderline;
            m_oMargins = pCopy.m_oMargins.Clone();
            m_bFitContentInMargins = pCopy.m_bFitContentInMargins;
            UnitScalar = pCopy.UnitScalar;
        }

        /// <summary>
        /// Returns null rather than a partly loaded item when any element fails to parse, since
        /// LoadUserSettings reports the exception and returns false.
        /// </summary>
        internal static HeaderFooterItem FromXML(XElement pNode)
        {
            HeaderFooterItem oItem = new HeaderFooterItem();
            if (oItem.LoadUserSettings(pNode))
            {
                return oItem;
            }

            return null;
        }

        public HeaderFooterItem Clone()
        {
            return new HeaderFooterItem(this);
        }

        /// <summary>
        /// Walks the three positions, handling header then footer at each index. A slot is
        /// processed when it exists and either pRefreshAll is set or its template is dynamic, so
        /// with pRefreshAll false, static templates are skipped.
        /// </summary>
        public void RefreshText(Document pDoc, Page pPage, bool pRefreshAll, int pPageNumber, int pPageTotal, int pPageProcessCount)
        {
            string sContent = string.Empty;
            for (int i = 0; i < 3; i++)
            {
                if (m_oHeaderData[i] != null && (pRefreshAll || m_oHeaderData[i].IsTemplateDynamic))
                {
                    sContent += m_oHeaderData[i].LoadContentString(pDoc, pPage, pPageNumber, pPageTotal, pPageProcessCount);
                }

                if (m_oFooterData[i] != null && (pRefreshAll || m_oFooterData[i].IsTemplateDynamic))
                {
                    sContent += m_oFooterData[i].LoadContentString(pDoc, pPage, pPageNumber, pPageTotal, pPageProcessCount);
                }
            }
        }

        #endregion HeaderFooterItem Methods

        #region Private Methods

        /// <summary>
        /// Each setting is read from its own child element; a missing element keeps the current
        /// value, while a malformed one throws, is reported, and makes the method return false.
        /// Values are parsed with PDFUtil.NFI, the same format SaveUserSettings writes with, so
        /// decimals round-trip regardless of the machine's culture.
        /// </summary>
        private bool LoadUserSettings(XElement pXmlNode)
        {
            try
            {
                XElement oNode = null;
                oNode = pXmlNode.Element(KEY_FONT);
                m_oFontItem = AFontItem.FromXML(Mirilix.Framework.Redline.Core.Documents, oNode);
                if (m_oFontItem == null)
                {
                    // Used when AFontItem.FromXML yields no font, so a loaded item always ends up
                    // with a font.
                    m_oFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
                }

                oNode = pXmlNode.Element(KEY_FONTSIZE);
                m_fFontSize = (oNode != null) ? float.Parse(oNode.Value, PDFUtil.NFI) : m_fFontSize;
                oNode = pXmlNode.Element(KEY_FONTCOLOR);
                // Colour is stored as one ARGB integer, matching ToArgb in SaveUserSettings.
                m_oFontColor = (oNode != null) ? BBColor.FromArgb(int.Parse(oNode.Value)) : m_oFontColor;
                oNode = pXmlNode.Element(KEY_FONTUNDERLINE);
                // Only the value 1 means underlined; SaveUserSettings writes "1" or "0".
                m_bFontUnderline = (oNode != null) ? (int.Parse(oNode.Value) == 1) : m_bFontUnderline;

                oNode = pXmlNode.Element(KEY_MARGIN_TOP);
                m_oMargins.Top = (oNode != null) ? float.Parse(oNode.Value, PDFUtil.NFI) : m_oMargins.Top;
                oNode = pXmlNode.Element(KEY_MARGIN_BOTTOM);
                m_oMargins.Bottom = (oNode != null) ? float.Parse(oNode.Value, PDFUtil.NFI) : m_oMargins.Bottom;
                oNode = pXmlNode.Element(KEY_MARGIN_LEFT);
                m_oMargins.Left = (oNode != null) ? float.Parse(oNode.Value, PDFUtil.NFI) : m_oMargins.Left;
                oNode = pXmlNode.Element(KEY_MARGIN_RIGHT);
                m_oMargins.Right = (oNode != null) ? float.Parse(oNode.Value, PDFUtil.NFI) : m_oMargins.Right;

                oNode = pXmlNode.Element(KEY_HEADER_LEFT);
                m_oHeaderData[0] = (oNode != null) ? new PageHeaderFooter(Core.TempDocument, oNode.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.LeftJustified) : m_oHeaderData[0];
                oNode = pXmlNode.Element(KEY_HEADER_CENTER);
                m_oHeaderData[1] = (oNode != null) ? new PageHeaderFooter(Core.TempDocument, oNode.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.Centered) : m_oHeaderData[1];
                oNode = pXmlNode.Element(KEY_HEADER_RIGHT);
                m_oHeaderData[2] = (oNode != null) ? new PageHeaderFooter(Core.TempDocument, oNode.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.RightJustified) : m_oHeaderData[2];
                oNode = pXmlNode.Element(KEY_FOOTER_LEFT);
                // Footer justification values sit three above the header ones, so left, center and
                // right footers get the header value plus 3.
                m_oFooterData[0] = (oNode != null) ? new PageHeaderFooter(Core.TempDocument, oNode.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.LeftJustified + 3) : m_oFooterData[0];
                oNode = pXmlNode.Element(KEY_FOOTER_CENTER);
                m_oFooterData[1] = (oNode != null) ? new PageHeaderFooter(Core.TempDocument, oNode.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.Centered + 3) : m_oFooterData[1];
                oNode = pXmlNode.Element(KEY_FOOTER_RIGHT);
                m_oFooterData[2] = (oNode != null) ? new PageHeaderFooter(Core.TempDocument, oNode.Value, PageHeaderFooter.PageHeaderFooterJustificationEnum.RightJustified + 3) : m_oFooterData[2];

                oNode = pXmlNode.Element(KEY_NAME);
                m_sName = (oNode != null) ? oNode.Value : m_sName;

                oNode = pXmlNode.Element(KEY_FIT_CONTENT_IN_MARGINS);
                if(oNode != null)
                {
                    // Comparison ignores case, so "True" and "TRUE" both turn the option on; any
                    // other text turns it off.
                    m_bFitContentInMargins = (oNode.Value.ToLower() == "true")? true : false;
                }
                else
                {
                    // Unlike the other settings, a missing element resets this option to false
                    // instead of keeping the current value.
                    m_bFitContentInMargins = false;
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the elements LoadUserSettings reads, in a compatible format. Exceptions are
        /// reported and swallowed, so a failure can leave the writer with a partly written element
        /// set.
        /// </summary>
        internal void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            try
            {
                // font
                if (m_oFontItem != null)
                {
                    pXmlTextWriter.WriteStartElement(KEY_FONT);
                    m_oFontItem.SaveSettings(pXmlTextWriter);
                    pXmlTextWriter.WriteEndElement();
                }

                pXmlTextWriter.WriteElementString(KEY_FONTSIZE, m_fFontSize.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_FONTCOLOR, m_oFontColor.ToArgb().ToString());
                pXmlTextWriter.WriteElementString(KEY_FONTUNDERLINE, m_bFontUnderline ? "1" : "0");

                // margins
                pXmlTextWriter.WriteElementString(KEY_MARGIN_TOP, m_oMargins.Top.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_MARGIN_BOTTOM, m_oMargins.Bottom.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_MARGIN_LEFT, m_oMargins.Left.ToString(PDFUtil.NFI));
                pXmlTextWriter.WriteElementString(KEY_MARGIN_RIGHT, m_oMargins.Right.ToString(PDFUtil.NFI));

                // templates
                if (m_oHeaderData[0] != null && !string.IsNullOrEmpty(m_oHeaderData[0].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_HEADER_LEFT, m_oHeaderData[0].Template);
                }
                if (m_oHeaderData[1] != null && !string.IsNullOrEmpty(m_oHeaderData[1].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_HEADER_CENTER, m_oHeaderData[1].Template);
                }
                if (m_oHeaderData[2] != null && !string.IsNullOrEmpty(m_oHeaderData[2].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_HEADER_RIGHT, m_oHeaderData[2].Template);
                }
                if (m_oFooterData[0] != null && !string.IsNullOrEmpty(m_oFooterData[0].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_FOOTER_LEFT, m_oFooterData[0].Template);
                }
                if (m_oFooterData[1] != null && !string.IsNullOrEmpty(m_oFooterData[1].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_FOOTER_CENTER, m_oFooterData[1].Template);
                }
                if (m_oFooterData[2] != null && !string.IsNullOrEmpty(m_oFooterData[2].Template))
                {
                    pXmlTextWriter.WriteElementString(KEY_FOOTER_RIGHT, m_oFooterData[2].Template);
                }

                pXmlTextWriter.WriteElementString(KEY_NAME, m_sName);
                // Written as lowercase text that LoadUserSettings compares case-insensitively.
                pXmlTextWriter.WriteElementString(KEY_FIT_CONTENT_IN_MARGINS, (m_bFitContentInMargins == true) ? "true" : "false");

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }

		}

		#endregion Private Methods

		#region Properties

        public bool IsDirty
        {
            // True if either this item's own settings or its margins object reports a change.
            get { return m_bDirty || m_oMargins.IsDirty; }
        }

        public string Name
        {
            get { return m_sName; }
        }

        public bool FitContentInMargins
        {
            get { return m_bFitContentInMargins; }
            set { m_bFitContentInMargins = value; }
        }

		#endregion Properties

		#region Font

        public AFontItem FontItem
        {
            get
            {
                // Lazily substitutes the cache's Helvetica without raising the dirty flag, so
                // reading the font never marks the item changed.
                if (m_oFontItem == null)
                {
                    m_oFontItem = PDFFactory.Worker.GetFontCache().Helvetica;
                }
                return m_oFontItem;
            }
            set
            {
                // Reference comparison; assigning the same font object again leaves the item
                // clean.
                if ((m_oFontItem != value))
                {
                    m_oFontItem = value;
                    m_bDirty = true;
                }
            }
        }

        public float FontSize
        {
            get { return m_fFontSize; }
            set
            {
                if (m_fFontSize != value)
                {
                    m_fFontSize = value;
                    m_bDirty = true;
                }
            }
        }

        public BBColor FontColor
        {
            get  {  return m_oFontColor;}
            set
            {
                if (m_oFontColor != value)
                {
                    m_bDirty = true;
                    m_oFontColor = value;
                }
            }
        }

        public bool FontUnderline
        {
            get { return m_bFontUnderline; }
            set
            {
                if (m_bFontUnderline != value)
                {
                    m_bDirty = true;
                    m_bFontUnderline = value;
                }
            }
        }

        #endregion Font

        #region Margins

        /// <summary>
        /// Conversion factor between stored margins and the values callers see: getters multiply by
        /// it and setters divide by it. For example, with a scalar of 72, SetMarginsTop(1, …)
        /// stores 1/72 and GetMarginsTop returns 1 again.
        /// </summary>
        public float UnitScalar { get; set; }

		public float GetMarginsTop(bool pInches)
        {
			return m_oMargins.Top * this.UnitScalar;
        }
		public float GetMarginsBottom(bool pInches)
		{
			return m_oMargins.Bottom * this.UnitScalar;
		}
        public float GetMarginsLeft(bool pInches)
		{
			return m_oMargins.Left * this.UnitScalar;
		}
		public float GetMarginsRight(bool pInches)
		{
			return m_oMargins.Right * this.UnitScalar;
		}

		public void SetMarginsTop(float pValue, bool pInches)
		{
			m_oMargins.Top = pValue / this.UnitScalar;
		}
		public void SetMarginsBottom(float pValue, bool pInches)
		{
			m_oMargins.Bottom = pValue / this.UnitScalar;
		}

        public void SetMarginsLeft(float pValue, bool pInches)
		{
			m_oMargins.Left = pValue / this.UnitScalar;
		}

        public void SetMarginsRight(float pValue, bool pInches)
		{
			m_oMargins.Right =  pValue / this.UnitScalar;
		}

        /// <summary>
        /// Exposes the stored, unscaled margins object itself, so callers get values that have not
        /// passed through UnitScalar.
        /// </summary>
        internal Margins Margins
        {
            get { return m_oMargins; }
        }


		#endregion Margins

		#region PageHeaderFooters

        /// <summary>
        /// Returns the live array rather than a copy; assigning into it bypasses the dirty tracking
        /// done by SetPageHeaderTemplate.
        /// </summary>
        public PageHeaderFooter[] PageHeaders
        {
            get { return m_oHeaderData; }
        }

        public PageHeaderFooter[] PageFooters
        {
            get { return m_oFooterData; }
        }

        /// <summary>
        /// pIndex must be 0 to 2 or the array access throws. A null slot is only created for a
        /// non-empty template, and the index is cast straight to the justification enum, so index 1
        /// gives enum value 1. An existing slot is never removed: a null or empty template blanks
        /// it to string.Empty and marks the item dirty, while an identical template changes
        /// nothing.
        /// </summary>
        internal void SetPageHeaderTemplate(int pIndex, string pTemplate)
        {
            if (m_oHeaderData[pIndex] == null)
            {
                if (pTemplate != null && pTemplate.Length > 0)
                {
                    m_oHeaderData[pIndex] = new PageHeaderFooter(Core.TempDocument, pTemplate, (PageHeaderFooter.PageHeaderFooterJustificationEnum)pIndex);
                    m_bDirty = true;
                }
            }
            else if (m_oHeaderData[pIndex].Template != pTemplate)
            {
                m_bDirty = true;
                //blank out the header if we have no text to show
                if (string.IsNullOrEmpty(pTemplate))
                {
                    m_oHeaderData[pIndex].Template = string.Empty;
                }
                else
                {
                    m_oHeaderData[pIndex].Template = pTemplate;
                }
            }
        }

        /// <summary>
        /// Works like SetPageHeaderTemplate but adds 3 to the justification, so footer index 1
        /// gives enum value 4, matching the values LoadUserSettings uses for footers.
        /// </summary>
        internal void SetPageFooterTemplate(int pIndex, string pTemplate)
        {
            if (m_oFooterData[pIndex] == null)
            {
                if (pTemplate != null && pTemplate.Length > 0)
                {
                    m_oFooterData[pIndex] = new PageHeaderFooter(Core.TempDocument, pTemplate, (PageHeaderFooter.PageHeaderFooterJustificationEnum)pIndex + 3);//3 offsets for the header vs. footer
                    m_bDirty = true;
                }
            }
            else if (m_oFooterData[pIndex].Template != pTemplate)
            {
                m_bDirty = true;
                //blank out the footer if we have no text to show
                if (string.IsNullOrEmpty(pTemplate))
                {
                    m_oFooterData[pIndex].Template = string.Empty;
                }
                else
                {
                    m_oFooterData[pIndex].Template = pTemplate;
                }
            }
        }

        #endregion PageHeaderFooter

        #region Save

        /// <summary>
        /// Clears only the item's own dirty flag; IsDirty can still be true afterwards if the
        /// margins object reports changes.
        /// </summary>
        internal void Save(string pName)
        {
            m_sName = pName;
            m_bDirty = false;
        }

        #endregion Save
    }
}
