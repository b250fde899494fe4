/*
 * Represents one annotation within a copied group. It stores the annotation's type name, its data
 * normalized to an unrotated page, its offset from the group's bounding box and its index, plus a
 * live copy on the shared temp page used for drawing, sizing and comparing. An item is built from
 * a source annotation, from an XML node written by Save, or cloned from another item. Paste
 * recreates the annotation on a target page and places it relative to a point, reversing the
 * rotation-dependent offset that BuildOffset produced. Only type, data, offset and index are
 * serialized; the parent, the live annotation and the resource list are marked NonSerialized.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CoreGraphics;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Framework;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Geometry;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Util;

namespace Mirilix.Framework.View.Input
{
    [Serializable()]
    public class BBCopyItemItem
    {
        internal const String KEY_X = "X";
        internal const String KEY_Y = "Y";

        private String m_sType;
        private String m_sData;
        private CGPoint m_oOffset;
        /// <summary>
        /// Defaults to 0 here. The XML constructor uses -1 only when the Index element is absent;
        /// an unparsable value gives 0, because TryParse writes 0 when it fails.
        /// </summary>
        private int m_iIndex = 0;

        [NonSerialized()]
        private BBCopyItem m_oParent;
        [NonSerialized()]
        private Annotation m_oAnnotation;     
        [NonSerialized()]
        private List<String> m_oGlobalResList;

        /// <summary>
        /// The offset is taken from the source annotation on its own page before copying. The copy
        /// is added to the temp page, normalized with the source page's rotation and rebuilt, and
        /// m_sData is read back from it, so the stored data no longer depends on rotation.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, Annotation pAnnotation, BBRectangleF pBoundingBox)
        {         
            m_oParent = pParent;

            m_sType = pAnnotation.GetType().ToString();
            m_iIndex = pAnnotation.GetIndex();
            m_oOffset = BuildOffset(pAnnotation, pBoundingBox);
           
            m_oAnnotation = TempPage.Annotations.Add(m_sType, pAnnotation.GetData(), false, false); 
            m_oAnnotation.Normalize(pAnnotation.Page.Rotate, true);
            m_oAnnotation.Rebuild();

            m_sData = m_oAnnotation.GetData();
            m_oGlobalResList = m_oAnnotation.GlobalResList;
        }

        /// <summary>
        /// Type and Raw elements must be present, since their values are read without null checks.
        /// X and Y default to 0 when missing. Raw holds the zipped hex form written by Save.
        /// </summary>
        public BBCopyItemItem(BBCopyItem pParent, XmlNode pNode)
        {            
            m_oParent = pParent;
            m_sType = pNode.SelectSingleNode("Type").FirstChild.Value;
            m_sData = PDFUtil.ZippedHexStringToString(pNode.SelectSingleNode("Raw").FirstChild.Value);

            XmlNode tNode = pNode.SelectSingleNode("X");
            Single tX = (tNode != null) ? Single.Parse(tNode.FirstChild.Value, PDFUtil.NFI) : 0f;
            tNode = pNode.SelectSingleNode("Y");
            Single tY = (tNode != null) ? Single.Parse(tNode.FirstChild.Value, PDFUtil.NFI) : 0f;
            m_oOffset = new CGPoint(tX, tY);

            tNode = pNode.SelectSingleNode("Index");
            m_iIndex = -1;
            if (tNode != null)
            {
                Int32.TryParse(tNode.FirstChild.Value, out m_iIndex);
            }

            m_oAnnotation = TempPage.Annotations.Add(m_sType, m_sData, true, false);
            m_oGlobalResList = m_oAnnotation.GlobalResList;

            // A grouped markup parent read back without a nesting structure gets one rebuilt from
            // the temp page before use.
            if (m_oAnnotation.IsGroupedParent)
            {
                if (m_oAnnotation is AnnotationMarkup)
                {
                    if (((AnnotationMarkup)m_oAnnotation).GroupNesting == null)
                    {
                        ((AnnotationMarkup)m_oAnnotation).BuildNestedGroupStructureFromTemp();
                    }
                }
            }


            //We need to do this so the BBox functions work but we dont use it for drawing.
            if (m_oAnnotation is AnnotationPolyBase)
            {
                m_oAnnotation.MoveTo(new BBPointF(0, 0), true, true);
            }
            m_oAnnotation.Rebuild();
        }

        /// <summary>
        /// The new annotation goes onto the same page as the source item's live annotation, usually
        /// the temp page. Its type comes from that annotation's runtime type, not from the stored
        /// type string.
        /// </summary>
        private BBCopyItemItem(BBCopyItemItem pItem, BBCopyItem pParent)
        {
            m_oParent = pParent;

            m_sData = pItem.m_sData;
            m_sType = pItem.Annotation.GetType().ToString();

            m_oAnnotation = pItem.Annotation.Page.Annotations.Add(m_sType, m_sData, true, false);
            m_oAnnotation.Rebuild();

            m_oGlobalResList = m_oAnnotation.GlobalResList;

            m_oOffset = pItem.m_oOffset;
            m_iIndex = pItem.m_iIndex;
        }

        private static Page TempPage
        {
            get { return Redline.Core.TempPage; }
        }

        public String Name { get; set; }

        internal BBCopyItemItem Clone(BBCopyItem pParent)
        {
            return new BBCopyItemItem(this, pParent);
        }

        /// <summary>
        /// Gives the vector from the annotation to the group box, expressed in the unrotated frame.
        /// At rotation 0, with the box at (100,200) and the annotation at (130,250), the offset is
        /// (-30,-50). Because of the default case, any rotation other than 90, 180 or 270 is
        /// treated as 0, including negative remainders such as -90.
        /// </summary>
        private CGPoint BuildOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            Page tPage = pAnnotation.Page;
            BBPointF tAnnLoc = pAnnotation.Rect.Location;
            BBPointF tBBoxLoc = pBoundingBox.Location;
            switch (tPage.Rotate % 360)
            {
                default:
                case 0:
                    return new CGPoint(tBBoxLoc.X - tAnnLoc.X, tBBoxLoc.Y - tAnnLoc.Y);
                case 90:
                    return new CGPoint(tBBoxLoc.Y - tAnnLoc.Y, -tBBoxLoc.X + tAnnLoc.X - pBoundingBox.Width + pAnnotation.Rect.Width);
                case 180:
                    return new CGPoint(-tBBoxLoc.X + tAnnLoc.X - pBoundingBox.Width + pAnnotation.Rect.Width, -tBBoxLoc.Y + tAnnLoc.Y - pBoundingBox.Height + pAnnotation.Rect.Height);
                case 270:
                    return new CGPoint(-tBBoxLoc.Y + tAnnLoc.Y - pBoundingBox.Height + pAnnotation.Rect.Height, tBBoxLoc.X - tAnnLoc.X);
            }
        }

        /// <summary>
        /// Writes the elements in the order and with the names that the XML constructor reads back.
        /// Floats use PDFUtil.NFI, so the text does not depend on the current culture.
        /// </summary>
        public void Save(XmlWriter pXmlTextWriter)
        {          
            pXmlTextWriter.WriteElementString("Type", m_sType);
            pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(m_sData));
            pXmlTextWriter.WriteElementString("X", m_oOffset.X.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Y", m_oOffset.Y.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Index", m_iIndex.ToString());            
        }

        /// <summary>
        /// Creates the annotation from the stored normalized data, then moves it by applying the
        /// inverse of BuildOffset for the target page's rotation. Continuing the rotation-0
        /// example, pasting at (10,10) gives (40,60), which keeps the annotation at +30,+50 from
        /// the group origin. Returns null when Add fails.
        /// </summary>
        public Annotation Paste(Page pPage, BBPointF pPoint)
        {
            Annotation tAnn = pPage.Annotations.Add(m_sType, m_sData, false, false);
            if (tAnn != null)
            {
                tAnn.Rebuild();
            }

            BBPointF tLoc;
            switch (pPage.Rotate % 360)
            {
                default:
                case 0:
                    tLoc = new BBPointF(
                        pPoint.X - (Single)m_oOffset.X, pPoint.Y - (Single)m_oOffset.Y);
                    break;
                case 90:
                    tLoc = new BBPointF(
                        pPoint.X + (Single)m_oOffset.Y, pPoint.Y - (Single)m_oOffset.X);
                    break;
                case 180:
                    tLoc = new BBPointF(
                        pPoint.X + (Single)m_oOffset.X, pPoint.Y + (Single)m_oOffset.Y);
                    break;
                case 270:
                    tLoc = new BBPointF(
                        pPoint.X - (Single)m_oOffset.Y, pPoint.Y + (Single)m_oOffset.X);
                    break;
            }

            if (tAnn != null)
            {
                tAnn.PositionNormalized(tLoc, true);
            }

            return tAnn;
        }

        public Annotation Annotation
        {
            get { return m_oAnnotation; }
        }

        /// <summary>
        /// Places the annotation's size at the negated offset, in the group's local frame. An
        /// offset of (-30,-50) with a 20x10 annotation gives (30,50,20,10).
        /// </summary>
        public CGRect BBox
        {
            get
            {
                return new CGRect(-m_oOffset.X, -m_oOffset.Y, (nfloat) m_oAnnotation.Rect.Width,
                    (nfloat) m_oAnnotation.Rect.Height);
            }
        }

        public List<String> GlobalResList
        {
            get { return m_oGlobalResList; }
        }

        public int Index
        {
            get { return m_iIndex; }
            // Setting re-sorts the parent's items at once, so the parent must be set.
            set
            {
                m_iIndex = value;
                m_oParent.SortAnnotations();
            }
        }

        public String Type
        {
            get { return m_sType; }
        }

        /// <summary>
        /// Removes the live copy from its own page, normally the temp page, and not any annotation
        /// that was pasted into a document.
        /// </summary>
        internal void Delete()
        {
            m_oAnnotation.Page.Annotations.Delete(m_oAnnotation, false);            
        }

        /// <summary>
        /// Wrapping the translation in push and pop keeps it from leaking into drawing that
        /// follows. The empty rectangle is passed as the clip argument.
        /// </summary>
        internal void Draw(APDFGraphics pGraphics, Single pScale, Single pBaseScale)
        {
            pGraphics.PushGS(GSCloneEnum.CloneNone);
            //Unsure why this works to get the annotations to draw where you selected them
            pGraphics.TranslateTransform((Single)(-m_oOffset.X), (Single)(-m_oOffset.Y));
            m_oAnnotation.Draw(pGraphics, (BBRectangleF)BBRectangle.Empty, 0, pScale, pBaseScale, false, false, false);       
            pGraphics.PopGS();
        }

        /// <summary>
        /// The temp page's UserUnit is briefly set to the source's so that SetData reads the data
        /// in the source's units, then restored. NameID is copied after SetData and the group
        /// rebuild. The data is normalized with the source page's rotation. The offset is not
        /// changed here; UpdateOffset does that separately.
        /// </summary>
        public void UpdateItem(Annotation pAnnotation)
        {
            String tName = pAnnotation.NameID;
            String tData = pAnnotation.GetData();

            Single tTempDocScale = m_oAnnotation.Page.UserUnit;
            m_oAnnotation.Page.UserUnit = pAnnotation.UserUnit;
            m_oAnnotation.SetData(tData, false, true);
            m_oAnnotation.Page.UserUnit = tTempDocScale;

            if (m_oAnnotation is AnnotationMarkup)
            {
                (m_oAnnotation as AnnotationMarkup).BuildNestedGroupStructure(null, null);
            }

            m_oAnnotation.NameID = tName;
            m_oAnnotation.Normalize(pAnnotation.Page.Rotate, true);            
            m_sData = m_oAnnotation.GetData();

            m_oGlobalResList = m_oAnnotation.GlobalResList;

            if (m_oAnnotation is AnnotationPolyBase)
            {
                //This moves to 0, and works well for drawing.
                //Needs a second pass to move all the points to fit in the BBox of the polygon annotation
                m_oAnnotation.MoveTo(BBPointF.Empty, true, true);
            }
        }

        public void UpdateOffset(Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            m_oOffset = BuildOffset(pAnnotation, pBoundingBox);
        }

        /// <summary>
        /// Both compare methods call the live annotation's CompareData and differ only in the flag
        /// they pass.
        /// </summary>
        internal bool CompareData(BBCopyItemItem pBBCopyItemItem)
        {
            return m_oAnnotation.CompareData(pBBCopyItemItem.Annotation, true);
        }

        internal bool CompareDataProperties(BBCopyItemItem pBBCopyItemItem)
        {
            return m_oAnnotation.CompareData(pBBCopyItemItem.Annotation, false);
        }

        /// <summary>
        /// Counts the characters of the stored data, plus the size of each listed global resource
        /// when requested. A resource listed twice is counted twice. For example, 1200 characters
        /// plus resources of 500 and 300 gives 2000.
        /// </summary>
        internal long ComputeSize(bool pIncludeResources)
        {
            long tSize = m_sData.Length;

            if (pIncludeResources && m_oGlobalResList != null)
            {
                GlobalPDFRes tRes = Redline.Core.Documents.GlobalPDFRes;
                foreach (String tStr in m_oGlobalResList)
                {
                    tSize += tRes.GetSize(tStr);
                }
            }

            return tSize;
        }
    }
}
