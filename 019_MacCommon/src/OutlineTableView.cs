/*
 * Stacks several table views in one scrolling outline, each under a bold title row. The outline's
 * top-level items are the title strings in the given order, and each title has exactly one child,
 * its table, shown in its own scroll view at 20 points per table row. A column resize in any inner
 * table reloads the outline, and the outline expands every item after each reload so the tables
 * stay visible. The data source and delegate reach the title-to-table map through weak references,
 * while this view holds the strong one in Tables.
 */
using System;
using Foundation;
using AppKit;
using System.Collections.Generic;
using SelleTro.Framework;
using Mirilix.Apple.Resources;
using MacUIControls;

namespace Mac.Common
{
    public class OutlineTableView : NSView
    {
        #region Private Members

        private AutoExpandingOutlineView _hostView;

        #endregion

        #region Constructor

        /// <summary>
        /// Titles and tables are paired by position: title i gets pTables[i]. More titles than
        /// tables throws when indexing. Extra tables are ignored. A repeated title makes
        /// Dictionary.Add throw.
        /// </summary>
        public OutlineTableView(List<NSTableView> pTables, List<NSString> pOrderedTitles) 
            : base()
        {
            TranslatesAutoresizingMaskIntoConstraints = false;
            Tables = new Dictionary<NSString, NSTableView>();

            int i = 0;
            foreach (NSString title in pOrderedTitles)
            {
                NSTableView table = pTables[i];

                // Scoped to this one table, so only its column resizes call
                // InnerTableColumnResized.
                NSNotificationCenter.DefaultCenter.AddObserver(NSTableView.ColumnDidResizeNotification,
                                                               InnerTableColumnResized, 
                                                               table);

                Tables.Add(title, table);
                ++i;
            }

            _hostView = new AutoExpandingOutlineView();
            _hostView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            // The title list is passed by reference, so the data source uses the caller's ordering
            // directly.
            _hostView.DataSource = new OutlineSource(Tables, pOrderedTitles);
            _hostView.Delegate = new OutlineDelegate(Tables);

            var tableColumn = new NSTableColumn("Column");
            _hostView.AddColumn(tableColumn);
            _hostView.OutlineTableColumn = tableColumn;
            _hostView.HeaderView = null;
            _hostView.BackgroundColor = Constants.DARK_GREY;
            _hostView.AllowsColumnResizing = false;
            _hostView.AllowsColumnReordering = false;
            _hostView.AllowsMultipleSelection = false;

            NSScrollView hostScrollView = new NSScrollView();
            hostScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            hostScrollView.HasVerticalScroller = true;
            hostScrollView.HasHorizontalScroller = true;
            hostScrollView.DocumentView = _hostView;
            AddSubview(hostScrollView);

            ConstraintUtilities.ApplyFillConstraint(this, hostScrollView, this);

        }

        #endregion

        #region Properties

        /// <summary>
        /// The only strong reference to the map shown here; the data source and delegate hold weak
        /// ones, so this property keeps it alive.
        /// </summary>
        public Dictionary<NSString, NSTableView> Tables
        {
            get;
            private set;
        }

        #endregion

        #region Public Methods

        public void InnerTableColumnResized(NSNotification pNotification)
        {
            // Reloading recomputes row heights for the resized table, and the override below then
            // re-expands every title.
            _hostView.ReloadData();
        }

        #endregion

        #region Private Classes

        private class AutoExpandingOutlineView : NSOutlineView
        {
            public AutoExpandingOutlineView()
				: base()
			{
			}

            /// <summary>
            /// ExpandItem with null and true expands the whole tree from the root, so after any
            /// reload every title shows its table.
            /// </summary>
            public override void ReloadData()
            {
                base.ReloadData();
                ExpandItem(null, true);
            }
        }

        private class OutlineDelegate : NSOutlineViewDelegate
        {
            #region Private Members

            /// <summary>
            /// GetTarget on this returns null once the map has been collected.
            /// </summary>
            private WeakReference<Dictionary<NSString, NSTableView>> _TablesRef;

            #endregion

            #region Constructor

            public OutlineDelegate(Dictionary<NSString, NSTableView> pTables)
            {
                _TablesRef = new WeakReference<Dictionary<NSString, NSTableView>>(pTables);
            }

            #endregion

            #region Properties

            public Dictionary<NSString, NSTableView> Tables
            {
                get
                {
                    return _TablesRef.GetTarget();
                }
            }

            #endregion

            #region Public Methods

            public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
            {

                // Each request wraps the table in a new scroll view; any other item is treated as
                // a title and shown as a read-only label that truncates at the tail.
                if (item is NSTableView)
                {
                    return new NSScrollView
                    {
                        TranslatesAutoresizingMaskIntoConstraints = false,
                        HasVerticalScroller = true,
                        HasHorizontalScroller = true,
                        DocumentView = item as NSTableView,
                    };
                }
                else
                {
                    var titleStr = item as NSString;
                    var view = new NSTextField();
                    view.StringValue = titleStr.ToString();
                    view.Font = NSFont.BoldSystemFontOfSize(13);
                    view.TextColor = NSColor.White;
                    view.Editable = false;
                    view.DrawsBackground = false;
                    view.Bezeled = false;
                    view.Selectable = false;
                    view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
                    return view;
                }


            }

            public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
            {
                // Every row, title or table, uses the same row view type.
                return new EmptySelectionRowView();
            }

            public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
            {
                // Title rows are 20 points high; table rows scale with the table's row count.
                var table = item as NSTableView;
                if (table == null)
                {
                    return 20;
                }

                // Example: a table with 3 rows gives 60 points; one with 0 rows gives 1 instead of
                // 0.
                float rowCount = table.RowCount * 20;
                return rowCount == 0 ? 1 : rowCount;
            }

            #endregion
        }

        private class OutlineSource : NSOutlineViewDataSource
        {
            #region Private Members

            private WeakReference<Dictionary<NSString, NSTableView>> _TablesRef;
            private List<NSString> _OrderedTitles;

            #endregion

            #region Constructor

            public OutlineSource(Dictionary<NSString, NSTableView> pTables, List<NSString> pOrderedTitles)
			{
                _TablesRef = new WeakReference<Dictionary<NSString, NSTableView>>(pTables);
                _OrderedTitles = pOrderedTitles;
			}

            #endregion

            #region Properties

            public Dictionary<NSString, NSTableView> Tables
            {
                get
                {
                    return _TablesRef.GetTarget();
                }
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// A null item is the root, whose children are the titles by index; a title's single
            /// child is its table, and an unknown title yields null.
            /// </summary>
            public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
            {
                var titleStr = item as NSString;

                NSObject child = null;

                if (item == null)
                {
                    child = _OrderedTitles[(int)childIndex];
                }
                else
                {
                    NSTableView table;
                    if (Tables.TryGetValue(titleStr, out table))
                    {
                        child = table;
                    }
                }

                return child;
            }
                
            /// <summary>
            /// Only titles expand; tables are always leaves.
            /// </summary>
            public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
            {
                if (item is NSString)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Example: with 3 titles the root reports 3, each title 1, each table 0.
            /// </summary>
            public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
            {
                if (item == null)
                {
                    return _OrderedTitles.Count;
                }
                else if (item is NSString)
                {
                    return 1;
                }
                return 0;
            }

            #endregion
        }

        #endregion
    }
}
