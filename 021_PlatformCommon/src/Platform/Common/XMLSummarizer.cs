using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Mirilix.Framework.Views;
using Mirilix.Framework.View;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.Apple.Resources;
using Mirilix.PDF.Columns;
using Mirilix.PDF.Util;
using PlatformCommon;

namespace Platform.Common
{
    /// <summary>
    /// Writes one XML element per markup column, with optional per-section totals. The caller runs
    /// Begin, then the base class drives ProcessNodes per section, then End or Cancel.
    /// </summary>
    public class XMLSummarizer : ASummarizer
    {
		#region Instance Variables
		private const string SUMMARY_VERSION_VALUE = "1.0";

        private XmlTextWriter m_oXmlWriter;
        private List<string> m_oHeaders;
        private string m_sFileName;

        /// <summary>
        /// Whether to generate a unique file name
        /// </summary>
        protected bool m_bUniqueFileName;

        /// <summary>
        /// The default constructor
        /// </summary>
        public XMLSummarizer(String pFileName)
        {
            m_sFileName = pFileName;
            m_oXmlWriter = null;
            m_oHeaders = null;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Get/Sets the pages to summarize
        /// </summary>
        public List<int> Pages { get; set; }

        /// <summary>
        /// Gets/sets whether to format the numbers
        /// </summary>
        public Boolean FormatNumbers { get; set; }

        /// <summary>
        /// Gets/sets whether to include measurement units
        /// </summary>
        public Boolean IncludeMeasurementUnits { get; set; }
        #endregion


        #region Creating the summary

        /// <summary>
        /// Begins creating the summary
        /// </summary>
        public override bool Begin(IMarkupListViewModel model)
        {
            //Create our list
            base.Begin(model);
            
            // If anything before the return fails, the error is reported and false is returned, so
            // m_oXmlWriter may still be null and End or Cancel would then fail on it.
            try
            {
                //Pick the file name
                GenerateUniqueName();
                
                //Get the column headers
                m_oHeaders = GetColumnHeaders(model, false);

                //Create the writer
                m_oXmlWriter = new XmlTextWriter(new FileStream(m_sFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read), System.Text.Encoding.UTF8);
                // Two-space indented output. The root element stays open until End writes its end
                // tag.
                m_oXmlWriter.Formatting = Formatting.Indented;
                m_oXmlWriter.Indentation = 2;

                //Write out everything we need
                m_oXmlWriter.WriteStartDocument();

                //Add the base
                m_oXmlWriter.WriteStartElement("MarkupSummary");
				m_oXmlWriter.WriteAttributeString("Version", SUMMARY_VERSION_VALUE);
                // The Document attribute holds the summarized PDF's name.
                String sPdfName = Path.GetFileName(AApplicationBase.Core.ActiveDocumentContext.Document.LocalFileName);
                m_oXmlWriter.WriteAttributeString("Document", sPdfName);
                return true;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }

        /// <summary>
        /// Processes the nodes of a section
        /// </summary>
        protected override void ProcessNodes(IMarkupListViewModel pMarkupList, ISectionNode pSection, List<IAnnotationNode> pNodes)
        {
            //First step, do the totals if we have to.
            if (IncludeTotals != IncludeTotalsEnum.None)
            {
                // Totals come before the section's markups, so a Total element always precedes the
                // Markup elements it summarizes.
                WriteTotals(pMarkupList, pSection, pNodes);
            }

            //If the user doesn't want totals only, we want to print our markups
            if(IncludeTotals != IncludeTotalsEnum.Totals)
            {
                //Process each one
                foreach (IAnnotationNode oNode in pNodes)
                {
                    //Make sure we should write it out
                    if (!Pages.Contains(oNode.Annotation.Page.Index))
                    {
                        // Only markups on the chosen page indexes are written. Pages must be set
                        // before this runs or Contains fails.
                        continue;
                    }

                    ProcessNode(pMarkupList, oNode);
                }
            }
        }

        /// <summary>
        /// Processes a single node
        /// </summary>
        /// <param name="pNode"></param>
        private void ProcessNode(IMarkupListViewModel pMarkupList, IAnnotationNode pNode)
        {
            //Get the markup
            AnnotationMarkup oMarkup = pNode.Annotation as AnnotationMarkup;
            // Nodes that are not AnnotationMarkup produce no element, and their children are
            // skipped too.
            if (oMarkup == null)
            {
                return;
            }

            // i is one counter for the whole markup, not one per header. Two repeats of "Status"
            // become "Status1" and "Status2", and a later repeat of "Date" becomes "Date3".
            int i = 1;
            HashSet<string> hSet = new HashSet<string>(); 
            //Create the base markup element
            m_oXmlWriter.WriteStartElement("Markup");

            //Get the columns to write out
            List<AMarkupColumn> columns = GetColumns(pMarkupList);

            //For each one, we want to write out the various fields
            Int32 iIndex = 0;
            // Columns and m_oHeaders are matched by position, so both lists must come in the same
            // order and headers must have at least as many entries.
            foreach (AMarkupColumn oColumn in columns)
            {
                //Get the header name
                String sHeader = ProcessHeader(m_oHeaders[iIndex]);
                //Get the value
                String sValue = oColumn.GetSummaryString(pNode, FormatNumbers, false);
                //Check if the summary string is a number and (if so) if the user wants formmatted values
                if( (oColumn as CustomColumnNumber) != null && FormatNumbers == false)
                {
                    //Need to print the number without formatting now
                    BSIColumnItemNumeric item = (oColumn as CustomColumnNumber).ColumnItem as BSIColumnItemNumeric;
                    // When the value cannot be parsed, for example text with separators or
                    // symbols, the formatted string is kept unchanged.
                    decimal uvalue;
                    bool success = decimal.TryParse(sValue, out uvalue);
                    //If we weren't able to convert the string to a number we will keep the formatted string.
                    if (success)
                    {
                        sValue = SummaryUtil.GetUnformattedValueString(uvalue, item.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage);
                    }
                }

                //Make duplicate header names unique
                if (hSet.Contains(sHeader))
                {
                    // The numbered name is not added to hSet, so a real column that happens to be
                    // named "Status1" could still collide with it.
                    sHeader = sHeader + i.ToString();
                    i++;
                }
                else
                {
                    hSet.Add(sHeader);
                }

                //Write out the element
                m_oXmlWriter.WriteStartElement(sHeader);
                if (IncludeMeasurementUnits)
                {
                    if (oColumn.ColumnType == MarkupListColumnType.Measure || oColumn.SerializationKey == "Depth")
                    {
                        // The unit attribute is written for measure columns and for the column
                        // keyed "Depth" only. Its name is the lower-cased localized resource
                        // string.
                        m_oXmlWriter.WriteAttributeString(Resources.StrUnit.ToLower(), oColumn.GetUnitsValue(pNode));
                    }
                }                
                m_oXmlWriter.WriteString(sValue);
                m_oXmlWriter.WriteEndElement();
                iIndex++;
            }

            //Get the replies to this
            foreach (INode node in pNode.Children)
            {
                // Replies are written inside the parent Markup element, nested at any depth.
                if (node is IAnnotationNode)
                {
                    ProcessReplies(pMarkupList, node as IAnnotationNode);
                }
            }

            //End the element
            m_oXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Process replies
        /// </summary>
        /// <param name="pNode"></param>
        private void ProcessReplies(IMarkupListViewModel pMarkupList, IAnnotationNode pNode)
        {
            //Do we have a reply?
            if (pNode is IReplyNode)
            {
                // A reply is written in full as its own Markup element, including its own replies.
                ProcessNode(pMarkupList, pNode as IReplyNode);
            }
            else
            {
                //Get the replies to this
                foreach (INode node in pNode.Children)
                {
                    if (node is IAnnotationNode)
                    {
                        ProcessReplies(pMarkupList, node as IAnnotationNode);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a column name into a usable XML element name. Spaces become underscores, '#'
        /// becomes "No", '@' becomes "At", and other symbols are dropped. A leading digit or '-'
        /// gets a '_' prefix. For example "# of Items" becomes "No_of_Items", and "3D" becomes
        /// "_3D".
        /// </summary>
        private string ProcessHeader(String pHeader)
        {
            
            StringBuilder oHeader = new StringBuilder();

            foreach (Char c in pHeader)
            {
                switch (c)
                {
                    case ' ':
                    case '_':
                        oHeader.Append('_');
                        break;
                    case '-':
                        if (oHeader.Length == 0)
                        {
                            oHeader.Append('_');
                        }
                        oHeader.Append('-');
                        break;
                    case '#':
                        oHeader.Append("No");
                        break;
                    case '@':
                        oHeader.Append("At");
                        break;
                    default:
                        if (Char.IsDigit(c))
                        {
                            if (oHeader.Length == 0)
                            {
                                oHeader.Append('_');
                            }
                            oHeader.Append(c);
                        }
                        else if (Char.IsLetter(c))
                        {
                            oHeader.Append(c);
                        }
                        else
                        {
                            //Do nothing
                        }
                        break;
                }
            }

            if (oHeader.Length == 0)
            {
                // A header made only of dropped characters would give an empty name, which XML
                // does not allow.
                return "Empty";
            }

            return oHeader.ToString();
        }

        /// <summary>
        /// Cancels the summary early
        /// </summary>
        public void Cancel()
        {
            // The writer is closed first because the file is opened with FileShare.Read, and the
            // delete needs the handle released.
            Close();

            try
            {
                if (File.Exists(m_sFileName))
                {
                    File.Delete(m_sFileName);
                }
            }
            catch (Exception e)
            {
                // A failed delete is only reported silently, and Cancel still returns normally.
                PDFUtil.Report.ErrSilent(e);
            }
        }

        /// <summary>
        /// Ends summarizing
        /// </summary>
        public override bool End()
        {
            //End the XML doc
            m_oXmlWriter.WriteEndElement();
            // This closes the MarkupSummary root opened in Begin.
            m_oXmlWriter.WriteEndDocument();
            Close();
            return true;
        }

        /// <summary>
        /// Closes the file
        /// </summary>
        private void Close()
        {
            m_oXmlWriter.Flush();
            m_oXmlWriter.Close();
        }

        /// <summary>
        /// Gets a group header string
        /// </summary>
        /// <param name="pHeaderItem"></param>
        /// <param name="pNode"></param>
        /// <returns></returns>
        private string GetGroupHeaderStr(AMarkupColumn pHeaderItem, IAnnotationNode pNode)
        {
            string sValue = pHeaderItem.GetSummaryString(pNode, FormatNumbers, true);

            // The child count is appended only when totals are on. For example "Open (4)".
            if (IncludeTotals != IncludeTotalsEnum.None)
                sValue = sValue + " (" + pNode.GetAllChildren().Count + ")";

            return sValue;
        }

        /// <summary>
        /// Writes the totals
        /// </summary>
        /// <param name="pNodes"></param>
        private void WriteTotals(IMarkupListViewModel model, ISectionNode pSection, List<IAnnotationNode> pNodes)
        {
            //First thing is to filter the nodes we passed in:
            List<IAnnotationNode> filteredNodes = pNodes.FindAll(x=> Pages.Contains(x.Annotation.Page.Index));
            // A section with no markups on the chosen pages gets no Total element at all.
            if(filteredNodes.Count == 0)
            {
                //We have no element to print so we can skip this. 
                return;
            }
            // Keys are column names passed through ProcessHeader. Two names that normalize to the
            // same text give repeated child element names.
            m_oXmlWriter.WriteStartElement("Total");
            Dictionary<string, string> d = ComputeTotals(model, pSection, filteredNodes);
            foreach (String key in d.Keys)
            {
                if (!String.IsNullOrEmpty(d[key]))
                    m_oXmlWriter.WriteElementString(ProcessHeader(key), d[key]);
            }
            m_oXmlWriter.WriteEndElement();
        }
        
        /// <summary>
        /// Generates a unique name from scratch
        /// </summary>
        protected void GenerateUniqueName()
        {
            // Tries name.ext, then name2.ext, name3.ext and so on, until a path does not exist. If
            // the existence check throws, that candidate is taken.
            if (m_bUniqueFileName)
            {
                //Get the paths
                String sDir = Path.GetDirectoryName(m_sFileName);
                String sName = Path.GetFileNameWithoutExtension(m_sFileName);
                String sExt = Path.GetExtension(m_sFileName);

                //Generate a number
                int iCount = 1;
                bool bSuccess = false;
                string sFilename;
                do
                {
                    //Try to generate the inverstion
                    if (iCount > 1)
                    {
                        sFilename = Path.Combine(sDir, sName + iCount + sExt);
                    }
                    else
                    {
                        sFilename = Path.Combine(sDir, sName + sExt);
                    }

                    //Check for it
                    bSuccess = false;
                    try
                    {
                        bSuccess = File.Exists(sFilename);
                    }
                    catch
                    {
                        //Do nothing
                    }

                    iCount++;
                } while (bSuccess);

                m_sFileName = sFilename;
            }
        }

        /// <summary>
        /// Computes the totals. 
        /// </summary>
        /// <param name="pMarkupList"></param>
        /// <param name="pSection">The section node for grouping information</param>
        /// <param name="pNodes"></param>
        /// <returns></returns>
        private Dictionary<string, string> ComputeTotals(IMarkupListViewModel pMarkupList, ISectionNode pSection, List<IAnnotationNode> pNodes)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if(pNodes.Count == 0)
            {
                return dictionary; 
            }
            //Get the array of things to string form
            List<AMarkupColumn> columns = GetColumns(pMarkupList);

            //Run through each column to get a tally
            int iIndex = 0;
            foreach (AMarkupColumn column in columns)
            {
                // The first column's total is the section key with a count, for example "Rectangle
                // (5)". Columns that are neither numeric nor measurement get no entry.
                if (iIndex == 0)
                {
                    int count = pNodes.Count;
                    AddUnique(dictionary, column.Name, pSection.Key + " (" + count + ")");
                }
                else if (column is CustomColumnNumber)
                {
                    CustomColumnNumber customcolnum = column as CustomColumnNumber;

                    decimal tempNumber = ASummarizer.GetTotalForNumberColumn(customcolnum, pNodes);
                    BSIColumnItemNumeric colItem = customcolnum.ColumnItem as BSIColumnItemNumeric;
                    if (FormatNumbers == true)
                    {
                        AddUnique(dictionary, column.Name, colItem.EncodeNumberForDisplay(tempNumber));
                    }
                    else
                    {
                        AddUnique(dictionary, column.Name, SummaryUtil.GetUnformattedValueString(tempNumber , colItem.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage));
                    }
                }
                else if (column is AMeasurementColumn)
                {
                    AMeasurementColumn measureCol = column as AMeasurementColumn;

                    string sText = measureCol.GetSectionHeaderString(pSection);
                    // includeMeasure is always false, so only the section header string is used.
                    bool includeMeasure = false;
                    if (includeMeasure)
                    {
                        string units = null;
                        float unscaledTotalQuantity = 0.0f;
                        int precision;
                        foreach (IAnnotationNode node in pNodes)
                        {
                            measureCol.GetMeasure(out units, out unscaledTotalQuantity, out precision, node);
                            if (!String.IsNullOrEmpty(units)) break;
                        }

                        if (!String.IsNullOrEmpty(units))
                        {
                            sText = sText + " " + units;
                        }
                    }
                    AddUnique(dictionary, column.Name, sText);
                }

                // Prepare for next column
                iIndex++;
            }

            return dictionary;
        }

        /// <summary>
        /// Adds a value, numbering the key when the name is already present
        /// </summary>
        private static void AddUnique(Dictionary<string, string> pDictionary, string pKey, string pValue)
        {
            string sKey = pKey;
            int i = 1;
            while (pDictionary.ContainsKey(sKey))
            {
                sKey = pKey + i.ToString();
                i++;
            }
            pDictionary.Add(sKey, pValue);
        }
        #endregion
    }
}
