/*
 * View controller for the pending-changes panel. It stacks a horizontal separator, a caption and a
 * scrolling single-column table. The subviews are created lazily through their properties the
 * first time ViewDidLoad touches them, and the scroll view's creation pulls in the table as its
 * document view. The table's rows, selection and DataContext come from bindings set in
 * CreateTableView. Its row views come from PendingChangesTableSource. PendingChangesTableView
 * shows a context menu from the PendingChangesViewModel's ContextMenuCommand on control-click or
 * right-click.
 */
using System;
using System.Linq;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using Foundation;
using AppKit;
using CoreGraphics;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    [Register("PendingChangesViewController")]
    public class PendingChangesViewController : BindableViewController
    {
        private static readonly MenuFactory _menuFactory = new MenuFactory(new ImageConverter());

        private NSScrollView _scrollView;
        private BBStyledTextLabel _textView;
        private NSTableView _tableView;
        private BBStyledSeparator _separatorView;

        public PendingChangesViewController(IntPtr handle) : base(handle)
        {}

        [Export("initWithCoder:")]
        public PendingChangesViewController(NSCoder coder) : base(coder)
        {}

        public PendingChangesViewController()
        {}

        /// <summary>
        /// Each property creates its view on first access and returns the same instance afterwards.
        /// </summary>
        public NSScrollView ScrollView => _scrollView ?? (_scrollView = CreateScrollView());   
        public BBStyledTextLabel TextView => _textView ?? (_textView = CreateTextView());
        public NSTableView TableView => _tableView ?? (_tableView = CreateTableView());
        public BBStyledSeparator SeparatorView => _separatorView ?? (_separatorView = CreateSeparatorView());

        /// <summary>
        /// Supplies a bare layer-backed root view in code, so the controller needs no nib for its
        /// root view.
        /// </summary>
        public override void LoadView()
        {
            View = new NSView
            {
                WantsLayer = true
            };
        }
        
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Subviews must be added to View before constraints that relate them to View or to
            // each other are added.
            View.AddSubview(SeparatorView);
            View.AddSubview(TextView);
            View.AddSubview(ScrollView);
            
            // Turning this off stops the view's autoresizing mask from producing constraints that
            // would clash with the explicit ones below. The same applies to the other two views.
            SeparatorView.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(SeparatorView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(SeparatorView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(SeparatorView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));
            // Has no second view, multiplier 0 and constant 1, so the separator's height is fixed
            // at 1 point.
            View.AddConstraint(NSLayoutConstraint.Create(SeparatorView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, 1));
            
            TextView.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(TextView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(TextView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0));
            // The caption sits 4 points below the separator and takes its height from its own
            // content.
            View.AddConstraint(NSLayoutConstraint.Create(TextView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, SeparatorView, NSLayoutAttribute.Bottom, 1, (nfloat)4));
            
            ScrollView.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, 0));
            // The scroll view fills the rest of the panel from 8 points below the caption down to
            // the bottom edge.
            View.AddConstraint(NSLayoutConstraint.Create(ScrollView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TextView, NSLayoutAttribute.Bottom, 1, (nfloat)8));
        }

        private NSScrollView CreateScrollView()
        {
            // Reading TableView here creates the table, if needed, and makes it the scrolled
            // content.
            return new BBStyledScrollView
            {
                HasVerticalScroller = true,
                HasHorizontalScroller = false,
                AutohidesScrollers = true,
                DocumentView = TableView
            };
        }

        private BBStyledTextLabel CreateTextView()
        {
            return new BBStyledTextLabel
            {
                StringValue = Resources.StrPending
            };
        }

        /// <summary>
        /// A header-less single column with 30-point rows, clear background and multi-select.
        /// </summary>
        private NSTableView CreateTableView()
        {
            var tableView = new PendingChangesTableView();
            var tableSource = new PendingChangesTableSource(tableView);
            tableView.AllowsMultipleSelection = true;
            tableView.Source = tableSource;
            tableView.HeaderView = null;
            tableView.BackgroundColor = NSColor.Clear;
            tableView.RowHeight = 30;
            tableView.AddColumn(new NSTableColumn());
            // No path is given, so the table's DataContext comes from this controller's binding
            // context. That is what lets the table's context menu find the
            // PendingChangesViewModel.
            SetBinding(tableView, "DataContext", null);
            // OneWay means the view model's Items fill the table, but nothing is written back.
            SetBinding(tableSource, "ItemsSource", "Items", mode: BindingMode.OneWay);
            // TwoWay lets both sides update the selection: the table's selection reaches the view
            // model's SelectedObjects, and changes made there reselect rows.
            SetBinding(tableSource, "SelectedObjects", "SelectedObjects", mode: BindingMode.TwoWay);
            return tableView;
        }

        private BBStyledSeparator CreateSeparatorView()
        {
            return new BBStyledSeparator(Orientation.Horizontal);
        }
    }

    /// <summary>
    /// Table source that turns each bound item into a row view.
    /// </summary>
    public class PendingChangesTableSource : ABindableTableSource<object>
    {
        public PendingChangesTableSource(NSTableView tableView) : base(tableView)
        { }

        /// <summary>
        /// IDocumentItemViewModel items get a DocumentDetailItemView. Any other item gets an empty
        /// NSView, so the row still exists but shows nothing.
        /// </summary>
        protected override NSView CreateViewAndBindItem(object item, NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            if (item is IDocumentItemViewModel documentItem)
            {
                return new DocumentDetailItemView(documentItem);
            }

            return new NSView();
        }

        /// <summary>
        /// A new styled row view is created for each row requested.
        /// </summary>
        public override NSTableRowView GetRowView(NSTableView tableView, nint row)
        {
            return new BBStyledTableRowView();
        }
    }

    /// <summary>
    /// Table for pending changes with the same selection and context-menu behaviour as the explorer
    /// table. It requires a PendingChangesViewModel in DataContext.
    /// </summary>
    public class PendingChangesTableView : NSTableView
    {
        private static readonly MenuFactory _menuFactory = new MenuFactory(new ImageConverter());

        public object DataContext { get; set; }

        public override void MouseDown(NSEvent theEvent)
        {
            if (theEvent.ModifierFlags.HasFlag(NSEventModifierMask.ControlKeyMask))
            {
                SelectItemForEvent(theEvent);
                if (TryShowContextMenu(theEvent))
                {
                    return;
                }
            }

            base.MouseDown(theEvent);
        }

        public override void RightMouseDown(NSEvent theEvent)
        {
            base.RightMouseDown(theEvent);
            SelectItemForEvent(theEvent);
            TryShowContextMenu(theEvent);
        }

        /// <summary>
        /// A row not yet selected becomes the only selected row. A row already inside the selection
        /// leaves the selection unchanged. A click on no row clears the selection.
        /// </summary>
        private void SelectItemForEvent(NSEvent theEvent)
        {
            var location = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var row = GetRow(location);
            GetColumn(location);
            if (row < 0)
            {
                DeselectAll(this);
                return;
            }

            if (!SelectedRows.Contains((nuint)row))
            {
                SelectRow(row, false);
            }
        }
        
        /// <summary>
        /// Returns false when DataContext is not a PendingChangesViewModel, or when the command
        /// leaves Items null or empty. In that case a control-click is passed on to the base
        /// handler.
        /// </summary>
        private bool TryShowContextMenu(NSEvent theEvent)
        {
            if (!(DataContext is PendingChangesViewModel vm))
            {
                return false;
            }

            var args = new MenuOpenedEventArgs();
            if (vm.ContextMenuCommand is { } command && command.CanExecute(args))
            {
                command.Execute(args);
            }

            if (args.Items?.Any() != true)
            {
                return false;
            }

            var location = this.ConvertPointFromView(theEvent.LocationInWindow, null);
            var contextMenu = _menuFactory.Create(args.Items);
            contextMenu.PopUpMenu(null, location, this);
            return true;
        }
    }
}
