/*
 * Lays out the documents screen: a split view with the navigation pane on the left and, on the
 * right, a breadcrumbs bar above the explorer. The three child controllers are created lazily and
 * registered as children in ViewDidLoad before their views are read. Navigation receives this
 * controller's whole DataContext, while breadcrumbs and explorer are bound to its Breadcrumbs and
 * Explorer members. The root view is layer-backed so that its background can follow the current
 * color theme, which is reapplied whenever DefaultColors raises ColorThemeChanged.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Documents;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Foundation;
using Mac.Common.UI.View.Studio.Documents;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    public class DocumentsViewController : BindableViewController
    {
        private DocumentsNavigationViewController _navigationController;
        private BreadcrumbsViewController _breadcrumbsController;
        private DocumentsExplorerViewController _explorerController;

        public DocumentsViewController (IntPtr handle) : base (handle)
        {
        }

        [Export("initWithCoder:")]
        public DocumentsViewController (NSCoder coder) : base (coder)
        {
        }

        public DocumentsViewController()
        {
        }

        /// <summary>
        /// Created on first read and then cached; each child controller property follows this
        /// pattern.
        /// </summary>
        public DocumentsNavigationViewController NavigationController
        {
            get
            {
                if (_navigationController == null)
                {
                    _navigationController = CreateNavigationController();
                }

                return _navigationController;

            }
        }

        public DocumentsExplorerViewController ExplorerController
        {
            get
            {
                if (_explorerController == null)
                {
                    _explorerController = CreateDocumentsExplorerController();
                }
                return _explorerController;
            }
        }

        public BreadcrumbsViewController BreadcrumbsController
        {
            get
            {
                if (_breadcrumbsController == null)
                {
                    _breadcrumbsController = CreateBreadcrumbsController();
                }

                return _breadcrumbsController;
            }
        }

        public override void LoadView()
        {
            // WantsLayer gives View a layer, which LoadTheme writes its background color to.
            View = new NSView() { WantsLayer = true };
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Children are registered before their View properties are read below, since reading
            // View loads each child's view.
            AddChildViewController(BreadcrumbsController);
            AddChildViewController(NavigationController);
            AddChildViewController(ExplorerController);

            var splitView = CreateSplitView();
            // Container for the right side, so the breadcrumbs and the explorer share one
            // split-view pane.
            var right = new NSView();

            var navigation = NavigationController.View;
            var breadcrumbs = BreadcrumbsController.View;
            var explorer = ExplorerController.View;

            View.AddSubview(splitView);

            splitView.AddSubview(navigation);
            splitView.AddSubview(right);
            right.AddSubview(breadcrumbs);
            right.AddSubview(explorer);

            splitView.TranslatesAutoresizingMaskIntoConstraints = false;

            View.AddConstraint(NSLayoutConstraint.Create(splitView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0));

            // Priority 490 keeps the right edge optional, below the required level and below
            // AppKit's window-size-stay-put level of 500. When the required minimum widths (245 +
            // 455 = 700 points) exceed the root view's width, this constraint is dropped and the
            // split view extends past the right edge.
            var rightCon = NSLayoutConstraint.Create(splitView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0);
            rightCon.Priority = 490;
            View.AddConstraint(rightCon);
            
            View.AddConstraint(NSLayoutConstraint.Create(splitView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(splitView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, 0));

            // Minimum widths are 245 points for the navigation pane and 455 points for the right
            // pane.
            splitView.AddConstraint(NSLayoutConstraint.Create(navigation, NSLayoutAttribute.Width, NSLayoutRelation.GreaterThanOrEqual, 1, 245f));
            splitView.AddConstraint(NSLayoutConstraint.Create(right, NSLayoutAttribute.Width, NSLayoutRelation.GreaterThanOrEqual, 1, 455f));

            // The breadcrumbs form a 25-point strip inset 5 points from the left, right and top of
            // the right pane. A multiplier of 0 makes the height the constant alone.
            breadcrumbs.TranslatesAutoresizingMaskIntoConstraints = false;
            right.AddConstraint(NSLayoutConstraint.Create(breadcrumbs, NSLayoutAttribute.Left, NSLayoutRelation.Equal, right, NSLayoutAttribute.Left, 1, 5));
            right.AddConstraint(NSLayoutConstraint.Create(breadcrumbs, NSLayoutAttribute.Right, NSLayoutRelation.Equal, right, NSLayoutAttribute.Right, 1, -5));
            right.AddConstraint(NSLayoutConstraint.Create(breadcrumbs, NSLayoutAttribute.Top, NSLayoutRelation.Equal, right, NSLayoutAttribute.Top, 1, 5));
            right.AddConstraint(NSLayoutConstraint.Create(breadcrumbs, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, 25));

            // The explorer fills the rest of the right pane, from the bottom edge of the
            // breadcrumbs down to the pane's bottom.
            explorer.TranslatesAutoresizingMaskIntoConstraints = false;
            right.AddConstraint(NSLayoutConstraint.Create(explorer, NSLayoutAttribute.Left, NSLayoutRelation.Equal, right, NSLayoutAttribute.Left, 1, 0));
            right.AddConstraint(NSLayoutConstraint.Create(explorer, NSLayoutAttribute.Right, NSLayoutRelation.Equal, right, NSLayoutAttribute.Right, 1, 0));
            right.AddConstraint(NSLayoutConstraint.Create(explorer, NSLayoutAttribute.Top, NSLayoutRelation.Equal, breadcrumbs, NSLayoutAttribute.Bottom, 1, 0));
            right.AddConstraint(NSLayoutConstraint.Create(explorer, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, right, NSLayoutAttribute.Bottom, 1, 0));

            // Subscribes before the first LoadTheme, so later theme switches repaint the
            // background as well.
            DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;

            LoadTheme();
        }

        protected NSSplitView CreateSplitView()
        {
            SplitView splitView = new SplitView() { IsVertical = true, DividerStyle = NSSplitViewDividerStyle.Thin };
            splitView.SetDividerColor(NSColor.Clear);
            return splitView;
        }

        protected DocumentsNavigationViewController CreateNavigationController()
        {
            var navigationController = new DocumentsNavigationViewController();
            // An empty path binds the child's DataContext to this controller's DataContext itself,
            // which is why the child's own binding paths start at Navigation.
            SetBinding(navigationController, "DataContext", string.Empty, null, BindingMode.TwoWay);
            return navigationController;
        }

        protected DocumentsExplorerViewController CreateDocumentsExplorerController()
        {
            var controller = new DocumentsExplorerViewController();
            SetBinding(controller, "DataContext", "Explorer", null, BindingMode.TwoWay);
            return controller;
        }

        protected BreadcrumbsViewController CreateBreadcrumbsController()
        {
            var controller = new BreadcrumbsViewController();
            SetBinding(controller, "DataContext", "Breadcrumbs", null, BindingMode.TwoWay);
            return controller;
        }

        private void OnColorThemeChanged(object sender, EventArgs e)
        {
            LoadTheme();
        }

        private void LoadTheme()
        {
            // Paints the background with the theme's UIForeground color; this needs the layer
            // created in LoadView.
            View.Layer.BackgroundColor = DefaultColors.Singleton.ColorTheme.UIForeground.CGColor;
        }
    }

}
