/*
 * Builds a project dashboard with three parts: a vertical strip of tab icons on the left, a
 * settings button just under the strip, and a content area filling the rest. The content area
 * shows the view for the selected tab. The strip, the button and the content controller are each
 * created lazily, and each creation wires bindings against the Navigation object of the
 * DataContext. As a result, the strip lists Navigation.Items, its selection is two-way bound to
 * Navigation.SelectedItem, and the content controller's DataContext follows that selection.
 * ViewDidLoad adds and constrains the views and binds the strip's height to the number of tabs.
 */
using Xamarin.Forms.Mac;
using Xamarin.Forms;
using AppKit;
using CoreGraphics;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Mirilix.Core.Localization.Properties;
using ValviDor.ViewModel.Core.Studio;

namespace Mac.Common.UI.View.Studio
{
    public class ProjectDashboardViewController : BindableViewController
    {
        /// <summary>
        /// The size of one tab cell. The strip's width and the settings button's size use it, and
        /// the strip's height is a multiple of its height.
        /// </summary>
        private static readonly CGSize TabSize = new CGSize(35, 35);

        private NSCollectionView _tabCollectionView;
        private NSButton _settingsButton;
        private NSLayoutConstraint _settingsButtonConstraint;
        private ContentPresenterViewController _mainController;

        public ProjectDashboardViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public ProjectDashboardViewController(NSCoder coder) : base(coder) { }

        public ProjectDashboardViewController() : base() { }

        /// <summary>
        /// Built on first access. Creating it also registers the strip's bindings, so the first
        /// read is also the moment they are wired.
        /// </summary>
        public NSCollectionView TabCollectionView => _tabCollectionView ?? (_tabCollectionView = CreateTabCollectionView());

        private NSButton SettingsButton => _settingsButton ?? (_settingsButton = CreateSettingsButton());

        /// <summary>
        /// Built lazily. CreateMainController pairs DocumentTabViewModel with
        /// DocumentsViewController and DrawingTabViewModel with DrawingsViewController.
        /// </summary>
        public ContentPresenterViewController MainController => _mainController ?? (_mainController = CreateMainController());

        public override void LoadView()
        {
            // The root view is layer-backed so that LoadTheme can set View.Layer.BackgroundColor.
            View = new NSView { WantsLayer = true };
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The content controller becomes a child controller before its view enters the
            // hierarchy, which keeps controller containment in step with the view tree.
            AddChildViewController(MainController);
            View.AddSubview(TabCollectionView);
            View.AddSubview(SettingsButton);
            View.AddSubview(MainController.View);
            TabCollectionView.TranslatesAutoresizingMaskIntoConstraints = false;

            // Tab collection view constraints
            View.AddConstraint(NSLayoutConstraint.Create(TabCollectionView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(TabCollectionView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(TabCollectionView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 0, TabSize.Width));
            // This constraint fixes the strip's height and starts at 0. Its Constant is bound
            // further down to the tab count, and the settings button's top is tied to the strip's
            // bottom. So the button moves down as tabs are added.
            _settingsButtonConstraint = NSLayoutConstraint.Create(TabCollectionView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, 0);
            View.AddConstraint(_settingsButtonConstraint);

            // Settings button constraints
            SettingsButton.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(SettingsButton, NSLayoutAttribute.Top, NSLayoutRelation.Equal, TabCollectionView, NSLayoutAttribute.Bottom, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(SettingsButton, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(SettingsButton, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, TabSize.Height));
            View.AddConstraint(NSLayoutConstraint.Create(SettingsButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 0, TabSize.Width));

            // Main content area constraints
            MainController.View.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(MainController.View, NSLayoutAttribute.Left, NSLayoutRelation.Equal, TabCollectionView, NSLayoutAttribute.Right, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(MainController.View, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(MainController.View, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(MainController.View, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1, 0));

            // Subscribing and then calling LoadTheme once applies the current theme now and again
            // after every theme change.
            DefaultColors.Singleton.ColorThemeChanged += (s, e) => LoadTheme();
            LoadTheme();

            // The strip's height is TabSize.Height times the number of items. With three
            // navigation items that gives 35 × 3 = 105, so the strip is 105 tall and the settings
            // button's top sits at 105. If Items is null or not an IEnumerable<object>, count
            // falls back to 0 and the strip collapses to nothing.
            SetBinding(_settingsButtonConstraint, nameof(NSLayoutConstraint.Constant), "Navigation.Items", mode: BindingMode.OneWay, converter: new GenericValueConverter(arg =>
            {
                var height = TabSize.Height;
                var count = (arg as IEnumerable<object>)?.Count() ?? 0;
                return height * count;
            }));
        }

        protected NSCollectionView CreateTabCollectionView()
        {
            var cv = new NSCollectionView();
            // Turning off empty selection while staying selectable stops the selection from being
            // emptied once a tab is selected.
            cv.AllowsEmptySelection = false;
            cv.Selectable = true;
            cv.BackgroundColors = new[]{ NSColor.Clear };
            // The flow layout uses zero spacing, so the 35×35 cells sit edge to edge. The height
            // binding in ViewDidLoad depends on this: with no gaps, the strip's height is exactly
            // the item count times 35.
            cv.CollectionViewLayout = new NSCollectionViewFlowLayout() { ItemSize = TabSize, MinimumInteritemSpacing = 0, MinimumLineSpacing = 0 };

            // Each cell comes from MakeItem under the identifier "TabItem" and receives the tab's
            // view model as its DataContext. The cast to TabItem relies on the
            // RegisterClassForItem call below registering that same identifier.
            var source = new BindableCollectionSource<ITabItemViewModel>(cv, (ITabItemViewModel vm, NSCollectionView cView, NSIndexPath index) =>
            {
                var item = (TabItem)cView.MakeItem(nameof(TabItem), index);
                item.DataContext = vm;
                return item;
            });
            cv.DataSource = source;
            cv.RegisterClassForItem(typeof(TabItem), nameof(TabItem));

            // The items flow one way from Navigation.Items. The selection is two-way, so clicking
            // a tab updates Navigation.SelectedItem, and the view model can also pick a tab
            // itself.
            SetBinding(source, nameof(BindableCollectionSource<ITabItemViewModel>.ItemsSource), "Navigation.Items", mode: BindingMode.OneWay);
            SetBinding(source, nameof(BindableCollectionSource<ITabItemViewModel>.SelectedObject), "Navigation.SelectedItem", mode: BindingMode.TwoWay);

            return cv;
        }

        private NSButton CreateSettingsButton()
        {
            var button = new BBStyledIconButton(ImageFactory.Current.Create("Resources/Misc/preferences<theme>.svg"))
            {
                ImageScaling = NSImageScale.None,
                CornerRadius = 0,
                ToolTip = Mirilix.Core.Localization.Properties.Resources.StrDialogPreferences,
            };

            // This resolves to "DataContext.Navigation.LaunchSettingsCommand". BindToCommand looks
            // the path up on this controller, which is why the path begins at DataContext.
            var dcBinding = $"{nameof(DataContext)}.{nameof(ProjectDashboardViewModel.Navigation)}.{nameof(ProjectNavigationViewModel.LaunchSettingsCommand)}";

            button.BindToCommand(this, dcBinding);
            return button;
        }

        protected ContentPresenterViewController CreateMainController()
        {
            var cpc = new ContentPresenterViewController();
            cpc.Add<DocumentTabViewModel>(() => new DocumentsViewController());
            cpc.Add<DrawingTabViewModel>(() => new DrawingsViewController());

            // The path is "Navigation.SelectedItem", so switching tabs hands the selected tab's
            // view model to the presenter as its DataContext.
            SetBinding(cpc, nameof(DataContext), string.Join(".", nameof(ProjectDashboardViewModel.Navigation), nameof(ProjectNavigationViewModel.SelectedItem)), mode: BindingMode.OneWay);
            return cpc;
        }

        private void LoadTheme()
        {
            // Reads the canvas color of the current theme on every call, so each call after a
            // theme change repaints the background.
            View.Layer.BackgroundColor = DefaultColors.Singleton.ColorTheme.Canvas.CGColor;
        }
    }
}
