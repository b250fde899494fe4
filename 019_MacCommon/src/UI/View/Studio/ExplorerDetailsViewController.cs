/*
 * Hosts the explorer's details table in a scroll view inset 10 points from each edge, and keeps
 * the table's columns in step with the view model. The scroll view and the table are created
 * lazily. Creating the scroll view also creates the table, which wires an
 * ExplorerDetailsTableSource, binds its items and selection to the controller's Items and
 * SelectedObjects, and starts the column tracking list. When the data context becomes an
 * ExplorerViewModel, the columns are rebuilt from its Columns, using identifiers that the table
 * source parses back into keys. A double-click runs the clicked item's OpenCommand when that
 * command can execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using SelleTro.Redline;
using Foundation;
using AppKit;
using Mac.Common.UI.View.Studio.Drawings;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    [Register("ExplorerDetailsViewController")]
    public class ExplorerDetailsViewController : BindableViewController
    {
        #region Initialization

        public ExplorerDetailsViewController(IntPtr handle)
            : base(handle) { }

        [Export("initWithCoder:")]
        public ExplorerDetailsViewController(NSCoder coder)
            : base(coder) { }

        public ExplorerDetailsViewController()
            : base() { }

        #endregion

        #region Instance Variables

        private NSScrollView _scrollView;
        private NSTableView _tableView;
        /// <summary>
        /// Created in CreateTableView; holds the columns added for the current view model so they
        /// can be removed when it changes.
        /// </summary>
        private List<NSTableColumn> _columns;

        #endregion

        #region Properties

        /// <summary>
        /// The first read builds the scroll view, which reads TableView for its document view, so
        /// both exist afterwards.
        /// </summary>
        public NSScrollView ScrollView => _scrollView ?? (_scrollView = CreateScrollView());

        public NSTableView TableView => _tableView ?? (_tableView = CreateTableView());

        #endregion

        #region Overrides

        public override void LoadView()
        {
            // The root view is made in code; the scroll view is added to it in ViewDidLoad.
            View = new NSView { WantsLayer = true };
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.AddSubview(ScrollView);

            // Autoresizing constraints are off so the four constraints below alone place the
            // scroll view 10 points inside each edge; the trailing and bottom constants are
            // negative because they pull those edges inward.
            ScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, View, NSLayoutAttribute.Leading, 1, 10));
			View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, View, NSLayoutAttribute.Trailing, 1, -10));
			View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 10));
			View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, -10));
        }

        #endregion

        #region Protected Methods

        protected NSScrollView CreateScrollView()
        {
            return new BBStyledScrollView
            {
                HasVerticalScroller = true,
                HasHorizontalScroller = false,
                AutohidesScrollers = true,
                DocumentView = TableView
            };
        }

        protected NSTableView CreateTableView()
        {
            var table = new ExplorerTableView();
            var headerView = new Components.ExplorerTableHeaderView();
            var source = new ExplorerDetailsTableSource(table);

            // Starts empty; OnDataContextChanged fills it once an ExplorerViewModel arrives.
            _columns = new List<NSTableColumn>();

            table.HeaderView = headerView;
            table.Source = source;
            table.RowHeight = 30;
            table.DoubleClick += OnDoubleClick;
            // The table draws no selection highlight, and uniform autoresizing spreads width
            // changes across all columns.
            table.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;
            table.ColumnAutoresizingStyle = NSTableViewColumnAutoresizingStyle.Uniform;
            table.AutoresizingMask = NSViewResizingMask.WidthSizable;
            table.AllowsMultipleSelection = true;
            table.AllowsColumnReordering = false;
            table.AllowsColumnResizing = true;

            // The item list follows the view model's Items one way, while SelectedObjects flows
            // both ways between the source and the view model.
            SetBinding(source, "ItemsSource", "Items", null, BindingMode.OneWay);
            SetBinding(source, "SelectedObjects", "SelectedObjects", null, BindingMode.TwoWay);

            // The table and its header take the controller's DataContext, so their own bindings
            // resolve against the same view model.
            table.SetOneWayBinding("DataContext", "DataContext", this);
            headerView.SetOneWayBinding("DataContext", "DataContext", this);

            return table;
        }

        protected override void OnDataContextChanged(object pOldData, object pNewData)
        {
            // Any other data context leaves the existing columns as they are and only reaches the
            // base handler.
            if (DataContext is ExplorerViewModel viewmodel)
            {
                // Columns added for an earlier ExplorerViewModel are taken out of the table before
                // the tracking list is cleared, so each view model shows only its own set.
                foreach (var oldColumn in _columns)
                {
                    TableView.RemoveColumn(oldColumn);
                }
                _columns.Clear();

                foreach (var viewModel in viewmodel.Columns)
                {
                    // The identifier is the key's enum name, which ExplorerDetailsTableSource
                    // parses back to choose each cell's view.
                    var column = new NSTableColumn(viewModel.Key.ToString());
					column.HeaderCell.Title = viewModel.Header;
					// The minimum width is the header cell's width plus 18%: a 100-point header
					// keeps its column at least 118 points wide.
					column.MinWidth = column.HeaderCell.CellSize.Width * 1.18f;
                    TableView.AddColumn(column);
                    // Hidden is the inverse of the column view model's IsVisible, so visibility
                    // changes show or hide the column without a rebuild.
                    column.SetOneWayBinding("Hidden", "IsVisible", viewModel, new InverseBoolConverter());
                    _columns.Add(column);
                }
            }

            base.OnDataContextChanged(pOldData, pNewData);
        }

        protected virtual void OnDoubleClick(object sender, EventArgs e)
        {
            if (!(TableView.Source is ExplorerDetailsTableSource items))
            {
                return;
            }

            // ClickedRow is -1 when the double-click lands outside any row; ElementAtOrDefault
            // then yields null and nothing opens.
            var clickedRow = TableView.ClickedRow;

            var selectedItem = items.ItemsSource?.ElementAtOrDefault((int)clickedRow) as IStudioItemViewModel;

            // The command runs only when the item and its command exist and CanExecute returns
            // true.
            if (selectedItem?.OpenCommand?.CanExecute(null) == true)
            {
                selectedItem.OpenCommand.Execute(null);
            }
        }
        #endregion
    }
}
