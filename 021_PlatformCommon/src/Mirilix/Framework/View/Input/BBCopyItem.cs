/*
 * Holds a group of copied annotation entries as one clipboard unit, with a source offset and a
 * snapshot of shared resource strings, and turns that unit back into new annotations on a page.
 * Content comes in two ways: AddItem calls after the page-based constructor, or the XmlNode
 * constructor followed by BackGroundFinishLoad on the same node, which rebuilds the entries and
 * pushes their resources into the shared store. SaveCopyItem writes the layout that loading reads:
 * resource pairs, then the name, then optional source coordinates, then the first entry inline and
 * each later entry inside its own Child element. PasteItem can wrap creation in a batch, places
 * each entry at a point, can recenter the result on that point, and then selects it.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using Mirilix.Core.Graphics;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Framework.View.Input
{
    /// <summary>
    /// Entries are kept in m_oCIIList. Position 0 is treated as the primary entry when saving, and
    /// when its annotation is null PasteItem takes that as the sign to restore the stored
    /// resources.
    /// </summary>
    [Serializable]
    public class BBCopyItem
    {
        #region Fields

        /// <summary>
        /// These element names are shared by SaveCopyItem, the XmlNode constructor and
        /// BackGroundFinishLoad, so renaming one stops data written under the old name from
        /// loading.
        /// </summary>
        internal const string KEY_NAME = "Name";
        internal const string KEY_TYPE = "Type";
        internal const string KEY_RAW = "Raw";
        internal const string KEY_CHILD = "Child";
        internal const string KEY_RESOURCES = "Resources";
        internal const string KEY_ID = "ID";
        internal const string KEY_DATA = "Data";
        internal const string KEY_INDEX = "Index";
        internal const string KEY_SOURCE_X = "SourceX";
        internal const string KEY_SOURCE_Y = "SourceY";
        public const string NAME = "Mirilix.Framework.View.Input.BBCopyItem";

        /// <summary>
        /// The order of this list drives the save layout, the paste order, the draw order and the
        /// pairing used by CompareData and CompareDataProperties.
        /// </summary>
        private List<BBCopyItemItem> m_oCIIList;
        private string m_sName;
        /// <summary>
        /// Snapshot of shared resource key/value pairs. StoreGlobalResources fills it and PasteItem
        /// writes it back to the shared store; the clone constructor copies the dictionary, so the
        /// two copies don't share it.
        /// </summary>
        private Dictionary<string, string> m_oGlobalResourceData;

        /// <summary>
        /// Source position that NormalizePoint derives from one corner of the bounding box, chosen
        /// by page rotation. CGPoint.Empty means no position, and in that case SaveCopyItem omits
        /// SourceX and SourceY.
        /// </summary>
        private CGPoint m_oOffset;

        #endregion

        #region Constructors

        /// <summary>
        /// A null page gives an empty offset, so no source position is saved for items made this
        /// way.
        /// </summary>
        public BBCopyItem() : this(null, BBRectangleF.Empty)
        {
        }

        /// <summary>
        /// Creates a new copy item without any items already added.
        /// </summary>
        /// <param name="pPage">The page to create a copy item on</param>
        /// <param name="pBoundingBox">The bounding box of the copied content in PDF space.</param>
        public BBCopyItem(Page pPage, BBRectangleF pBoundingBox)
        {
            m_oCIIList = new List<BBCopyItemItem>();
            m_sName = "CopyItem";

            m_oGlobalResourceData = new Dictionary<string, string>();

            m_oOffset = NormalizePoint(pPage, pBoundingBox);
        }

        /// <summary>
        /// Used by Clone. Each entry is cloned with the new instance as its owner, and the resource
        /// dictionary is copied, so adding or removing entries or resources on one copy doesn't
        /// change the other.
        /// </summary>
        private BBCopyItem(BBCopyItem pItem)
        {
            m_oCIIList = new List<BBCopyItemItem>();
            m_sName = pItem.Name;

            m_oOffset = pItem.m_oOffset;

            foreach (BBCopyItemItem cii in pItem.m_oCIIList)
            {
                m_oCIIList.Add(cii.Clone(this));
            }

            if (pItem.m_oGlobalResourceData == null)
            {
                m_oGlobalResourceData = new Dictionary<string, string>();
            }
            else
            {
                m_oGlobalResourceData = new Dictionary<string, string>(pItem.m_oGlobalResourceData);
            }
        }

        /// <summary>
        /// Create copy item from an xml node
        /// </summary>
        /// <param name="pNode"></param>
        public BBCopyItem(System.Xml.XmlNode pNode)
        {
            m_oCIIList = new List<BBCopyItemItem>();
            m_oGlobalResourceData = new Dictionary<string, string>();

            // Only the name and the source position are read here; the entries and resources come
            // later from BackGroundFinishLoad with the same node.
            System.Xml.XmlNode nNode = pNode.SelectSingleNode(KEY_NAME);
            if (nNode != null)
            {
                m_sName = (nNode.FirstChild != null) ? nNode.FirstChild.Value : null;
            }
            else
            {
                m_sName = null;
            }

            nNode = pNode.SelectSingleNode(KEY_SOURCE_X);
            // A missing element yields 0. Text that isn't a number in PDFUtil.NFI format makes
            // float.Parse throw, and an element with no child text fails on FirstChild.
            float fX = nNode != null ? float.Parse(nNode.FirstChild.Value, PDFUtil.NFI) : 0;

            nNode = pNode.SelectSingleNode(KEY_SOURCE_Y);

            float fY = nNode != null ? float.Parse(nNode.FirstChild.Value, PDFUtil.NFI) : 0;
            // OSX CGPoint
            m_oOffset = new CGPoint(fX, fY);
        }

        /// <summary>
        /// Shared resource store. SaveCopyItem and StoreGlobalResources read from it, and
        /// BackGroundFinishLoad and PasteItem write to it.
        /// </summary>
        private static GlobalPDFRes GlobalPDFRes
        {
            get
            {
                return Redline.Core.Documents.GlobalPDFRes;
            }
        }

        #endregion Constructors

        #region Cloning

        /// <summary>
        /// This is same as copy constructor too
        /// </summary>
        public BBCopyItem Clone()
        {
            return new BBCopyItem(this);
        }

        #endregion Cloning

        /// <summary>
        /// Picks a corner point by page rotation so that GetOffset can map it back. Example at
        /// rotation 0 with page height 792 and box X=100, Y=200: the result is (100, 592), and
        /// GetOffset then returns (100, 200). A null page, or a box whose location and size are
        /// both empty, gives CGPoint.Empty.
        /// </summary>
        private CGPoint NormalizePoint(Page pPage, BBRectangleF pBoundingBox)
        {
            if (pPage == null || (pBoundingBox.Location.IsEmpty && pBoundingBox.Size.IsEmpty))
                return CGPoint.Empty;
            // Rotate values that are not 0, 90, 180 or 270 after the modulo, such as -90, fall
            // into the rotation 0 branch.
            switch (pPage.Rotate % 360)
            {
                case 0:
                default:
                    return new CGPoint(pBoundingBox.X, (pPage.Height - pBoundingBox.Y));
                case 90:
                    return new CGPoint(pBoundingBox.Y, (pBoundingBox.X + pBoundingBox.Width));
                case 180:
                    return new CGPoint((pPage.Width - pBoundingBox.X - pBoundingBox.Width), (pBoundingBox.Y + pBoundingBox.Height));
                case 270:
                    return new CGPoint((pPage.Width - pBoundingBox.Y - pBoundingBox.Height), (pPage.Height - pBoundingBox.X));
            }
        }

        /// <summary>
        /// Reverses NormalizePoint for the page's current rotation. At 90 degrees a stored (Y,
        /// X+Width) comes back as (X+Width, Y). At 180 degrees a stored (pageWidth-X-w, Y+h) comes
        /// back as (X+w, Y+h). The page must not be null, because its Rotate is read first.
        /// </summary>
        public CGPoint GetOffset(Page pPage)
        {
            switch (pPage.Rotate % 360)
            {
                case 0:
                default:
                    return new CGPoint(m_oOffset.X, pPage.Height - m_oOffset.Y);
                case 90:
                    return new CGPoint(m_oOffset.Y, m_oOffset.X);
                case 180:
                    return new CGPoint(pPage.Width - m_oOffset.X, m_oOffset.Y);
                case 270:
                    return new CGPoint((pPage.Height - m_oOffset.Y), (pPage.Width - m_oOffset.X));
            }
        }

        /// <summary>
        /// Finishes loading this item from its xml node.
        /// </summary>
        /// <param name="pNode"></param>
        public void BackGroundFinishLoad(System.Xml.XmlNode pNode)
        {
            // Runs after the XmlNode constructor on the same node. A null node leaves the item
            // with no entries.
            if (pNode == null)
                return;

            System.Xml.XmlNodeList sNodeList = pNode.SelectNodes(KEY_RESOURCES);
            if (sNodeList != null)
            {
                foreach (System.Xml.XmlNode x in sNodeList)
                {
                    // A broken resource pair is reported and skipped, so the remaining pairs and
                    // all entries still load.
                    try
                    {
                        string sKey = PDFUtil.ZippedHexStringToString(x.SelectSingleNode(KEY_ID).FirstChild.Value);
                        string sUString = PDFUtil.ZippedHexStringToString(x.SelectSingleNode(KEY_DATA).FirstChild.Value);

                        // Loaded resources go straight into the shared store, not into
                        // m_oGlobalResourceData.
                        GlobalPDFRes.Set(sKey, sUString);
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                    }
                }
            }

            // The node itself holds the first entry, which matches SaveCopyItem writing entry 0
            // inline rather than inside a Child element.
            BBCopyItemItem cii = new BBCopyItemItem(this, pNode);
            m_oCIIList.Add(cii);

            sNodeList = pNode.SelectNodes(KEY_CHILD);

            if (sNodeList != null)
                foreach (System.Xml.XmlNode x in sNodeList)
                    m_oCIIList.Add(new BBCopyItemItem(this, x));

            SortAnnotations();
        }

        public string Name
        {
            get
            {
                return m_sName;
            }
            set
            {
                m_sName = value;
            }
        }

        /// <summary>
        /// Set the contained annotations to be editable or uneditable.
        /// </summary>
        public bool Editable
        {
            // Write-only; the flag is set on the annotation of each entry.
            set
            {
                foreach (BBCopyItemItem cii in m_oCIIList)
                {
                    cii.Annotation.Editable = value;
                }
            }
        }

        /// <summary>
        /// Save a copy of the current globalResources for all of the annotations in this BBCopy item.
        /// </summary>
        public void StoreGlobalResources()
        {
            // The key list is built from every entry and may repeat keys; a repeated key just
            // rewrites the same dictionary slot. Keys the shared store can't supply are left out
            // of the snapshot.
            List<string> sGlobalResList = GlobalResList;
            foreach (string key in sGlobalResList)
            {
                string value = null;
                if (GlobalPDFRes.Get(key, ref value))
                {
                    m_oGlobalResourceData[key] = value;
                }
            }
        }

        public Mirilix.PDF.Annotations.Annotation PrimaryAnnotation
        {
            get
            {
                // Returns the first grouped parent in list order. If there is none, it returns the
                // annotation of entry 0, which can itself be null; an empty list gives null.
                foreach (BBCopyItemItem cii in m_oCIIList)
                {
                    if (cii.Annotation != null && cii.Annotation.IsGroupedParent)
                    {
                        return cii.Annotation;
                    }
                }
                if (m_oCIIList.Count > 0)
                {
                    return m_oCIIList[0].Annotation;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// AnnotationList
        /// </summary>
        public List<Mirilix.PDF.Annotations.Annotation> Annotations
        {
            get
            {
                // Grouped-parent markups are inserted at the front and everything else is appended
                // in list order. With two grouped parents A then B, the result therefore starts B,
                // A. Null annotations are included in the list.
                List<Mirilix.PDF.Annotations.Annotation> list = new List<Mirilix.PDF.Annotations.Annotation>();
                foreach (BBCopyItemItem item in m_oCIIList)
                {
                    if (item.Annotation is Mirilix.PDF.Annotations.AnnotationMarkup && item.Annotation.IsGroupedParent)
                    {
                        list.Insert(0, item.Annotation);
                    }
                    else
                    {
                        list.Add(item.Annotation);
                    }
                }
                return list;
            }
        }

        public void Delete()
        {
            foreach (BBCopyItemItem cii in m_oCIIList)
            {
                cii.Delete();
            }
        }

        public void SaveCopyItem(System.Xml.XmlTextWriter pXmlTextWriter)
        {
            // An item with no entries writes nothing at all, not even its name.
            if (m_oCIIList.Count > 0)
            {
                List<string> sGlobalResList = GlobalResList;
                if (sGlobalResList != null)
                {
                    foreach (string key in sGlobalResList)
                    {
                        string value = null;
                        // Keys missing from the shared store are skipped. Each key that is found
                        // is written as a Resources element holding the zipped hex ID and Data,
                        // and a key listed by several entries is written once for each of them.
                        if (GlobalPDFRes.Get(key, ref value))
                        {
                            pXmlTextWriter.WriteStartElement(KEY_RESOURCES);
                            pXmlTextWriter.WriteElementString(KEY_ID, PDFUtil.StringToZippedHexString(key));
                            pXmlTextWriter.WriteElementString(KEY_DATA, PDFUtil.StringToZippedHexString(value));
                            pXmlTextWriter.WriteEndElement();
                        }
                    }
                }

                BBCopyItemItem cii = m_oCIIList[0];
                pXmlTextWriter.WriteElementString(KEY_NAME, m_sName);
                // When the offset is empty, SourceX and SourceY are omitted, and the XmlNode
                // constructor then reads both as 0.
                if (!m_oOffset.IsEmpty)
                {
                    pXmlTextWriter.WriteElementString(KEY_SOURCE_X, m_oOffset.X.ToString(PDFUtil.NFI));
                    pXmlTextWriter.WriteElementString(KEY_SOURCE_Y, m_oOffset.Y.ToString(PDFUtil.NFI));
                }
                cii.Save(pXmlTextWriter);

                // Entries from index 1 onward are each wrapped in a Child element, which
                // BackGroundFinishLoad reads back as a separate entry.
                for (int i = 1; i < m_oCIIList.Count; i++)
                {
                    pXmlTextWriter.WriteStartElement(KEY_CHILD);

                    cii = m_oCIIList[i];
                    cii.Save(pXmlTextWriter);

                    pXmlTextWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Get a list of the global resources needed to draw the items in this CopyItem.
        /// </summary>
        public List<string> GlobalResList
        {
            get
            {
                // Joins the lists of all entries without removing duplicates.
                List<string> res = new List<string>();

                foreach (BBCopyItemItem cii in m_oCIIList)
                {
                    res.AddRange(cii.GlobalResList);
                }

                return res;
            }
        }

        /// <summary>
        /// Determine the bounding box of a copy item.
        /// </summary>
        public CGRect BBox
        {
            get
            {
                // Union of the boxes of all entries; an item with no entries gives CGRect.Empty.
                if (m_oCIIList.Count == 0)
                    return CGRect.Empty;
                CGRect lBox = m_oCIIList[0].BBox;

                foreach (BBCopyItemItem cii in m_oCIIList)
                {
                    lBox = CGRect.Union(lBox, cii.BBox);
                }

                return lBox;
            }
        }

        /// <summary>
        /// Add an annotation to the list to copy.
        /// </summary>
        /// <param name="pAnnotation">The annotation to copy.</param>
        public void AddItem(Mirilix.PDF.Annotations.Annotation pAnnotation, BBRectangleF pBoundingBox)
        {
            // A null annotation is ignored. The two overloads differ only in which BBCopyItemItem
            // constructor the static argument type selects.
            if (pAnnotation != null)
            {
                m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
            }
        }

        public void AddItem(Mirilix.PDF.Annotations.AnnotationWidget pAnnotation, BBRectangleF pBoundingBox)
        {
            if (pAnnotation != null)
            {
                m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
            }
        }

        public void SortAnnotations()
        {
            // may not be necessary because child list retrieved in ascending order
            if (m_oCIIList.Count > 1)
            {
                // Sorts entries by ascending Index. List.Sort is not stable, so entries with the
                // same Index may swap places.
                m_oCIIList.Sort(CIIListComparison);
            }
        }

        /// <summary>
        /// Compares entries by Index; if either side is null it returns -1.
        /// </summary>
        int CIIListComparison(BBCopyItemItem p1, BBCopyItemItem p2)
        {
            if (p1 != null && p2 != null)
            {
                return p1.Index.CompareTo(p2.Index);
            }
            return -1;
        }

        /// <summary>
        /// Paste the noncompressed buffer held in this CopyItem.
        /// </summary>
        /// <param name="pPage">Page on which this is to be pasted onto</param>
        /// <param name="pPoint">Point on the viewport, not onscreen, where the paste will go.</param>
        /// <param name="pSelect">Is the new Annotation Selected.</param>
        public bool PasteItem(PDF.Page pPage, IDocumentContextCore pDocumentContext, BBPointF pPoint, bool pSelect, bool pSilent, out List<Mirilix.PDF.Annotations.Annotation> pNewAnnots)
        {
            // Defaults: runs inside a transaction labelled with the paste string, uses no
            // supplemental processor, and centers on pPoint.
            return PasteItem(pPage, pDocumentContext, pPoint, true, Mirilix.Apple.Resources.Resources.StrPaste, pSelect, pSilent, null, out pNewAnnots, true);
        }

        // VS-98519 option to be able to paste without centering to cursor when using Place Target tool
        public bool PasteItem(PDF.Page pPage, IDocumentContextCore pDocumentContext, BBPointF pPoint, bool pSelect, bool pSilent, out List<Mirilix.PDF.Annotations.Annotation> pNewAnnots, bool pCenter)
        {
            return PasteItem(pPage, pDocumentContext, pPoint, true, Mirilix.Apple.Resources.Resources.StrPaste, pSelect, pSilent, null, out pNewAnnots, pCenter);
        }

        public bool PasteItem(PDF.Page pPage, IDocumentContextCore pDocumentContext, BBPointF pPoint, bool pTransaction, string pTransactionText, bool pSelect, bool pSilent, HandlerAnnotationList pSupplementalProcessor, out List<Mirilix.PDF.Annotations.Annotation> pNewAnnots)
        {
           // Same as the full overload, with centering turned on.
           return PasteItem(pPage, pDocumentContext, pPoint, pTransaction, pTransactionText, pSelect, pSilent, pSupplementalProcessor, out pNewAnnots, true);
        }

        public bool PasteItem(PDF.Page pPage, IDocumentContextCore pDocumentContext, BBPointF pPoint, bool pTransaction, string pTransactionText, bool pSelect, bool pSilent, HandlerAnnotationList pSupplementalProcessor, out List<Mirilix.PDF.Annotations.Annotation> pNewAnnots, bool pCenter)
        {
            // pNewAnnots is always assigned, so callers get an empty list when false is returned
            // for a null page or an item with no entries.
            pNewAnnots = new List<Mirilix.PDF.Annotations.Annotation>();

            if (pPage == null || m_oCIIList.Count == 0)
            {
                return false;
            }

            PDF.Document sDoc = pPage.Document;

            // we need to make sure annotation selection is enabled before we add annotation to avoid
            // non-selectable annotation goes away while creating a new link with selection tool selected (VS-98516)
            bool isDefaultInteraction = false;
            // If selection is requested and the current interaction doesn't allow annotation
            // selection, the default interaction is set first and SimulateMouseMove runs after the
            // paste. That call sits outside the finally block, so an exception skips it.
            if (pSelect && !PlatformCommon.AApplicationBase.Core.InputManagerInterface.CurrentInteraction.AllowAnnotationSelection) // VS-98665
            {
                // switch to default interaction
                PlatformCommon.AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
                isDefaultInteraction = true;
            }
            // The finally block ends the batch even when a paste step throws, which keeps every
            // Begin paired with an End.
            try
            {
                if (pTransaction)
                {
                    Redline.Core.BatchAnnotationManager.Begin(sDoc, pTransactionText, pSilent);                                      
                }

                // A null annotation on entry 0 marks the content as a PDF copy. Its stored
                // resources are written back to the shared store before any entry is pasted; the
                // keys are first copied into a separate list.
                if (m_oCIIList[0].Annotation == null) // Copy of PDF
                {
                    List<string> keys = new List<string>(m_oGlobalResourceData.Keys);
                    foreach (string key in keys)
                    {
                        GlobalPDFRes.Set(key, m_oGlobalResourceData[key]);
                    }
                }

                // PASTE
                foreach (BBCopyItemItem cii in m_oCIIList)
                {
                    // Every entry is pasted at the same point, and entries that produce no
                    // annotation are left out of the result.
                    Mirilix.PDF.Annotations.Annotation lNewAnnotation = cii.Paste(pPage, pPoint);
                    if (lNewAnnotation != null)
                    {
                        pNewAnnots.Add(lNewAnnotation);
                    }
                }

                Mirilix.PDF.Annotations.AnnotationMarkup.ResolveTempGroupAndReplyStructure(pNewAnnots);

                if (pCenter && pNewAnnots.Count > 0 && pNewAnnots[0] is Mirilix.PDF.Annotations.AnnotationMarkup sFirst)
                {
                    // Centring is done only when the first new annotation is a markup.
                    BBPointF[] sPath;
                    // For a grouped annotation the path of the whole group is used, so the group
                    // is centered as one block.
                    if (sFirst.IsGrouped)
                    {
                        Mirilix.PDF.Annotations.AnnotationMarkup parent = sFirst.IsGroupedParent ? sFirst : sFirst.GroupParent as Mirilix.PDF.Annotations.AnnotationMarkup;
                        sPath = parent.GetGroupBoundingPath(pDocumentContext.Rotation, pDocumentContext.Scale, Redline.BaseScaleX);
                    }
                    else
                    {
                        sPath = sFirst.GetBoundingPath(pDocumentContext.Rotation, pDocumentContext.Scale, Redline.BaseScaleX);
                    }
                    // get the rotated bounds based on the originally captured bookmarked view/zoom level/rotation, not the current view rotations
                    BBPointF p = GraphicUtil.MidPoint(sPath[0], sPath[2]);
                    // normalize it in this document there isn't always a perfect correlation between pdf-space points and view cursor points
                    p = new BBPointF(p.X - pPoint.X, p.Y - pPoint.Y);
                    // p is the offset from pPoint to the midpoint of path corners 0 and 2, and
                    // every new annotation is moved by -p. Example: a midpoint of (150, 250) with
                    // pPoint (100, 100) gives p = (50, 150), so an annotation whose Rect starts at
                    // (120, 200) moves to (70, 50).
                    foreach (Mirilix.PDF.Annotations.Annotation annot in pNewAnnots)
                    {
                        // last move before paste, any scale adjustmenst required
                        annot.MoveTo(new BBPointF((annot.Rect.X - p.X), (annot.Rect.Y - p.Y)), true, true);
                    }
                }

                // The supplemental processor runs after placement and centering, so it sees the
                // final positions.
                if (pSupplementalProcessor != null)
                {
                    pSupplementalProcessor(pNewAnnots);// uses args via closure;
                }

                // We don't want to paste on top of anything
                if (pDocumentContext != null)
                    pDocumentContext.ActiveAnnotation = null;
                // Grouped children are skipped. The remaining annotations are passed to
                // multi-select only when pSelect is set and a context exists.
                foreach (Mirilix.PDF.Annotations.Annotation annot in pNewAnnots)
                {
                    if (annot is Mirilix.PDF.Annotations.AnnotationMarkup && (annot as Mirilix.PDF.Annotations.AnnotationMarkup).IsGroupedChild)
                    {
                        continue;
                    }
                    if (pSelect && pDocumentContext != null)
                    {
                        pDocumentContext.ProcessMultiSelectAnnotation(annot);
                    }
                }
            }
            finally
            {
                if (pTransaction)
                {
                    // END
                    Redline.Core.BatchAnnotationManager.End(sDoc);
                }
            }

            // VS-98665, switch back to the current selection tool
            if (isDefaultInteraction)
            {
                PlatformCommon.AApplicationBase.Core.InputManagerInterface.SimulateMouseMove();
            }
            // Returns true once the entries have been processed, even if no annotation was
            // created.
            return true;
        }

        public List<BBCopyItemItem> CopyItemItems
        {
            get {
                // Returns the internal list itself, so changes made by a caller change this item.
                return m_oCIIList;
            }
        }

        /// <summary>
        /// Draw methods should only be called through the background thread.
        /// </summary>
        public void Draw(PDF.PDFGraphics.Rendering.APDFGraphics pGraphics, float pScale, float pBaseScale)
        {
            // Each entry is drawn in list order.
            foreach (BBCopyItemItem cii in m_oCIIList)
            {
                cii.Draw(pGraphics, pScale, pBaseScale);
            }
        }

        public bool CompareData(BBCopyItem bBCopyItem)
        {
            // Entries are compared pairwise by position, so the same entries in a different order
            // compare as unequal.
            if (m_oCIIList.Count != bBCopyItem.m_oCIIList.Count)
            {
                return false;
            }
            for (int i = 0; i < m_oCIIList.Count; i++)
            {
                if (!m_oCIIList[i].CompareData(bBCopyItem.m_oCIIList[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary> Compare just data relevant to properties, not positioning.
        /// </summary>
        /// <param name="bBCopyItem"></param>
        /// <returns></returns>
        public bool CompareDataProperties(BBCopyItem bBCopyItem)
        {
            // Uses the same count check and pairing as CompareData, but each pair is checked with
            // the property-only comparison.
            if (m_oCIIList.Count != bBCopyItem.m_oCIIList.Count)
            {
                return false;
            }
            for (int i = 0; i < m_oCIIList.Count; i++)
            {
                if (!m_oCIIList[i].CompareDataProperties(bBCopyItem.m_oCIIList[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
