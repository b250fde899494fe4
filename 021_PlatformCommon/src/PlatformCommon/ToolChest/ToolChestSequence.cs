/*
 * Holds the numbering settings of a tool chest item: style, prefix, suffix, start, increment,
 * reset mode, renumber flag and sequence ID. Settings are read from and written to XML child
 * elements. An instance ID links the settings to a live sequence instance in the active document,
 * and a cloned copy item shows the next number in its first free-text annotation as a preview.
 * Constructors, Reset, Update and the Enabled setter all finish in UpdateTempAnnotation, which
 * rebuilds that preview and refreshes the owning item. UpdateDocument and UpdatePage look up the
 * document's instance and call either Update or Reset, and RebuildSequencesInDocument renumbers
 * existing markups before calling UpdateDocument.
 */
using System;
using System.Collections.Generic;

using Mirilix.Framework.View.Input;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Sequences;
using Mirilix.PDF.Util;


namespace PlatformCommon.ToolChest
{
    /// <summary>
    /// Defines a Sequence used by Tools.
    /// </summary>
    public class ToolChestSequence
    {
        /// <summary>
        /// Owning tool item; it supplies the CopyItem that the preview is cloned from, and its
        /// Refresh is called after each preview change.
        /// </summary>
        private ToolChestItem m_oToolChestItem;
        private bool m_bEnabled;
        private SequenceBuilder.SequenceStyle m_eStyle;
        private string m_sPrefix;
        private string m_sSuffix;
        private int m_iStart;
        private int m_iIncrement;
        private BSISequenceItem.ResetModeEnum m_eResetMode;
        private bool m_bRenumber;
        /// <summary>
        /// Sequence ID that markups carry; it is matched against each markup's Sequence.SequenceID
        /// and used for document lookups. It may be null, and Save then omits it.
        /// </summary>
        private string m_sID;
        /// <summary>
        /// Identifies the document instance that FindInstance looks up for the preview. Reset
        /// replaces it with a fresh unique ID, so no instance matches until Update adopts a real
        /// one.
        /// </summary>
        private string m_sInstanceID;
        /// <summary>
        /// True only after Update saw an instance whose NextIndex is above zero; Reset sets it back
        /// to false.
        /// </summary>
        private bool m_bActive;
        /// <summary>
        /// Preview clone of the item's CopyItem. It is created lazily while enabled and set to null
        /// when the sequence is disabled or cleared.
        /// </summary>
        private BBCopyItem m_oDisplayCopyItem;

        /// <summary>
        /// Create the ToolChestSequence from Xml Settings.
        /// </summary>
        public ToolChestSequence(ToolChestItem pToolChestItem, System.Xml.XmlNode pNode)
        {
            m_oToolChestItem = pToolChestItem;
            m_oDisplayCopyItem = null;
            // A fresh instance ID is made here, but no preview is built; m_oDisplayCopyItem stays
            // null until UpdateTempAnnotation runs.
            m_sInstanceID = PDFUtil.BuildUniqueID();
            m_bActive = false;
            // Any exception from Load, such as a missing Style element or a value that does not
            // parse, propagates out of this constructor.
            this.Load(pNode);
        }

        /// <summary>
        /// Create a new ToolChestSequence.
        /// </summary>
        public ToolChestSequence(ToolChestItem pToolChestItem)
        {
            m_oToolChestItem = pToolChestItem;
            // These defaults are the same fallbacks Load uses for absent elements. Reset then
            // gives a new instance ID and builds the preview from these values.
            m_bEnabled = true;
            m_eStyle = SequenceBuilder.SequenceStyle.Decimal;
            m_sPrefix = String.Empty;
            m_sSuffix = String.Empty;
            m_iStart = 1;
            m_iIncrement = 1;
            m_eResetMode = BSISequenceItem.ResetModeEnum.None;
            m_bRenumber = true;
            m_sID = null;
            m_oDisplayCopyItem = null;
            this.Reset();
        }

        /// <summary>
        /// Create a new ToolChestSequence.
        /// </summary>
        public ToolChestSequence(ToolChestItem pToolChestItem, BSISequenceItem pSequence)
        {
            m_oToolChestItem = pToolChestItem;
            m_bEnabled = true;
            // Style, Prefix and Start are read through a cast, so pSequence must be a
            // SequenceBuilder; any other BSISequenceItem throws InvalidCastException here.
            m_eStyle = ((SequenceBuilder)pSequence).Style;
            m_sPrefix = ((SequenceBuilder)pSequence).Prefix;
            m_sSuffix = pSequence.Suffix;
            m_iStart = ((SequenceBuilder)pSequence).Start;
            m_iIncrement = pSequence.Increment;
            m_eResetMode = pSequence.ResetMode;
            m_bRenumber = pSequence.Renumber;
            m_sID = pSequence.SequenceID;
            m_oDisplayCopyItem = null;
            // Update adopts this item's instance ID and active state, so the preview shows that
            // instance's next number.
            this.Update(pSequence);
        }

        /// <summary>
        /// Create a copy of ToolChestSequence.
        /// </summary>
        public ToolChestSequence(ToolChestItem pToolChestItem, ToolChestSequence pSourceSequence, bool pCloneSequence)
        {
            m_oToolChestItem = pToolChestItem;
            m_bEnabled = pSourceSequence.m_bEnabled;
            m_eStyle = pSourceSequence.m_eStyle;
            m_sPrefix = pSourceSequence.m_sPrefix;
            m_sSuffix = pSourceSequence.m_sSuffix;
            m_iStart = pSourceSequence.m_iStart;
            m_iIncrement = pSourceSequence.m_iIncrement;
            m_eResetMode = pSourceSequence.m_eResetMode;
            m_bRenumber = pSourceSequence.m_bRenumber;
            // A clone keeps the source's ID, instance link, active state and preview item, and
            // builds no new preview.
            if (pCloneSequence)
            {
                m_sID = pSourceSequence.m_sID;
                m_sInstanceID = pSourceSequence.m_sInstanceID;
                m_bActive = pSourceSequence.m_bActive;
                m_oDisplayCopyItem = pSourceSequence.m_oDisplayCopyItem;
            }
            else
            {
                // A plain copy gets its own unique ID, so it numbers independently of the source.
                // Reset then links it to no instance and builds its own preview.
                m_sID = PDFUtil.BuildUniqueID();
                m_oDisplayCopyItem = null;
                this.Reset();
            }
        }

        /// <summary>
        /// Copys this ToolChestSequence.
        /// </summary>
        /// <param name="pToolChestItem"></param>
        /// <param name="pCloneSequence">If false, copy as new sequence. If true, clone the sequence.</param>
        public ToolChestSequence Copy(ToolChestItem pToolChestItem, bool pCloneSequence)
        {
            return new ToolChestSequence(pToolChestItem, this, pCloneSequence);
        }

        /// <summary>
        /// Resets this sequence.
        /// </summary>
        public void Reset()
        {
            // A new unique ID matches no document instance, so the following preview falls back to
            // formatting index 0 from this sequence's own settings.
            m_sInstanceID = PDFUtil.BuildUniqueID();
            m_bActive = false;
            this.UpdateTempAnnotation(AApplicationBase.Core.ToolChest.ItemSize);
        }

        /// <summary>
        /// Updates this sequence from the specified BSISequenceItem.
        /// </summary>
        public void Update(BSISequenceItem pSequenceItem)
        {
            m_sInstanceID = pSequenceItem.InstanceID;
            // Active when the linked instance's NextIndex is above zero.
            m_bActive = (pSequenceItem.NextIndex > 0);
            this.UpdateTempAnnotation(AApplicationBase.Core.ToolChest.ItemSize);
        }

        /// <summary>
        /// Get/Set is the sequence enabled.
        /// </summary>
        public bool Enabled
        {
            get { return m_bEnabled; }
            // Unlike the other setters, this one re-runs the preview: disabling drops the clone,
            // and enabling builds it again.
            internal set
            {
                m_bEnabled = value;
                this.UpdateTempAnnotation(AApplicationBase.Core.ToolChest.ItemSize);
            }
        }

        /// <summary>
        /// Get the Style.
        /// </summary>
        public SequenceBuilder.SequenceStyle Style
        {
            get { return m_eStyle; }
            // This setter and the ones below it do not refresh the preview; UpdateTempAnnotation
            // or Reset must run afterwards for the shown number to change.
            internal set { m_eStyle = value; }
        }

        /// <summary>
        /// Get the Prefix.
        /// </summary>
        public string Prefix
        {
            get { return m_sPrefix; }
            internal set { m_sPrefix = value; }
        }

        /// <summary>
        /// Get the Suffix.
        /// </summary>
        public string Suffix
        {
            get { return m_sSuffix; }
            internal set { m_sSuffix = value; }
        }

        /// <summary>
        /// Get the Start Index.
        /// </summary>
        public int Start
        {
            get { return m_iStart; }
            internal set { m_iStart = value; }
        }

        /// <summary>
        /// Get the Increment Amount.
        /// </summary>
        public int Increment
        {
            get { return m_iIncrement; }
            internal set { m_iIncrement = value; }
        }

        /// <summary>
        /// Get the Reset Mode.
        /// </summary>
        public BSISequenceItem.ResetModeEnum ResetMode
        {
            get { return m_eResetMode; }
            internal set { m_eResetMode = value; }
        }

        /// <summary>
        /// Get if to Renumber Existing Annotations.
        /// </summary>
        public bool Renumber
        {
            get { return m_bRenumber; }
            internal set { m_bRenumber = value; }
        }

        /// <summary>
        /// Get the ID.
        /// </summary>
        public string ID
        {
            get { return m_sID; }
        }

        /// <summary>
        /// Get the InstanceID.
        /// </summary>
        public string InstanceID
        {
            get { return m_sInstanceID; }
        }

        /// <summary>
        /// Get if the Sequence is Active.
        /// </summary>
        public bool Active
        {
            get { return m_bActive; }
        }

        /// <summary>
        /// Every element except Style is optional. An absent element, or one with no child node,
        /// falls back to the same default as the new-sequence constructor.
        /// </summary>
        private void Load(System.Xml.XmlNode pNode)
        {
            System.Xml.XmlNode oNode = pNode.SelectSingleNode("Enabled");
            m_bEnabled = ((oNode != null) && (oNode.FirstChild != null) ? Boolean.Parse(oNode.FirstChild.Value) : true);
            // Style is required: if it is missing or empty, dereferencing FirstChild throws. A
            // name that is not a member of the enum makes Enum.Parse throw.
            m_eStyle = (SequenceBuilder.SequenceStyle)Enum.Parse(typeof(SequenceBuilder.SequenceStyle), pNode.SelectSingleNode("Style").FirstChild.Value);
            oNode = pNode.SelectSingleNode("Prefix");
            m_sPrefix = ((oNode != null) && (oNode.FirstChild != null) ? oNode.FirstChild.Value : String.Empty);
            oNode = pNode.SelectSingleNode("Suffix");
            m_sSuffix = ((oNode != null) && (oNode.FirstChild != null) ? oNode.FirstChild.Value : String.Empty);
            oNode = pNode.SelectSingleNode("Start");
            m_iStart = ((oNode != null) && (oNode.FirstChild != null) ? Int32.Parse(oNode.FirstChild.Value) : 1);
            oNode = pNode.SelectSingleNode("Increment");
            m_iIncrement = ((oNode != null) && (oNode.FirstChild != null) ? Int32.Parse(oNode.FirstChild.Value) : 1);
            oNode = pNode.SelectSingleNode("ResetMode");
            // ResetMode is parsed only when present; otherwise it falls back to None, which is
            // also the new-sequence default.
            if ((oNode != null) && (oNode.FirstChild != null))
                m_eResetMode = (BSISequenceItem.ResetModeEnum)Enum.Parse(typeof(BSISequenceItem.ResetModeEnum), oNode.FirstChild.Value);
            else
                m_eResetMode = BSISequenceItem.ResetModeEnum.None;

            oNode = pNode.SelectSingleNode("Renumber");
            m_bRenumber = ((oNode != null) && (oNode.FirstChild != null) ? Boolean.Parse(oNode.FirstChild.Value) : true);
            oNode = pNode.SelectSingleNode("ID");
            // A missing ID loads as null, which matches Save writing no ID element when m_sID is
            // null.
            m_sID = ((oNode != null) && (oNode.FirstChild != null) ? oNode.FirstChild.Value : null);
        }

        /// <summary>
        /// Save the Sequence information.
        /// </summary>
        public void Save(System.Xml.XmlTextWriter pXmlTextWriter)
        {
            // Booleans are written as "True" or "False" and enums by name, which Boolean.Parse and
            // Enum.Parse in Load read back.
            pXmlTextWriter.WriteElementString("Enabled", m_bEnabled.ToString());
            pXmlTextWriter.WriteElementString("Style", m_eStyle.ToString());
            // An empty prefix or suffix is omitted, and Load turns a missing element back into
            // String.Empty, so the round trip keeps the value.
            if (!String.IsNullOrEmpty(m_sPrefix))
                pXmlTextWriter.WriteElementString("Prefix", m_sPrefix);
            if (!String.IsNullOrEmpty(m_sSuffix))
                pXmlTextWriter.WriteElementString("Suffix", m_sSuffix);
            pXmlTextWriter.WriteElementString("Start", m_iStart.ToString());
            pXmlTextWriter.WriteElementString("Increment", m_iIncrement.ToString());
            pXmlTextWriter.WriteElementString("ResetMode", m_eResetMode.ToString());
            pXmlTextWriter.WriteElementString("Renumber", m_bRenumber.ToString());
            if (m_sID != null)
                pXmlTextWriter.WriteElementString("ID", m_sID);
        }

        /// <summary>
        /// Null while the sequence is disabled, or when the item had no CopyItem at the last
        /// update.
        /// </summary>
        internal BBCopyItem DisplayCopyItem
        {
            get { return m_oDisplayCopyItem; }
        }

        /// <summary>
        /// Drops the clone without a Refresh; the next UpdateTempAnnotation clones again from the
        /// item's current CopyItem.
        /// </summary>
        internal void ClearDisplayCopyItem()
        {
            m_oDisplayCopyItem = null;
        }

        /// <summary>
        /// When disabled, it drops any preview. Otherwise it ensures a clone exists, finds the
        /// clone's first free-text annotation, writes the next number into it, and refreshes the
        /// item at pItemSize.
        /// </summary>
        internal void UpdateTempAnnotation(int pItemSize)
        {
            if (!m_bEnabled)
            {
                // Refresh runs only when a preview actually existed, so repeated calls while
                // disabled cause no redraw.
                if (m_oDisplayCopyItem != null)
                {
                    m_oDisplayCopyItem = null;
                    m_oToolChestItem.Refresh(pItemSize);
                }

                return;
            }

            if (m_oDisplayCopyItem == null)
            {
                // Without a CopyItem there is nothing to preview, so it returns without building a
                // clone or refreshing.
                if (m_oToolChestItem.CopyItem == null)
                    return;

                m_oDisplayCopyItem = m_oToolChestItem.CopyItem.Clone();
            }

            AnnotationFreeText oTextAnnot = null;
            List<Annotation> aEnum = m_oDisplayCopyItem.Annotations;
            // The first AnnotationFreeText in the clone carries the number. If the clone has none,
            // nothing is edited and no Refresh happens.
            foreach (Annotation oAnnotation in aEnum)
            {
                oTextAnnot = oAnnotation as AnnotationFreeText;

                if (oTextAnnot != null)
                    break;
            }

            if (oTextAnnot != null)
            {
                string sDisplayText = null;

                // The active document may be null. In that case the instance lookup is skipped and
                // Format is called with a null document.
                Document oDoc = PlatformRedlineBase.Platform.ActiveDocument;

                // Sequence ID based only if document supports it.
                if (oDoc != null)
                {
                    BSISequences oSequences = oDoc.DocCatalog.BSISequences;
                    if (oSequences != null)
                    {
                        // The lookup is by instance ID. After Reset that ID is new, so normally no
                        // item is found and the fallback below is used.
                        BSISequenceItem oSequenceItem = oSequences.FindInstance(m_sInstanceID);

                        if (oSequenceItem != null)
                            sDisplayText = oSequenceItem.FormatNext();
                    }
                }

                // With no linked instance, index 0 is formatted from the local settings, which
                // gives the sequence's first value.
                if (sDisplayText == null)
                    sDisplayText = BSISequenceItem.Format(oDoc, 0, m_eStyle, m_sPrefix, m_sSuffix, m_iStart, m_iIncrement);

                // The text is set between Edit and Rebuild, so the annotation is rebuilt with the
                // new contents before the item is refreshed.
                oTextAnnot.Edit();
                oTextAnnot.Contents = sDisplayText;
                oTextAnnot.Rebuild();

                m_oToolChestItem.Refresh(pItemSize);
            }
        }

        /// <summary>
        /// Does nothing while disabled. Page reset mode is handed to UpdatePage. Otherwise the
        /// document-wide instance for m_sID is found and adopted through Update; with a null
        /// context, or when none is found, Reset is called.
        /// </summary>
        internal void UpdateDocument(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            if (!m_bEnabled)
                return;

            if (m_eResetMode == BSISequenceItem.ResetModeEnum.Page)
            {
                this.UpdatePage(pDocumentContext);
                return;
            }

            if (pDocumentContext != null)
            {
                Document pDocument = pDocumentContext.Document;

                // An unloaded document, or one without a catalog, returns without Reset, so the
                // current link and preview stay as they are.
                if (pDocument.Unloaded || pDocument.DocCatalog == null)
                    return;

                // Sequence ID based only if document supports it.
                BSISequences pSequences = pDocument.DocCatalog.BSISequences;
                BSISequenceItem oSequenceItem;
                // A null BSISequences or a failed lookup falls through to Reset, leaving the
                // preview at the sequence's first value.
                if (pSequences != null && pSequences.TryFindUniqueInstance(m_sID, out oSequenceItem))
                {
                    this.Update(oSequenceItem);
                    return;
                }				
            }

            this.Reset();
        }

        /// <summary>
        /// Renumbers, in page order, the document's markups that carry this sequence, from this
        /// sequence's Style, Prefix, Suffix, Start and Increment; a Page reset mode starts again on
        /// each page. Each number goes into the markup's free text (or the first free text of its
        /// group), in one transaction.
        /// </summary>
        public void RebuildSequencesInDocument(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            // Nothing is done, and no transaction is opened, without a document, a sequence
            // catalog, or sequences carrying m_sID.
            if (pDocumentContext == null || pDocumentContext.Document == null)
                return;

            Document oDoc = pDocumentContext.Document;
            if (oDoc.DocCatalog == null || oDoc.DocCatalog.BSISequences == null || !oDoc.DocCatalog.BSISequences.ContainsSequences(m_sID))
                return;

            // All edits share one transaction; the finally block ends it even when an annotation
            // edit throws.
            oDoc.TransactionStart(Mirilix.Core.Localization.Properties.Resources.StrRebuildSequencesInDocument, DocTransRebuildEnum.Annots, null);
            try
            {
                // The index counts matching markups across pages in catalog order. In Page mode it
                // restarts at each page: two markups on page 1 get 0 and 1, and page 2's first
                // gets 0; without Page mode page 2's first would get 2.
                int iIndex = 0;
                foreach (Page oPage in oDoc.DocCatalog.Pages)
                {
                    if (m_eResetMode == BSISequenceItem.ResetModeEnum.Page)
                        iIndex = 0;

                    // Annotations of pages not viewed yet may not be in memory.
                    oPage.Annotations.Load(false, true);
                    foreach (Annotation oAnnotation in oPage.Annotations)
                    {
                        // A grouped child travels with its parent, which carries the sequence.
                        AnnotationMarkup oMarkup = oAnnotation as AnnotationMarkup;
                        // Non-markups, grouped children, and markups with no sequence or another
                        // sequence ID are skipped and do not use up a number.
                        if (oMarkup == null || oMarkup.IsGroupedChild || oMarkup.Sequence == null || oMarkup.Sequence.SequenceID != m_sID)
                            continue;

                        AnnotationFreeText oTextAnnot = oMarkup as AnnotationFreeText;
                        // A group parent that is not free text itself takes its first free-text
                        // child as the label.
                        if (oTextAnnot == null && oMarkup.IsGroupedParent)
                        {
                            foreach (AnnotationMarkup oChild in oMarkup.GroupChildren)
                            {
                                oTextAnnot = oChild as AnnotationFreeText;
                                if (oTextAnnot != null)
                                    break;
                            }
                        }

                        if (oTextAnnot != null)
                        {
                            oTextAnnot.Edit();
                            oTextAnnot.Contents = BSISequenceItem.Format(oDoc, iIndex, m_eStyle, m_sPrefix, m_sSuffix, m_iStart, m_iIncrement);
                            oTextAnnot.Rebuild();
                        }

                        // The index advances even when no free text was found, so such a markup
                        // still uses up a number and the ones after it keep their positions.
                        iIndex++;
                    }
                }
            }
            finally
            {
                oDoc.TransactionEnd();
            }

            // Links the sequence again so the tool's preview shows the document's next number.
            this.UpdateDocument(pDocumentContext);
        }

        /// <summary>
        /// Page-scoped counterpart of UpdateDocument. It returns unchanged while disabled or in
        /// None mode; otherwise it adopts the instance for m_sID on the active page, and falls back
        /// to Reset when there is no context or no instance.
        /// </summary>
        internal void UpdatePage(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            if (!m_bEnabled)
                return;

            if (m_eResetMode == BSISequenceItem.ResetModeEnum.None)
                return;
            
            if (pDocumentContext != null)
            {
                Document pDocument = pDocumentContext.Document;

                // As in UpdateDocument, an unloaded document or a missing catalog returns without
                // Reset.
                if (pDocument.Unloaded || pDocument.DocCatalog == null)
                    return;

                // Sequence ID based only if document supports it.
                BSISequences pSequences = pDocument.DocCatalog.BSISequences;
                if (pSequences != null)
                {
                    // The lookup is scoped to the active page, because in Page reset mode each
                    // page holds its own run of numbers.
                    Page pPage = pDocumentContext.ActivePage;
                    BSISequenceItem oSequenceItem;
                    if (pSequences.TryFindUniqueInstance(pPage, m_sID, out oSequenceItem))
                    {
                        this.Update(oSequenceItem);
                        return;
                    }
                }
            }

            this.Reset();
        }
    }
}
