using System.Diagnostics;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Mirilix.PDF.Annotations;

using Mirilix.PDF.Util;
using Mirilix.Framework.Views;
using Mirilix.PDF.Columns;
using Mirilix.Apple.Resources;
using System.Globalization;
using PlatformCommon;

namespace Platform.Common
{
	/// <summary>
	/// A class to handle exporting markup data to csv
	/// </summary>
	public class CSVSummarizer : ASummarizer
	{
		/// <summary>
		/// Holds the whole CSV text. Begin creates it and only End writes it to disk, so nothing
		/// reaches the file until the export finishes.
		/// </summary>
		private StringBuilder m_oStringBuffer;
		private string m_sFileName;

		/// <summary>
		/// Rows for the page being processed. It is cleared at the start of each page, so it never
		/// holds rows from two pages.
		/// </summary>
		private List<List<string>> _csvRows = new List<List<string>>();

		/// <summary>
		/// Nodes grouped by zero-based page index. ProcessNodes fills it and End drains it.
		/// </summary>
		private Dictionary<int, List<IAnnotationNode>> _nodesToProcess = new Dictionary<int, List<IAnnotationNode>>();

		private IMarkupListViewModel _markupList;

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="pFilename"></param>
		public CSVSummarizer(string pFilename)
		{
			m_sFileName = pFilename;
			// By default headers are included and the file is opened after writing. The ID, unit
			// and number-format options start false.
			IncludeColumnHeaders = true;
			OpenFile = true;
		}

		/// <summary>
		/// The list of pages
		/// </summary>
		public List<int> Pages { get; set; }

		/// <summary>
		/// Whether or not to include column headers
		/// </summary>
		public bool IncludeColumnHeaders { get; set; }

		/// <summary>
		/// whether or not to openfile
		/// </summary>
		public bool OpenFile { get; set; }

		/// <summary>
		/// Whether or not to include IDs
		/// </summary>
		public bool IncludeIDColumns { get; set; }

		/// <summary>
		/// Whether or not to include measurement units
		/// </summary>
		public bool IncludeMeasurementUnits { get; set; }

		/// <summary>
		/// Whether or not to format numbers
		/// </summary>
		public bool FormatNumbers { get; set; }

		/// <summary>
		/// Allows derived classes to inject their own logic before processing the nodes.
		/// </summary>
		public override bool Begin(IMarkupListViewModel pMarkupList)
		{
			_markupList = pMarkupList;
			base.Begin(pMarkupList);

			m_oStringBuffer = new StringBuilder();
			if (IncludeColumnHeaders)
			{
				List<string> oHeaderList = new List<string>();
				// ID and Parent are left out in totals-only mode. The header, item rows and totals
				// rows all test this same condition so their columns stay aligned.
				if (IncludeIDColumns && (IncludeTotals != IncludeTotalsEnum.Totals))
				{
					// insert the id and parent id headers first
					oHeaderList.Add("ID");
					oHeaderList.Add("Parent");
				}

				oHeaderList.AddRange(GetColumnHeaders(pMarkupList, IncludeMeasurementUnits));
				WriteCSVLine(oHeaderList);
			}

			return true;
		}

		/// <summary>
		/// Basically acumulates nodes into a list per page. We process everything in End()
		/// </summary>
		/// <param name="pMarkupList"></param>
		/// <param name="pSection"></param>
		/// <param name="pNodes"></param>
		protected override void ProcessNodes(IMarkupListViewModel pMarkupList, ISectionNode pSection, List<IAnnotationNode> pNodes)
		{
			foreach (IAnnotationNode oNode in pNodes)
			{
				// The key is the zero-based page index. The totals row shows it plus one.
				int page = oNode.Annotation.Page.Index;
				// The first node on a page creates that page's list. Later nodes are appended in
				// the order they arrive.
				if (_nodesToProcess.ContainsKey(page))
				{
					List<IAnnotationNode> pageNodes = _nodesToProcess[page];
					pageNodes.Add(oNode);
				}
				else
				{
					List<IAnnotationNode> pageNodes = new List<IAnnotationNode>();
					pageNodes.Add(oNode);
					_nodesToProcess.Add(page, pageNodes);
				}
			}
		}

		protected void ProcessNodesForPage(int pPage, IMarkupListViewModel pMarkupList, List<IAnnotationNode> pNodes)
		{
			// Pages not in Pages are skipped entirely, although their nodes were still collected.
			if (!Pages.Contains(pPage))
			{
				return;
			}

			_csvRows.Clear();

			foreach (IAnnotationNode oNode in pNodes)
			{
				ProcessNode(pMarkupList, oNode);
			}

			// The totals row is written straight to the buffer here. Item rows wait in _csvRows,
			// so on each page the totals line comes before the items.
			if (IncludeTotals != IncludeTotalsEnum.None)
			{
				ProcessTotals(pMarkupList, pNodes);
			}

			// In totals-only mode the item rows are built but never written.
			if (IncludeTotals != IncludeTotalsEnum.Totals)
			{
				foreach (List<string> row in _csvRows)
				{
					WriteCSVLine(row);
				}
			}		
		}

		private void ProcessNode(IMarkupListViewModel pMarkupList, IAnnotationNode pNode)
		{
			List<string> oItemList = new List<string>();
			if (IncludeIDColumns && (IncludeTotals != IncludeTotalsEnum.Totals))
			{
				// add the id/parent id
				string id = pNode.Annotation.NameID;
				var inReplyTo = pNode.Annotation.InReplyTo;
				string replyNodeID = (inReplyTo != null) ? inReplyTo.NameID : string.Empty;
				oItemList.Add(id);
				oItemList.Add(replyNodeID);
			}

			// Add the proper column name
			List<AMarkupColumn> columns = GetColumns(pMarkupList);
			foreach (var c in columns)
			{
				// get the summary value
				string summaryValue = c.GetSummaryString(pNode, FormatNumbers);	// still format numbers becasue subclasses can override
                if (c is CustomColumnNumber)
                {
                    // get the raw type for number columns if we're not formatting them
                    var colNum = c as CustomColumnNumber;
                    // Without formatting, a value that parses as a decimal is rewritten in plain
                    // form, and percentage columns keep their percentage handling. A value that
                    // fails to parse is kept as it is.
                    if (!FormatNumbers)
                    {
                        var colItemNum = colNum.ColumnItem as BSIColumnItemNumeric;
                        decimal n;
                        if (decimal.TryParse(summaryValue, out n))
                        {
                            summaryValue = SummaryUtil.GetUnformattedValueString(n, colItemNum.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage);
                        }
                    }
                }

				oItemList.Add(summaryValue);
				// A unit column follows its value column only for measure columns and the column
				// keyed "Depth". The header row gets its unit columns through GetColumnHeaders
				// with the same flag.
				if (IncludeMeasurementUnits && HasUnitsColumn(c))
				{
					// add measurement units in a separate column
					string units = c.GetUnitsValue(pNode);
					oItemList.Add(units);
				}
			}

			_csvRows.Add(oItemList);
		}

		/// <summary>
		/// Write CSV
		/// </summary>
		/// <param name="pStrings"></param>
		private void WriteCSVLine(List<string> pStrings)
		{
			// An empty list writes nothing, not even a line break.
			int stringsCount = pStrings.Count;
			if (stringsCount > 0)
			{
				int endIndex = stringsCount - 1;
				for (int i = 0; i < stringsCount; ++i)
				{
					string output = pStrings[i];

					// quote all the fields
					m_oStringBuffer.Append('"');
					// Every field is quoted, so separators and line breaks inside a value stay
					// within its field.
					m_oStringBuffer.Append(CleanCSVString(output));
					m_oStringBuffer.Append('"');

					// add the list separator as long as this isn't the last column
					if (i < endIndex)
					{
						// The separator comes from the current culture. It is a comma in en-US and
						// a semicolon in many European cultures, which matches what the local
						// spreadsheet expects.
						m_oStringBuffer.Append(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
					}
				}

				// Lines always end with CRLF.
				m_oStringBuffer.Append("\r\n");
			}
		}

		/// <summary>
		/// Doubles every double quote, so a"b becomes a""b. Other characters pass unchanged.
		/// </summary>
		private string CleanCSVString(string pString)
		{
			StringBuilder builder = new StringBuilder();

			foreach (char c in pString)
			{
				// replace double quotes with 2 double quotes
				if (c == '"')
				{
					builder.Append("\"\"");
				}
				else
				{
					builder.Append(c);
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Allows derived classes to inject their own logic after processing the nodes.
		/// </summary>
		public override bool End()
		{
			// Pages are written in the dictionary's key order, which is not a sorted order.
			foreach (int page in _nodesToProcess.Keys)
			{
				ProcessNodesForPage(page, _markupList, _nodesToProcess[page]);
			}

			try
			{
				// FileMode.Create replaces any existing file at this path.
				FileStream oFile = new FileStream(m_sFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

				// The UTF-8 preamble is the three bytes EF BB BF.
				byte[] preamble = Encoding.UTF8.GetPreamble();
				byte[] stringBuffer = Encoding.UTF8.GetBytes(m_oStringBuffer.ToString());

				// Write preamble information so that Excel will recognize the file as UTF8
				oFile.Write(preamble, 0, preamble.Length);
				oFile.Write(stringBuffer, 0, stringBuffer.Length);

				oFile.Close();

				if (OpenFile)
				{
					// Opens the file with the application registered for its extension.
					Process.Start(m_sFileName);
				}

				return true;
			}
			catch (System.Exception e)
			{
				// Any failure while writing or opening is reported, and End returns false.
				PDFUtil.Report.Err(e);

				return false;
			}
		}
	
		private void ProcessTotals(IMarkupListViewModel pMarkupList, List<IAnnotationNode> pNodes)
		{
			List<string> totals = ComputeTotals(pMarkupList, pNodes);
			WriteCSVLine(totals);
		}

		private List<string> ComputeTotals(IMarkupListViewModel pMarkupList, List<IAnnotationNode> pNodes)
		{
			List<string> oItemList = new List<string>();

			// An empty page yields an empty list, which WriteCSVLine skips.
			if (pNodes.Count == 0)
				return oItemList;

			// totals row
			if (IncludeIDColumns && (IncludeTotals != IncludeTotalsEnum.Totals))
			{
				// insert the id and parent id blank
				oItemList.Add(string.Empty);
				oItemList.Add(string.Empty);
			}

			var columns = GetColumns(pMarkupList);
			foreach (var c in columns)
			{
				// For example, the third page with 4 markups gives StrPage followed by "3 (4)".
				if (c is PageColumn)
				{
					int count = pNodes.Count;
					oItemList.Add(Resources.StrPage + " " + (pNodes[0].Annotation.Page.Index + 1) + " (" + count + ")");
				}
				else if (c is CustomColumnNumber)
				{
					// figure out the total for a numeric column
					CustomColumnNumber numCol = c as CustomColumnNumber;
					// Numeric columns show the column total, formatted or plain to match the item
					// rows.
					decimal total = GetTotalForNumberColumn(numCol, pNodes);
					BSIColumnItemNumeric item = numCol.ColumnItem as BSIColumnItemNumeric;

					if (FormatNumbers)
					{
						oItemList.Add(item.EncodeNumberForDisplay(total));
					}
					else
					{
						oItemList.Add(SummaryUtil.GetUnformattedValueString(total, (item.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage)));
					}

				}
				else
				{
					// Other columns get a blank cell so the totals line up under their columns.
					oItemList.Add(string.Empty);
				}

				// a blank unit cell keeps the totals aligned with the header and item rows
				if (IncludeMeasurementUnits && HasUnitsColumn(c))
				{
					oItemList.Add(string.Empty);
				}
			}

			return oItemList;
		}
	}
}
