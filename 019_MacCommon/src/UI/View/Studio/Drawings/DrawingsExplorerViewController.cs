/*
 * Drawings explorer screen with a 70-point toolbar above a content area. The toolbar holds a
 * search field, published label, layouts menu and switcher, update status text and action menu,
 * and a 220-point disciplines panel sits to the right of the content area. ViewDidLoad adds the
 * child controllers and the lazily built views, pins them with Auto Layout and binds them to the
 * view model through SetBinding. The two state overrides map each explorer state to the controller
 * shown in the content area, or to null.
 */
using System;
using ElriLio.UIControls;
using Foundation;
using Mac.Common.UI.View.Studio.Components;
using ValviDor.ViewModel.Core.Studio;
using Xamarin.Forms;
using AppKit;

namespace Mac.Common.UI.View.Studio.Drawings
{
    [Register("DrawingsExplorerViewController")]
    public class DrawingsExplorerViewController : ExplorerViewController
    {
        /// <summary>
        /// Created on the first read of EmptyController, only when a state asks for it.
        /// </summary>
        private readonly Lazy<DrawingsEmptyViewController> _emptyController =
            new Lazy<DrawingsEmptyViewController>();

        private DrawingsDisciplinesViewController _disciplinesController;
        private BBStyledTextLabel _updateStatusLabel;

        public override NSViewController EmptyController => _emptyController.Value;

        /// <summary>
        /// Built and bound on first access, so ViewDidLoad and later reads share one instance.
        /// </summary>
        public DrawingsDisciplinesViewController DisciplinesController
        {
            get
            {
                if (_disciplinesController is null)
                {
                    _disciplinesController = CreateDisciplinesController();
                }

                return _disciplinesController;
            }
        }

        /// <summary>
        /// Same lazy pattern: the label and its binding are created once, on the first read.
        /// </summary>
        public BBStyledTextLabel UpdateStatusLabel
        {
            get
            {
                if (_updateStatusLabel is null)
                {
                    _updateStatusLabel = CreateUpdateStatusLabel();
                }

                return _updateStatusLabel;
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            AddChildViewController(LayoutsController);
            AddChildViewController(LayoutsActionMenuController);
            AddChildViewController(DisciplinesController);

            var layoutsView = LayoutsController.View;
            var menuView = LayoutsActionMenuController.View;

            View.AddSubview(SearchField);
            View.AddSubview(layoutsView);
            View.AddSubview(menuView);
            View.AddSubview(ContentView);
            View.AddSubview(DisciplinesController.View);
            View.AddSubview(PublishedLabel);
            View.AddSubview(ActionMenuController.View);
            View.AddSubview(UpdateStatusLabel);

            // Autoresizing masks are turned off so only the constraints below position these
            // views.
            ContentView.TranslatesAutoresizingMaskIntoConstraints = false;
            SearchField.TranslatesAutoresizingMaskIntoConstraints = false;
            layoutsView.TranslatesAutoresizingMaskIntoConstraints = false;
            menuView.TranslatesAutoresizingMaskIntoConstraints = false;
            DisciplinesController.View.TranslatesAutoresizingMaskIntoConstraints = false;
            PublishedLabel.TranslatesAutoresizingMaskIntoConstraints = false;
            ActionMenuController.View.TranslatesAutoresizingMaskIntoConstraints = false;
            UpdateStatusLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            // Toolbar figures: 70 high, the layouts controls start at half of that (35), and the
            // content starts 5 below the toolbar, at 75.
            var toolbarHeight = 70f;
            var actionsWidth = toolbarHeight / 2;
            var actionsHeight = toolbarHeight;

            var keyView = NSMutableDictionary.FromObjectsAndKeys(
                               new NSView[] { SearchField, menuView, layoutsView, ContentView, DisciplinesController.View },
                               new NSString[] { new NSString("Search"), new NSString("LayoutsMenu"), new NSString("Layouts"), new NSString("Content"), new NSString("Discipline") });

            // Top row: search 5 from the left and 250 wide, a flexible gap, then the 35-wide
            // layouts menu directly followed by the 70-wide layouts view, 5 from the right. Below
            // it, the content fills the width left of the 220-wide disciplines panel.
            var horizontalConstraints = NSLayoutConstraint.FromVisualFormat($"|-5-[Search(==250)]-(>=0)-[LayoutsMenu(==35)][Layouts(==70)]-5-|", 0, null, keyView);
            var horizontalConstraints2 = NSLayoutConstraint.FromVisualFormat($"|[Content][Discipline(==220)]|", 0, null, keyView);

            View.AddConstraints(horizontalConstraints);
            View.AddConstraints(horizontalConstraints2);
            // The published label sits at the top left (10, 5) with half the toolbar height, 35.
            View.AddConstraint(NSLayoutConstraint.Create(PublishedLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1f, 10f));
            View.AddConstraint(NSLayoutConstraint.Create(PublishedLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1f, 5));
            View.AddConstraint(NSLayoutConstraint.Create(PublishedLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0f, toolbarHeight / 2));
            // The action menu is pinned 5 from the top and right; the update status label is
            // centered on it vertically and ends 5 points to its left.
            View.AddConstraint(NSLayoutConstraint.Create(ActionMenuController.View, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1f, 5));
            View.AddConstraint(NSLayoutConstraint.Create(ActionMenuController.View, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1f, -5));
            View.AddConstraint(NSLayoutConstraint.Create(UpdateStatusLabel, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, ActionMenuController.View, NSLayoutAttribute.CenterY, 1f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(UpdateStatusLabel, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ActionMenuController.View, NSLayoutAttribute.Left, 1f, -5));
            // Content and the disciplines panel run from 75 down to the bottom edge.
            View.AddConstraint(NSLayoutConstraint.Create(ContentView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1f, toolbarHeight + 5));
            View.AddConstraint(NSLayoutConstraint.Create(ContentView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(DisciplinesController.View, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1f, toolbarHeight + 5));
            View.AddConstraint(NSLayoutConstraint.Create(DisciplinesController.View, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1f, 0));
            // The search field is 22 high and centered at 52.5, three quarters of the toolbar
            // height.
            View.AddConstraint(NSLayoutConstraint.Create(SearchField, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1f, 22));
            View.AddConstraint(NSLayoutConstraint.Create(SearchField, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1f, toolbarHeight * 3 / 4));
            // The layouts view and menu begin 35 down, in the lower half of the toolbar; the
            // layouts view height takes actionsHeight (70) as its constant.
            View.AddConstraint(NSLayoutConstraint.Create(layoutsView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1f, actionsWidth));
            View.AddConstraint(NSLayoutConstraint.Create(layoutsView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, actionsWidth, actionsHeight));
            View.AddConstraint(NSLayoutConstraint.Create(menuView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1f, actionsWidth));

            // Two-way bindings: IsDetailsLayout to ShowDetails, State to State, and the view's
            // DropFilesCommand to DropFilesCommand.
            SetBinding(this, "IsDetailsLayout", "ShowDetails", null, BindingMode.TwoWay);
            SetBinding(this, "State", "State", null, BindingMode.TwoWay);
            SetBinding(View, "DropFilesCommand", "DropFilesCommand", null, BindingMode.TwoWay);

            // The theme is loaded once now and again on each color theme change.
            DefaultColors.Singleton.ColorThemeChanged += (s, e) => LoadTheme();

            LoadTheme();
            // Shows the controller for the current state straight away.
            UpdateContentView();
        }

        private DrawingsDisciplinesViewController CreateDisciplinesController()
        {
            var controller = new DrawingsDisciplinesViewController();
            // DataContext is bound with an empty path instead of a property name.
            SetBinding(controller, "DataContext", string.Empty, null, BindingMode.TwoWay);

            return controller;
        }

        private BBStyledTextLabel CreateUpdateStatusLabel()
        {
            var label = new BBStyledTextLabel();
            // Small 10-point text at 70% opacity.
            label.Font = Fonts.BBFontOfSize(10);
            label.AlphaValue = 0.7f;
            SetBinding(label, "StringValue", "UpdateLabel", null, BindingMode.TwoWay);

            return label;
        }

        /// <summary>
        /// Only Normal, Empty and NoResults produce a controller; Initialized, Loading, Updating
        /// and any other state return null.
        /// </summary>
        protected override NSViewController GetThumbnailsController(ExplorerState state)
        {
            switch (state)
            {
                case ExplorerState.Initialized:
                    return null;

                case ExplorerState.Loading:
                    return null;

                case ExplorerState.Normal:
                    return ThumbnailsController;

                case ExplorerState.Empty:
                    return EmptyController;

                case ExplorerState.NoResults:
                    return NoResultsController;

                case ExplorerState.Updating:
                    return null;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Same mapping as for thumbnails, except that Normal returns DetailsController.
        /// </summary>
        protected override NSViewController GetDetailsController(ExplorerState state)
        {
            switch (state)
            {
                case ExplorerState.Initialized:
                    return null;

                case ExplorerState.Loading:
                    return null;

                case ExplorerState.Normal:
                    return DetailsController;

                case ExplorerState.Empty:
                    return EmptyController;

                case ExplorerState.NoResults:
                    return NoResultsController;

                case ExplorerState.Updating:
                    return null;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Drawings-specific action menu whose DataContext is bound to the ActionMenu property.
        /// </summary>
        protected override ActionMenuViewController CreateActionMenuController()
        {
            var controller = new DrawingsActionMenuViewController();
            SetBinding(controller, "DataContext", "ActionMenu", null, BindingMode.TwoWay);

            return controller;
        }
    }
}
