/*
 * Feeds the search results table from a copy of the tab's result list taken at construction, so
 * later changes to that list are not seen by this source. Each row's label is built once, with the
 * match in green and the surrounding text in white, and is cached by row index until ClearRowCache
 * is called. Row views are created on demand and disposed on removal. Selecting a row hands that
 * result to the application core.
 */
#region "Usings"

using Foundation;
using AppKit;
using System.Collections.Generic;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Fonts.TextData.SearchResult;
using System.Collections.Concurrent;
using Mirilix.PDF.Fonts;
using PlatformCommon.Support.Search;
using PlatformCommon.Support;
using System;
using System.Linq;
using Mac.Common.Application;

#endregion // Usings

namespace Mac.Common
{
    #region "Class - ResultsDataSource"

    public class ResultsDataSource : NSTableViewSource
    {
        #region "Attributes"
        /// <summary>
        /// Labels are cached by row index, so an entry stays tied to its row until ClearRowCache
        /// empties the cache.
        /// </summary>
        private Dictionary<int, MacUIControls.BBLabel> m_oLabels;
        #endregion

        #region "Constructors"

        public ResultsDataSource(SearchTab pTab)
        {
            m_oLabels = new Dictionary<int, MacUIControls.BBLabel>();
            // Copies the tab's list rather than sharing it.
            Results = new List<SearchResultModel>(pTab.SearchResults);
        }

        #endregion // Constructors
        #region "Properties"

        public List<SearchResultModel> Results { get; private set; }

        #endregion // Properties
        #region "Methods"

        public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint pRow)
        {
            int row = (int)pRow;
            APDFSearchResult result = Results[row].SearchResult;
            MacUIControls.BBLabel label = null;
            if (m_oLabels.ContainsKey(row))
            {
                label = m_oLabels[row];
            }
            else
            {
                // The plain result string is set first, and the attributed string assigned below
                // then supplies the styled text.
                label = new MacUIControls.BBLabel(result.ResultString);         //This is only for accessibility.
                m_oLabels[row] = label;
                label.AttributedStringValue = GetAttributedString(result);
            }
            return label;
        }

        /// <summary>
        /// Splits the result around the match. For "the quick fox" with MatchStart 4 and
        /// MatchLength 5, the parts are "the ", "quick" and " fox". MatchStart + MatchLength must
        /// not exceed the string length, or Substring throws.
        /// </summary>
        public NSAttributedString GetAttributedString(APDFSearchResult pSearchResult)
        {
            int start = pSearchResult.MatchStart;
            int length = pSearchResult.MatchLength;
            string resultString = pSearchResult.ResultString;
            string prefix = resultString.Substring(0, start);
            string match = resultString.Substring(start, length);
            string postfix = resultString.Substring(start + length);
            NSDictionary<NSString, NSObject> whiteKey = NSDictionary<NSString, NSObject>.FromObjectAndKey(NSColor.White, NSStringAttributeKey.ForegroundColor);
            NSDictionary<NSString, NSObject> greenKey = NSDictionary<NSString, NSObject>.FromObjectAndKey(Constants.BB_GREEN, NSStringAttributeKey.ForegroundColor);
            NSAttributedString firstRangeString = new NSAttributedString(prefix, whiteKey);
            NSAttributedString secondRangeText = new NSAttributedString(match, greenKey);
            NSAttributedString thirdRangeText = new NSAttributedString(postfix, whiteKey);

            NSMutableAttributedString combinedString = new NSMutableAttributedString();
            combinedString.Append(firstRangeString);
            combinedString.Append(secondRangeText);
            combinedString.Append(thirdRangeText);
            NSMutableParagraphStyle pStyle = new NSMutableParagraphStyle();
            // The whole string truncates at its tail instead of wrapping when the row is too
            // narrow.
            pStyle.LineBreakMode = NSLineBreakMode.TruncatingTail;
            combinedString.AddAttribute(NSStringAttributeKey.ParagraphStyle, pStyle, new NSRange(0, combinedString.Length));
            return combinedString;
        }

        public override nint GetRowCount (NSTableView tableView)
        {
            return (nint)Results.Count;
        }

        public override NSTableRowView GetRowView (NSTableView tableView, nint row)
        {
            // A new row view is made for every row and disposed in DidRemoveRowView.
            return new RowView();
        }

        public override void DidRemoveRowView(NSTableView outlineView, NSTableRowView rowView, nint row)
        {
            rowView.Dispose();
        }

        public override void SelectionDidChange (NSNotification notification)
        {
            NSTableView table = notification.Object as NSTableView;
            // SelectedRow is -1 when nothing is selected, so clearing the selection triggers no
            // action.
            if (table.SelectedRow > -1)
            {
                AApplicationMac.Core.SelectSearchResult(Results[(int)table.SelectedRow]);
            }
        }

        public void ClearRowCache()
        {
            m_oLabels.Clear();
        }

        #endregion // Methods
    }

    #endregion // Class - ResultsDataSource
}
