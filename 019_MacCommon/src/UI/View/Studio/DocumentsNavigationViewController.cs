/*
 * Builds a navigation pane with a document outline and a pending-changes panel, both inside a
 * split view that fills the controller's view. The outline, its scroll view and the
 * pending-changes controller are created lazily on first access, and reading ScrollView also
 * creates the outline. The outline's data source and delegate are bound to the Navigation part of
 * this controller's DataContext. IsShowFilesEnabled is two-way bound to
 * Navigation.IsShowFilesEnabled in ViewDidLoad, after the outline exists. A change from either
 * side then swaps in a fresh data source and delegate, reloads the tree and expands its first row.
 */
using System;
using System.Linq;
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Documents;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    public class DocumentsNavigationViewController : BindableViewController
    {
        /// <summary>
        /// Backing fields for the lazy properties below; each stays null until its property is
        /// first read.
        /// </summary>
        private NSScrollView _scrollView;
        private NSOutlineView _outline;

        private PendingChangesViewController _pendingViewController;

        /// <summary>
        /// Starts false, so the outline's first data source is the directory one until the binding
        /// or a caller sets this to true.
        /// </summary>
        private bool _isShowFilesEnabled;

        public DocumentsNavigationViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DocumentsNavigationViewController(NSCoder coder) : base(coder)
        {
        }

        public DocumentsNavigationViewController()
        {
        }
        
        /// <summary>
        /// The first read also builds the outline, because CreateScrollView sets OutlineView as the
        /// scroll view's document view.
        /// </summary>
        public NSScrollView ScrollView
        {
            get
            {
                if (_scrollView == null)
                {
                    _scrollView = CreateScrollView();
                }
                return _scrollView;
            }
        }

        public NSOutlineView OutlineView
        {
            get
            {
                if (_outline == null)
                {
                    _outline = CreateOutlineView();
                }
                return _outline;
            }
        }

        public PendingChangesViewController PendingChangesViewController
        {
            get
            {
                if (_pendingViewController == null)
                {
                    _pendingViewController = CreatePendingController();
                }
                return _pendingViewController;
            }
        }

        /// <summary>
        /// Setting the same value does nothing. A real change notifies binding listeners first and
        /// then rebuilds the outline's data source and delegate for the new mode.
        /// </summary>
        public bool IsShowFilesEnabled
        {
            get
            {
                return _isShowFilesEnabled;
            }
            set
            {
                if (_isShowFilesEnabled != value)
                {
                    _isShowFilesEnabled = value;
                    RaisePropertyChanged(nameof(IsShowFilesEnabled));

                    OnIsShowFilesEnabled();
                }
            }
        }

        /// <summary>
        /// Builds the root view in code instead of loading one; ViewDidLoad fills it with the split
        /// view.
        /// </summary>
        public override void LoadView()
        {
            View = new NSView();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            var splitView = CreateSplitView();
            // Order matters here: ScrollView creates the outline and its directory data source
            // before the IsShowFilesEnabled binding at the end of this method exists.
            var outlineScrollView = ScrollView;
            var pendingChangesView = PendingChangesViewController.View;

            View.AddSubview(splitView);
            splitView.AddSubview(outlineScrollView);
            splitView.AddSubview(pendingChangesView);

            // Gives the two panes holding priorities 1 and 2; when the split view resizes, AppKit
            // changes the pane with the lower holding priority first.
            splitView.SetHoldingPriority(1, 0);
            splitView.SetHoldingPriority(2, 1);

            splitView.TranslatesAutoresizingMaskIntoConstraints = false;

            // Pins the split view to all four edges of the root view with zero offset.
            View.AddConstraint(NSLayoutConstraint.Create(splitView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(splitView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(splitView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(splitView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, 0));

            // Each pane keeps at least 140 points of height, so dragging the divider cannot
            // collapse either one.
            splitView.AddConstraint(NSLayoutConstraint.Create(outlineScrollView, NSLayoutAttribute.Height, NSLayoutRelation.GreaterThanOrEqual, 1, 140f));
            splitView.AddConstraint(NSLayoutConstraint.Create(pendingChangesView, NSLayoutAttribute.Height, NSLayoutRelation.GreaterThanOrEqual, 1, 140f));

            // Bound last so that, if the view model already reports true, the setter fires against
            // an existing outline and swaps in the file data source.
            string binding = string.Join(".", nameof(DocumentTabViewModel.Navigation), nameof(IsShowFilesEnabled));
            SetBinding(this, nameof(IsShowFilesEnabled), binding, null, BindingMode.TwoWay);
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Expands only the item at row 0; false leaves that item's children collapsed.
            OutlineView.ExpandItem(OutlineView.ItemAtRow(0), false);
        }

        protected NSSplitView CreateSplitView()
        {
            SplitView splitView = new SplitView() { DividerStyle = NSSplitViewDividerStyle.Thin };
            // The thin divider is drawn transparent.
            splitView.SetDividerColor(NSColor.Clear);
            return splitView;
        }

        protected NSScrollView CreateScrollView()
        {
            // Scrolls vertically only, and the scroller hides itself when the outline fits.
            return new BBStyledScrollView
            {
                HasVerticalScroller = true,
                HasHorizontalScroller = false,
                AutohidesScrollers = true,
                DocumentView = OutlineView
            };
        }

        protected PendingChangesViewController CreatePendingController()
        {
            var controller = new PendingChangesViewController();
            var binding = string.Join(".", nameof(DocumentTabViewModel.Navigation),
                nameof(DocumentNavigationViewModel.PendingChanges));
            // The panel's DataContext follows Navigation.PendingChanges of this controller's
            // DataContext.
            SetBinding(controller, nameof(DataContext), binding, null, BindingMode.TwoWay);

            return controller;
        }

        protected NSOutlineView CreateOutlineView()
        {
            var outline = new DoubleClickOutlineView(this)
            {
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable
            };

            // One column with no header doubles as the outline column, and the user cannot resize
            // or reorder it.
            var column = new NSTableColumn("Column");
            outline.AddColumn(column);
            outline.OutlineTableColumn = column;
            outline.HeaderView = null;
            outline.BackgroundColor = NSColor.Clear;
            outline.AutoresizesOutlineColumn = false;
            outline.AllowsColumnResizing = false;
            outline.AllowsColumnReordering = false;
            outline.AllowsMultipleSelection = false;
            // Each nesting level indents its children by 10 points.
            outline.IndentationPerLevel = 10f;

            // The delegate is given the same data source instance that the outline uses.
            var dataSource = CreateDataSource(outline);
            outline.DataSource = dataSource;
            outline.Delegate = CreateDelegate(outline, dataSource);

            return outline;
        }

        protected ABindableOutlineDataSource<IStudioItemViewModel> CreateDataSource(NSOutlineView outlineView)
        {
            ABindableOutlineDataSource<IStudioItemViewModel> dataSource;
            
            // Uses the directory data source while files are hidden and the file data source while
            // they are shown. Both share the ABindableOutlineDataSource base, so the rest of the
            // class treats them alike.
            if (!IsShowFilesEnabled)
            {
                dataSource = new DirectoryOutlineDataSource(outlineView);
            }
            else
            {
                dataSource = new FileOutlineDataSource(outlineView);
            }

            // Unlike the SetBinding paths in this class, this path begins at DataContext
            // (DataContext.Navigation.Items) and is passed to BindOutlineTree together with this
            // controller.
            string navItems = string.Join(".", "DataContext", nameof(DocumentTabViewModel.Navigation), nameof(DocumentNavigationViewModel.Items));
            dataSource.BindOutlineTree(navItems, this);

            return dataSource;
        }

        protected DocumentsOutlineDelegate CreateDelegate(NSOutlineView outlineView, ABindableOutlineDataSource<IStudioItemViewModel> dataSource)
        {
            // The delegate gets a callback instead of a fixed view model, so each call reads the
            // current DataContext. The callback yields null when the context is missing or is not
            // a DocumentTabViewModel.
            var transfer = new DocumentsOutlineDelegate(outlineView, dataSource, () => (DataContext as DocumentTabViewModel)?.Navigation);
            var binding = string.Join(".", nameof(DocumentTabViewModel.Navigation), nameof(DocumentNavigationViewModel.SelectionChangedCommand));
            SetBinding(transfer, nameof(DocumentsOutlineDelegate.SelectionChangedCommand), binding, null, BindingMode.TwoWay);

            return transfer;
        }

        protected void OnIsShowFilesEnabled()
        {
            // The old data source and delegate are disposed before their replacements are
            // assigned; the null checks cover an outline that has neither.
            OutlineView.DataSource?.Dispose();
            OutlineView.Delegate?.Dispose();

            var dataSource = CreateDataSource(OutlineView);
            OutlineView.DataSource = dataSource;
            OutlineView.Delegate = CreateDelegate(OutlineView, dataSource);

            // The reload comes before the expand, so that row 0 refers to an item of the new tree.
            OutlineView.ReloadData();
            OutlineView.ExpandItem(OutlineView.ItemAtRow(0), false);
        }
    }
}
