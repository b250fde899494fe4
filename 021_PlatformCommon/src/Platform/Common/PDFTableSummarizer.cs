/*
 * Builds a markup summary as one table instead of drawing rows as they are processed. The base
 * summarizer's callbacks only collect cell text, per-row SummaryRowInfo, totals, right-aligned
 * columns and photo rows here, and several base drawing hooks are left empty. End then calls
 * DrawTableReport, which fits the column widths to the page, flattens the rows into arrays and
 * hands them to ReportBuilder.DrawTable page after page. For each row it draws, DrawTable calls
 * back into DrawImages, which adds the reply arrow, color box, markup snapshot and photos from
 * that row's SummaryRowInfo.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;
using Mirilix.PDF.CustomColumn;
using Mirilix.PDF.Util.Report;
using Mirilix.PDF.Markups;
using Mirilix.PDF.Settings;
using Mirilix.PDF;
using Mirilix.PDF.Fonts.Builders;
using Mirilix.Core.Graphics;
using Mirilix.Apple.PDF;
using PlatformCommon;
using Mirilix.Framework.Views;

using Mirilix.Apple.Resources;
using Redline = Mirilix.Framework.Redline;



namespace Platform.Common
{
    public class PDFTableSummarizer : PDFSummarizer
    {
        /// <summary>
        /// Height reserved for a row that has photo attachments; ProcessRow records it in
        /// m_oPhotoPositions and DrawMarkupPhotos uses it to size the photos.
        /// </summary>
        private const float PHOTO_ROW_HEIGHT = 54f;

        /// <summary>
        /// Kept parallel to m_oTableReportText: each row added to one gets an entry at the same
        /// index in the other, because drawing looks up row info by table row index.
        /// </summary>
        private readonly List<SummaryRowInfo> m_oSummaryRowInfo;
        private readonly List<List<string>> m_oTableReportText;
        private readonly List<string> m_oStatusText;
        private readonly List<int> m_oRightAlignColumns;
        /// <summary>
        /// Maps a row index to the photo row height; it is passed to DrawTable and read by
        /// DrawMarkupPhotos.
        /// </summary>
        private readonly Dictionary<int, float> m_oPhotoPositions;
        /// <summary>
        /// Pairs of column index and display text for totals; they are written into the next group
        /// header row and then cleared.
        /// </summary>
        private readonly List<KeyValuePair<int, string>> m_oTotals;

        private string m_sGroupHeader;
        private Mirilix.Core.Graphics.BBColor m_oGroupHeaderColor;
        /// <summary>
        /// Widths by column key, used by AddColumnWidth unless current widths are in use.
        /// </summary>
        private readonly Dictionary<string, int> m_oFixedColumnWidths; 


        public PDFTableSummarizer(IReportTracker pSummaryTracker, 
                                        Mirilix.PDF.Document pOldDoc, 
                                        string pFileName, 
                                        List<int> pPages) : 
            base(pSummaryTracker, pOldDoc, pFileName, pPages)                                                         
        {
            m_oTableReportText = new List<List<string>>();
            m_oStatusText = new List<string>();
            m_oRightAlignColumns = new List<int>();
            m_oPhotoPositions = new Dictionary<int, float>();
            m_oSummaryRowInfo = new List<SummaryRowInfo>();
            m_oFixedColumnWidths = new Dictionary<string, int>();
            m_oTotals = new List<KeyValuePair<int, string>>();

            InitFixedColumnWidths();

            m_sGroupHeader = string.Empty;
            m_oGroupHeaderColor = SummaryRowInfo.ColorDontDraw;
            m_bPreDrawFirstItem = false;
            ApproximateProgressForNodes = 0.1f;                // This method had no progress, so 10% of 100 is assigned.
        }

        /// <summary>
        /// Left empty, as are WordWrap, DrawTotals and DrawColorAsGroupHeader below, so the base
        /// class draws nothing while rows are collected; the table is drawn only from End.
        /// </summary>
        protected override void DrawFirstGroupHeaderLine(float pHeaderOffset)
        {}

        protected override void DrawLastGroupHeaderLine(float pHeaderOffset)
        {}

        protected override void WordWrap(List<int> pWordWraps, 
                                            List<string> pDataText, 
                                            bool pHasPhotos, 
                                            IBuilderFont pBoldFont, 
                                            IBuilderFont pFont)
        {}

        protected override void DrawTotals(List<string> pTotalsHeader, List<string> pTotalsValues, float pHeaderOffset)
        {}

        /// <summary>
        /// When totals are enabled, computes one total for each number or measurement column before
        /// the base class walks the nodes, keyed by the column's position in GetColumns. Other
        /// column types advance the index but add nothing. Number columns are summed over pNodes
        /// and formatted by their column item, while measurement columns use their section header
        /// string.
        /// </summary>
        protected override void ProcessNodes(IMarkupListViewModel pMarkupList, ISectionNode pSection, List<IAnnotationNode> pNodes)
        {
            m_oSummaryTracker.SetProgressText(Resources.StrProcessingMarkups);
            List<AMarkupColumn> _columns = GetColumns(pMarkupList);
            int columnIndex = 0;
            if (IncludeTotals)
            {
                foreach (AMarkupColumn column in _columns)
                {
                    if (column is CustomColumnNumber)
                    {
                        CustomColumnNumber customColumn = column as CustomColumnNumber;
                        decimal total = ASummarizer.GetTotalForNumberColumn(customColumn, pNodes);
                        BSIColumnItemNumeric customColumnItem = (customColumn.ColumnItem as BSIColumnItemNumeric);

                        KeyValuePair<int, string> columnTotal = new KeyValuePair<int, string>(columnIndex, customColumnItem.EncodeNumberForDisplay(total));
                        m_oTotals.Add(columnTotal);
                    }
                    else if (column is AMeasurementColumn)
                    {
                        KeyValuePair<int, string> measurementTotal = new KeyValuePair<int, string>(columnIndex, (column as AMeasurementColumn).GetSectionHeaderString(pSection));
                        m_oTotals.Add(measurementTotal);
                    }
                    columnIndex++;
                }
            }
            base.ProcessNodes(pMarkupList, pSection, pNodes);
        }

        protected override void DrawColorAsGroupHeader(AMarkupColumn pHeaderItem, float pHeaderOffset, IAnnotationNode pNode)
        {}

        /// <summary>
        /// ProcessRow writes the stored text as its own row before the next markup row, then resets
        /// it.
        /// </summary>
        protected override void ProcessGroupHeader(float pHeaderOffset, AMarkupColumn pHeaderItem, IAnnotationNode pNode, int pCount)
        {
            // Instead of drawing the group header, just save it to the report text
            m_sGroupHeader = GetGroupHeaderStr(pHeaderItem, pNode, pCount);
        }

        /// <summary>
        /// The first status line goes into the row's own cell. All lines are kept so that
        /// ProcessRow can add the second line onward as extra rows under it.
        /// </summary>
        protected override void UpdateMultiLineStatusText(string[] status, List<string> dataText)
        {
            dataText.Add(status[0]);
            m_oStatusText.AddRange(status);
        }
        
        
        /// <summary>
        /// Without current widths, a key found in m_oFixedColumnWidths gets that width and any
        /// other key gets 85. With current widths, the on-screen width is scaled by 0.75, so 120
        /// becomes 90.
        /// </summary>
        protected override void AddColumnWidth(string pKey, int pColumnWidth)
        {
            if (!m_bUseCurrentColumnWidths)
            {
                int fixedWidth = 0;
                if (m_oFixedColumnWidths.TryGetValue(pKey, out fixedWidth))
                {
                    m_oColumnWidths.Add(fixedWidth);
                }
                else
                {
                    m_oColumnWidths.Add(85);
                }
            }
            else
            {
                m_oColumnWidths.Add(pColumnWidth * 0.75f);
            }
        }

        /// <summary>
        /// The header and the cell are added together so that the header count and the row length
        /// stay aligned.
        /// </summary>
        protected override void AddCommentsColumn(List<string> pDataText, string pStr)
        {
            m_oHeaderText.Add(Resources.StrComments);
            pDataText.Add(pStr);
        }
        
        
        /// <summary>
        /// Builds a row as wide as pDataText with every cell empty except pCol, so pCol must be
        /// below pDataText.Count. Its row info has a zero aspect ratio and no markup, so
        /// DoDrawMarkup draws no snapshot for it, and it gets no photo entry.
        /// </summary>
        private void AddRowOfStrings(List<string> pDataText, int pCol, string pStr, BBColor pColor, int pLevel, bool pIsGroupHeader)
        {
            List<string> dataText = new List<string>();
            for (int i = 0; i < pDataText.Count; i++)
                dataText.Add(string.Empty);
            dataText[pCol] = pStr;
            m_oTableReportText.Add(dataText);

            SummaryRowInfo rowInfo = new SummaryRowInfo(pColor, pLevel, 0, null, pIsGroupHeader);
            m_oSummaryRowInfo.Add(rowInfo);
        }

        /// <summary>
        /// Ignores duplicates, so each column index appears once.
        /// </summary>
        protected override void AddRightAlignColumn(int pCol)
        {
            if (!m_oRightAlignColumns.Contains(pCol))
                m_oRightAlignColumns.Add(pCol);
        }

        /// <summary>
        /// Queues a total cell for the next group header row that ProcessRow writes.
        /// </summary>
        protected override void InsertTotal(int col, string value)
        {
            KeyValuePair<int, string> totalCell = new KeyValuePair<int, string>(col, value);
            m_oTotals.Add(totalCell);
        }
        
        // Process a single row of data, either a markup or a markup group header
        protected override bool ProcessRow(List<string> pDataText, 
                                                AnnotationMarkup pAnnMarkup,
                                           int pLevel, 
                                           IAnnotationNode pNode, 
                                           bool pFirstNode, 
                                           IMarkupListViewModel pTLView, 
                                           ref int pIndex, 
                                           float annotAspectRatio, 
                                           BBColor annotColor)
        {
            // Add in the markup groups, as needed
            if (m_iSubjectIndex >= 0)
            {
                // A pending header text or color means a group has started. It is written as its
                // own row in the subject column before the markup row, and the pending totals go
                // into that same row.
                if (!string.IsNullOrEmpty(m_sGroupHeader) || m_oGroupHeaderColor != SummaryRowInfo.ColorDontDraw)
                {
                    AddRowOfStrings(pDataText, m_iSubjectIndex, m_sGroupHeader, m_oGroupHeaderColor, 0, true);
                    m_oGroupHeaderColor = SummaryRowInfo.ColorDontDraw;
                    m_sGroupHeader = string.Empty;
                    foreach(KeyValuePair<int, string> kvp in m_oTotals) 
                    {
                        // The header row was just appended, so Count - 1 addresses it; kvp.Key
                        // must be below that row's width.
                        m_oTableReportText[m_oTableReportText.Count - 1][kvp.Key] = kvp.Value; 
                    }
                    m_oTotals.Clear();
                }    
            }
                

            // Add in the photos row, if needed
            if ((pAnnMarkup.Attachments).Count > 0)
                m_oPhotoPositions.Add(m_oSummaryRowInfo.Count, PHOTO_ROW_HEIGHT);

            // Add the row of tabular data
            m_oTableReportText.Add(pDataText);
            // The photo position was keyed by m_oSummaryRowInfo.Count before this add, which is
            // the index this data row receives here.
            m_oSummaryRowInfo.Add(new SummaryRowInfo(annotColor, pLevel, annotAspectRatio, pAnnMarkup, false));

            // Add any status text lines as indented text
            if (m_oStatusText.Count > 1)
            {
                // If there is a multi line status contribution, create a new algorithm
                // that splits the columns that correspond to status lines into subrows.

                // Start at 1. The first line has already been added above
                for (int i = 1; i < m_oStatusText.Count; i++)
                {
                    // Each extra status line becomes a row at this markup's level with only the
                    // status column filled.
                    AddRowOfStrings(pDataText, m_iStatusIndex, m_oStatusText[i], SummaryRowInfo.ColorDontDraw, pLevel, false);
                }
            }
            // Cleared even for a single line, so the next row starts with no status text.
            m_oStatusText.Clear();

            // Add group node replies
            if (pAnnMarkup.IsGroupedParent)
            {
                // For a grouped parent, the node found for the markup replaces pNode for
                // ProcessChildNodes; if none is found, pNode is kept.
                IAnnotationNode parentNode = FindNode(pAnnMarkup);
                if (parentNode != null)
                    pNode = parentNode;
            }

            ProcessChildNodes(pNode, pFirstNode, pLevel, pTLView, ref pIndex);

            return true;
        }

        /// <summary>
        /// Returns false at once when canceled. If the table cannot be drawn, the batch annotation
        /// manager's End is invoked on the main thread with the document, and false is returned
        /// instead of calling the base End.
        /// </summary>
        public override bool End()
        {
            if (m_oSummaryTracker.Canceled)
                return false;

            bool isSuccessfulEnd = DrawTableReport();
            if (isSuccessfulEnd)
                return base.End();

            Redline.Core.Container.GetFactory().GetMainThreadInvoker().Invoke(new HandlerDocument(Redline.Core.BatchAnnotationManager.End), m_oDoc);
            return false;
        }
        
        /// <summary>
        /// Shrinks the data columns proportionally when their sum exceeds the page width between
        /// the margins, after the marker column's width is taken out. For example, with 500
        /// available and a total of 1000, a 200 column becomes 100, while a 30 column would become
        /// 15. That is raised to 18 and makes the report fail: an error is shown, the current page
        /// is deleted and false is returned.
        /// </summary>
        private bool UpdateColumnWidths(List<float> pListColumnWidths)
        {
            float totalWidth = 0;
            float adjustment = 0;
            bool columnNarrowWarning = false;
            bool isSuccessfulEnd = true;

            // We either include the character-sized marker column mumbo jumbo, or not at all
            int columnOffset = 0;
            float availableWidth = m_fWidth - m_fMarginLeft - m_fMarginRight;
            if (ShowMarkups)
            {
                columnOffset = 1;
                availableWidth -= pListColumnWidths[0];
            }

            for (int i = columnOffset; i < pListColumnWidths.Count; i++)
            {
                totalWidth += pListColumnWidths[i];
            }

            // If we built a table that's too big, then we shrink everything down. Otherwise, continue as usual
            if (totalWidth > availableWidth)
            {
                for (int i = columnOffset; i < pListColumnWidths.Count; i++)
                {
                    adjustment = availableWidth * pListColumnWidths[i] / totalWidth;
                    if (adjustment < 18) // ~0.25 inch 
                    {
                        columnNarrowWarning = true;
                        adjustment = 18;
                    }
                    pListColumnWidths[i] = adjustment;
                }
                if (columnNarrowWarning)
                {
                    PlatformCommon.AApplicationBase.Core.ShowErrorAlert(Resources.StrTableSummaryError,
                        Resources.StrUnabletoCreateTableSummaryReport);
                    m_oReportBuilder.Page.Delete(false);
                    isSuccessfulEnd = false;
                }
            }

            return isSuccessfulEnd;
        }

        /// <summary>
        /// Builds one flag per table column, shifting each recorded data column by pColumnIncrement
        /// for the marker column. It then empties m_oRightAlignColumns, so the flags are used only
        /// once.
        /// </summary>
        private bool[] GetRightAlignedColumns(int pNumColumns, int pColumnIncrement)
        {
            bool[] rightAlignedColumns = new bool[pNumColumns];
            for(int i = 0; i < pNumColumns; i++)
                rightAlignedColumns[i] = false;

            foreach (int col in m_oRightAlignColumns)
                rightAlignedColumns[col + pColumnIncrement] = true;

            m_oRightAlignColumns.Clear();

            return rightAlignedColumns;
        }

        private bool DrawTableReport()
        {
            m_oSummaryTracker.SetProgressText(Resources.StrDrawingTableElements);

            // We split the remaining 90% up evenly amongst each page.
            float remainingProgress = 1.0f - ApproximateProgressForNodes;

            // Figure out the column widths
            List<float> listColumnWidths = m_oColumnWidths;

            // Add in the character-sized marker column
            if (ShowMarkups)
            {
                // listColumnWidths is the m_oColumnWidths list itself, so this insert and the
                // resizing below change m_oColumnWidths. Later indexing into it, here and in
                // DrawColorBox, counts the marker column.
                listColumnWidths.Insert(0, 60);
            }

            // Now update the widths to fit page, if needed
            bool isSuccessfulEnd = UpdateColumnWidths(listColumnWidths);
            if (!isSuccessfulEnd)
                return isSuccessfulEnd;

            // Now convert to straight array
            float[] columnWidths = listColumnWidths.ToArray();
            // 1 when the marker column exists, which shifts every data column one place right in
            // the arrays below.
            int columnIncrement = ShowMarkups ? 1 : 0;

            // Set up headers
            int numHeaders = m_oHeaderText.Count + columnIncrement;
            // With no marker column, the markup title written to slot 0 is overwritten by the
            // first header in the copy loop, since headerIndex then starts at 0.
            string[] headerArray = new string[numHeaders];

            // Add in column header for marker column
            if (headerArray.Length > 0)
                headerArray[0] = Resources.StrMarkup;

            // Copy headers from header list. Remove any colon indicators, as they are no longer needed
            int headerIndex = columnIncrement;
            foreach(string str in m_oHeaderText)
            {
                string strCopy = str.Replace(": ", string.Empty);
                headerArray[headerIndex++] = strCopy;
            }

            // Set up data text row array
            bool[] noOutlineIndices = new bool[m_oTableReportText.Count];
            // Likewise, the empty cell written to column 0 of each row is overwritten by data when
            // there is no marker column. Group header rows are flagged in the array passed as
            // noOutlineIndices.
            string[,] dataTextArray = new string[m_oTableReportText.Count, numHeaders];

            // Every table row / cell (except for the group head) should have an empty first cell for the markup ellipse.
            // We will manually go add this in the draw method, because we need to draw the annotation using the ReportBuilder's
            // special magic
            for (int row = 0; row < m_oTableReportText.Count; row++)
            {
                noOutlineIndices[row] = m_oSummaryRowInfo[row].IsGroupHeader;
                dataTextArray[row, 0] = string.Empty;

                // m_oColumnWidths already includes the marker column here, so subtracting
                // columnIncrement gives the number of data columns.
                for (int col = 0; col < m_oColumnWidths.Count - columnIncrement; col++)
                {
                    dataTextArray[row, col + columnIncrement] = m_oTableReportText[row][col];
                }
            }

            // Get the columns that needs to be right aligned, as indicated by the report generator
            bool[] rightAlignedColumns = GetRightAlignedColumns(numHeaders, columnIncrement);

            // Now create the table. If we need a new page, make one.
            ReportBuilder.RowHandler rowHandler = DrawImages;
            int startRow = 0;
            // DrawTable returns the row to continue from, and the loop goes on to a new page until
            // every row is drawn or the report is canceled.
            while (startRow < m_oTableReportText.Count)
            {
                if (m_oTableReportText.Count > 0)
                {
                    // Calculate the incremental progress to add for THIS round of the table creation.
                    // We update the progress bar within the ReportBuilder.
                    float newStartProgress =
                        ApproximateProgressForNodes + (remainingProgress * startRow) / m_oTableReportText.Count;
                    // Progress restarts for each page at 0.1 plus the drawn share of the remaining
                    // 0.9; for example, row 50 of 100 gives 0.1 + 0.9 * 50 / 100 = 0.55.
                    m_oSummaryTracker.ResetProgress(newStartProgress);
                }

                // Draw the rest of the page
                float startY = m_fHeight - m_fMarginTop;
                if (startRow == 0)
                    startY -= 24 + 4;    // Header is 24px tall, and there's a 4px padding below it

                // Only the first page reserves 28 points for the header. Continuation pages use
                // TablePreviewFactor for their first line, while the first page uses 1.
                float firstLineFactor = startRow > 0 ? TablePreviewFactor : 1;
                const float FONT_SIZE = 9;
                const float HEADER_BUFFER = 4;
                const bool GRAY_LINES = true;
                const bool DRAW_HORZ_LINES = true;
                const bool WORD_WRAP_HEADERS = false;
                ReportBuilder.ReportTableOptions opt = new ReportBuilder.ReportTableOptions();
                opt.FontSize = FONT_SIZE;
                opt.LineHeightFactor = TablePreviewFactor;
                opt.FirstLineFactor = firstLineFactor;
                opt.WordWrapHeaders = WORD_WRAP_HEADERS;
                opt.GrayLines = GRAY_LINES;
                opt.DrawHorzLines = DRAW_HORZ_LINES;

                startRow = m_oReportBuilder.DrawTable(opt, m_fMarginLeft, startY, startY - m_fMarginBottom,
                    columnWidths, headerArray, dataTextArray, rightAlignedColumns, startRow, rowHandler, noOutlineIndices, 
                    m_oPhotoPositions);

                if (m_oSummaryTracker.Canceled)
                    break;

                // If there are still leftover rows from the table, we went out of bounds. Create a new page, then
                // repeat the drawing
                if (startRow < m_oTableReportText.Count)
                {
                    // Called only when rows remain, before the next DrawTable call continues at
                    // startRow.
                    FlushPage(0);
                }

            }

            return true;
        }
        
        /// <summary>
        /// Indents the arrow by half its width for each reply level; for example, level 2 starts
        /// 11.8 to the right of the marker cell. The arrow is skipped if it plus one point would
        /// reach the next cell.
        /// </summary>
        private void DrawReplyArrow(int pRow)
        {
            // No "reply" markups on the first column, nor if we turned off the annotations anyway
            if (m_oSummaryRowInfo[pRow].Level == 0 || !ShowMarkups)
                return;

            // First, find out where to draw. This is given by the left X position on the page + padding.
            // The Y position is given by the top of the row + padding.
            const float arrowWidth = 11.8f;
            BBPointF location = m_oReportBuilder.GetCellLocation(0);
            float x = location.X + (arrowWidth / 2) * m_oSummaryRowInfo[pRow].Level;
            BBPointF nextCellLocation = m_oReportBuilder.GetCellLocation(1);
            float y = location.Y - 0.5f * LineHeight - 0.5f * arrowWidth;

            if (x + arrowWidth + 1 < nextCellLocation.X)
            {
                DrawReplyArrow(new BBRectangleF(x, y, arrowWidth, arrowWidth));
            }
        }

        private float TablePreviewFactor => ShowMarkups ? PreviewFactor : 1;
        /// <summary>
        /// With factor 1 a line is 4 + 9 * 1.15 = 14.35 high; the 9 matches the table font size.
        /// </summary>
        private float LineHeight => 4f + TablePreviewFactor * 9f * 1.15f;

        /// <summary>
        /// Rows without a markup get a left-aligned box in the subject column, while markup rows
        /// get a box centered in the color column. Nothing is drawn when there is no color column
        /// or when the row info says not to draw a box.
        /// </summary>
        private void DrawColorBox(int pRow)
        {
            if (m_iColorIndex < 0 || !m_oSummaryRowInfo[pRow].DrawColorBox)
                return;
            
            bool isMarkupTable = m_oSummaryRowInfo[pRow].AnnotationMarkup == null;
            int columnToDrawIn = isMarkupTable ? m_iSubjectIndex : m_iColorIndex;
            if (ShowMarkups)
                columnToDrawIn++;

            const float BOX_SIZE = 9;

            BBPointF location = m_oReportBuilder.GetCellLocation(columnToDrawIn);
            // Centering example: with a column width of 65 the usable width is 57, so the box
            // starts (57 - 9) / 2 = 24 in from the cell's left edge.
            float columnWidth = m_oColumnWidths[columnToDrawIn] - 8f;
            float xLocation = location.X;
            if (!isMarkupTable)
                xLocation += (columnWidth - BOX_SIZE) / 2;
            float yLocation = location.Y - 0.5f * LineHeight - 0.5f * BOX_SIZE;
            BBRectangleF cellRect = new BBRectangleF(xLocation, yLocation, BOX_SIZE, BOX_SIZE);
            cellRect.Inflate(-1, -1);

            DrawColorBox(cellRect, m_oSummaryRowInfo[pRow].Color);
        }
        
        /// <summary>
        /// Draws the markup snapshot only for top-level rows that have a markup. Its height is
        /// LineHeight less 2 of padding above and below, and its width follows the row's aspect
        /// ratio: at factor 1 the height is 10.35, so ratio 2 gives a width of 20.7.
        /// </summary>
        private void DoDrawMarkup(int pRow)
        {
            if (!ShowMarkups)
                return;

            var padding = 2f;
            var ellipseHeight = LineHeight - 2 * padding;
            var ellipseWidth = ellipseHeight * m_oSummaryRowInfo[pRow].AnnotAspectRatio;

            var cellLocation = m_oReportBuilder.GetCellLocation(0);
            cellLocation.Y -= ellipseHeight + padding;

            BBRectangleF rect = new BBRectangleF(cellLocation.X, cellLocation.Y, ellipseWidth, ellipseHeight);

            if (m_oSummaryRowInfo[pRow].Level == 0 && m_oSummaryRowInfo[pRow].AnnotationMarkup != null)
            {
                m_oReportBuilder.AddMarkup(m_oSummaryRowInfo[pRow].AnnotationMarkup, rect, IncludePageContent, 0, ContentPadding);
                if (m_bAppendToCurrentPDF && m_bCreateHyperlinks)
                {
                    // Need to create this hyperlink on the main thread
                    Redline.Core.Container.GetFactory().GetMainThreadInvoker().Invoke(new CreateHyperlinkHandler(CreateHyperlink), m_oReportBuilder.Page, rect,  m_oSummaryRowInfo[pRow].AnnotationMarkup);
                }
            }
        }

        /// <summary>
        /// Row callback for DrawTable. It returns false once the report is canceled; otherwise it
        /// advances progress and draws this row's extras in order.
        /// </summary>
        private bool DrawImages(int pRow, BBRectangleF pRect)
        {
            if (m_oSummaryTracker.Canceled)
                return false;
            m_oSummaryTracker.UpdateProgress();

            DrawReplyArrow(pRow);
            DrawColorBox(pRow);
            DoDrawMarkup(pRow);
            DrawMarkupPhotos(pRow, pRect);

            return true;
        }

        /// <summary>
        /// Only rows recorded in m_oPhotoPositions get photos. They are laid out 4:3 side by side,
        /// as many as fit the row width and no more than the attachment count: a 54-high row gives
        /// 72-wide photos, so a width of 300 fits 4. Each photo is inset by 4 on every side.
        /// </summary>
        private void DrawMarkupPhotos(int pRow, BBRectangleF pRect)
        {
            float rowHeight;
            if (m_oPhotoPositions.TryGetValue(pRow, out rowHeight))
            {
                // Get the cell's top
                BBPointF cellLocation = m_oReportBuilder.GetCellLocation(0);

                // Now draw the images from this row
                RectangleF rect = new RectangleF(pRect.X, cellLocation.Y - pRect.Height, pRect.Width, rowHeight);
                AnnotationMarkup currentMarkup = m_oSummaryRowInfo[pRow].AnnotationMarkup;

                if (currentMarkup == null)
                    return;

                float aspect = 4f / 3f;
                float photoWidth = rect.Height * aspect;

                int markupWidth = (int)Math.Floor(rect.Width / photoWidth);
                int picsToDrawWide = Math.Min(markupWidth, ((IReadOnlyCollection<FileAttachment>)currentMarkup.Attachments).Count);

                for (int photoNumber = 0; photoNumber < picsToDrawWide; photoNumber++)
                {
                    // Calculate the 4:3 rect. 
                    float x = rect.X + photoNumber * photoWidth + 4f;
                    float y = rect.Y + 4f;
                    float width = photoWidth - 8f;
                    float height = rect.Height - 8f;
                    FileAttachment attach = currentMarkup.Attachments[photoNumber];
                    DrawPhoto(attach, new BBRectangleF(x, y, width, height));
                }
            }
        }

       /// <summary>
       /// Keys must be unique because Dictionary.Add throws on a duplicate; AddColumnWidth looks
       /// widths up by these exact keys.
       /// </summary>
       private void InitFixedColumnWidths()
        {
            m_oFixedColumnWidths.Add("Subject", 125);
            m_oFixedColumnWidths.Add("Page", 60);
            m_oFixedColumnWidths.Add("Status", 65);
            m_oFixedColumnWidths.Add("Checkmark", 65);
            m_oFixedColumnWidths.Add("Author", 70);
            m_oFixedColumnWidths.Add("Date", 105);
            m_oFixedColumnWidths.Add("Color", 35);
            m_oFixedColumnWidths.Add("Comments", 225);
            m_oFixedColumnWidths.Add("Page Index", 55);
            m_oFixedColumnWidths.Add("Lock", 55);
            m_oFixedColumnWidths.Add("Creation Date", 105);
            m_oFixedColumnWidths.Add("X", 50);
            m_oFixedColumnWidths.Add("Y", 50);
            m_oFixedColumnWidths.Add("Width", 50);
            m_oFixedColumnWidths.Add("Height", 50);
            m_oFixedColumnWidths.Add("Length", 50);
            m_oFixedColumnWidths.Add("Area", 50);
            m_oFixedColumnWidths.Add("Volume", 50);
            m_oFixedColumnWidths.Add("Count", 35);
            m_oFixedColumnWidths.Add("Measurement", 70);
            m_oFixedColumnWidths.Add("Label", 150);
            m_oFixedColumnWidths.Add("Sequence", 55);
            m_oFixedColumnWidths.Add("Layer", 90);
            m_oFixedColumnWidths.Add("Room", 75);
            m_oFixedColumnWidths.Add("Space", 75);
            m_oFixedColumnWidths.Add("View3D", 75);

        }

    }
}
