/*
 * Builds a panel that stacks, from top to bottom, a bold discipline heading, a one-row collection
 * view bound to Disciplines.AllItemCollection, a thin separator, and a second collection view
 * bound to Disciplines.Items that takes the remaining height. Each subview is created the first
 * time its property is read. ViewDidLoad reads them in turn to add them to a container and pin
 * them with fixed offsets. Both collection views share the same cell setup: every cell is a
 * DisciplineItem whose DataContext is set to its item view model. Colours come from the shared
 * DefaultColors singleton and are reapplied whenever its ColorThemeChanged event fires.
 */
using System;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using CoreGraphics;
using Foundation;
using AppKit;
using Xamarin.Forms.Mac;
using Xamarin.Forms;
using Mirilix.Core.Localization;

namespace Mac.Common.UI.View.Studio
{
    public class DrawingsDisciplinesViewController : BindableViewController
    {
        /// <summary>
        /// Cell size shared by both flow layouts, and the source of the fixed 200-point column
        /// width used by the label, both collection views and the separator.
        /// </summary>
        public static readonly CGSize ItemSize = new CGSize(200, 30);

        private BBStyledTextLabel _label;
        private NSView _containerView;
        private NSCollectionView _collectionView;
        private NSCollectionView _allCollectionView;
        private NSView _separatorView;
        private BBStyledTextLabel _discLabel;

        public DrawingsDisciplinesViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public DrawingsDisciplinesViewController(NSCoder coder) : base(coder) { }

        public DrawingsDisciplinesViewController() : base() { }

        /// <summary>
        /// Created on first read by CreateLabel, which binds its text to the view model's Name;
        /// ViewDidLoad does not add it to the view tree.
        /// </summary>
        public  BBStyledTextLabel Label
        {
            get
            {
                if (_label == null)
                {
                    _label = CreateLabel();
                }
                return _label;
            }
        }
        /// <summary>
        /// Lower, multi-row list of disciplines; created once on first read, so every later read
        /// returns the same bound instance.
        /// </summary>
        public NSCollectionView CollectionView
        {
            get
            {
                if (_collectionView == null)
                {
                    _collectionView = CreateCollectionView();
                }

                return _collectionView;
            }
        }
        /// <summary>
        /// Upper list fed by AllItemCollection, held to a single 35-point row by its constraints in
        /// ViewDidLoad.
        /// </summary>
        public NSCollectionView AllCollectionView
        {
            get
            {
                if (_allCollectionView == null)
                {
                    _allCollectionView = CreateAllCollectionView();
                }

                return _allCollectionView;
            }
        }
        /// <summary>
        /// WantsLayer gives the view a backing layer, which LoadTheme needs so it can set
        /// Layer.BackgroundColor.
        /// </summary>
        public NSView ContainerView
        {
            get
            {
                if (_containerView == null)
                {
                    _containerView = new NSView() { WantsLayer = true };
                }
                return _containerView;
            }
        }

        public NSView SeparatorView
        {
            get
            {
                if (_separatorView == null)
                {
                    _separatorView = new NSView() { WantsLayer = true };
                }
                return _separatorView;
            }
        }

        /// <summary>
        /// Heading text comes from the localized StrDiscipline resource.
        /// </summary>
        public BBStyledTextLabel DiscLabel
        {
            get
            {
                if (_discLabel == null)
                {
                    _discLabel = new BBStyledTextLabel(Mirilix.Core.Localization.Properties.Resources.StrDiscipline);
                    // Wraps the label's existing style in a bold decorator, then applies the
                    // Default state so the bold font takes effect at once.
                    _discLabel.Style = new ElriLio.UIControls.Decorators.FontStyleDecorator(_discLabel.Style, NSFontTraitMask.Bold);
                    _discLabel.Style.ApplyState(UIStateEnum.Default, _discLabel);
                }

                return _discLabel;
            }
        }

        /// <summary>
        /// Replaces nib loading with a bare view; ViewDidLoad builds all the content inside it.
        /// </summary>
        public override void LoadView()
        {
            View = new NSView();
        }

        /// <summary>
        /// Reading each property here creates its subview, so adding them to the container is also
        /// what builds them.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.AddSubview(ContainerView);
            ContainerView.AddSubview(CollectionView);
            ContainerView.AddSubview(AllCollectionView);
            ContainerView.AddSubview(SeparatorView);
            ContainerView.AddSubview(DiscLabel);

            //constraint the edges of the container view
            ContainerView.TranslatesAutoresizingMaskIntoConstraints = false;

            // Pins the container to all four edges of the root view, so it follows the
            // controller's size.
            View.AddConstraint(NSLayoutConstraint.Create(ContainerView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1.0f, 0.0f));
            View.AddConstraint(NSLayoutConstraint.Create(ContainerView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1.0f, 0.0f));
            View.AddConstraint(NSLayoutConstraint.Create(ContainerView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1.0f, 0.0f));
            View.AddConstraint(NSLayoutConstraint.Create(ContainerView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1.0f, 0.0f));


            //add constraints to this label

            DiscLabel.TranslatesAutoresizingMaskIntoConstraints = false;

            //align the label to the left edge
            ContainerView.AddConstraint(NSLayoutConstraint.Create(DiscLabel, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContainerView, NSLayoutAttribute.Left, 1.0f, 0.0f));
            // The overload that takes a multiplier of 0 and a constant sets an absolute width of
            // ItemSize.Width (200) that does not depend on any other view.
            ContainerView.AddConstraint(NSLayoutConstraint.Create(DiscLabel, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 0, ItemSize.Width));
            ContainerView.AddConstraint(NSLayoutConstraint.Create(DiscLabel, NSLayoutAttribute.Top, NSLayoutRelation.Equal, ContainerView, NSLayoutAttribute.Top, 1.0f, 12));
            ContainerView.AddConstraint(NSLayoutConstraint.Create(DiscLabel, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, 35));

            //Collection Views for All Disciplines
            AllCollectionView.TranslatesAutoresizingMaskIntoConstraints = false;
            //add Constraints
            //align the all disciplines collectionView to the left edge
            ContainerView.AddConstraint(NSLayoutConstraint.Create(AllCollectionView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContainerView, NSLayoutAttribute.Left, 1.0f, 0.0f));
            ContainerView.AddConstraint(NSLayoutConstraint.Create(AllCollectionView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 0, ItemSize.Width));
            // Vertical chain: the label starts at 12 and is 35 high, ending at 47, so the upper
            // list starts at 52 and ends at 87. The separator starts 10 below that, at 97, and is
            // 2 high, so the lower list starts at 109.
            ContainerView.AddConstraint(NSLayoutConstraint.Create(AllCollectionView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, DiscLabel, NSLayoutAttribute.Bottom, 1f, 5));
            ContainerView.AddConstraint(NSLayoutConstraint.Create(AllCollectionView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, 35));

            //add constraints to the separator view.
            SeparatorView.TranslatesAutoresizingMaskIntoConstraints = false;

            //add constraints for the separator view
            ContainerView.AddConstraint(NSLayoutConstraint.Create(SeparatorView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContainerView, NSLayoutAttribute.Left, 1.0f, 10f));
            // With a left inset of 10 and a width of 200 - 20 = 180, the separator spans x = 10 to
            // 190, leaving equal 10-point margins inside the 200-point column.
            ContainerView.AddConstraint(NSLayoutConstraint.Create(SeparatorView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 0, ItemSize.Width - 20));
            ContainerView.AddConstraint(NSLayoutConstraint.Create(SeparatorView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, AllCollectionView, NSLayoutAttribute.Bottom, 1f, 10));
            ContainerView.AddConstraint(NSLayoutConstraint.Create(SeparatorView, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 0, 2f));


            // contrainsts for collectionView (bottom CollectionView)
            CollectionView.TranslatesAutoresizingMaskIntoConstraints = false;

            //constrain to the containerview
            ContainerView.AddConstraint(NSLayoutConstraint.Create(CollectionView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContainerView, NSLayoutAttribute.Left, 1.0f, 0.0f));
            // This is the only child pinned to the container's bottom, so the lower list absorbs
            // any extra height.
            ContainerView.AddConstraint(NSLayoutConstraint.Create(CollectionView, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 0, ItemSize.Width));
            //attach top of collectionView to the separator
            ContainerView.AddConstraint(NSLayoutConstraint.Create(CollectionView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, SeparatorView, NSLayoutAttribute.Bottom, 1f, 10));
            //attach the bottom of the collectionView to the bottom of containerView
            ContainerView.AddConstraint(NSLayoutConstraint.Create(CollectionView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, ContainerView, NSLayoutAttribute.Bottom, 1f, 0));


            // Keeps colours in step with theme switches; the direct LoadTheme call below applies
            // the current theme at load time.
            ElriLio.UIControls.DefaultColors.Singleton.ColorThemeChanged += (s, e) => LoadTheme();
            LoadTheme();
        }

        #region Protected
        protected BBStyledTextLabel CreateLabel()
        {
            var bb = new BBStyledTextLabel();
            // One-way binding from the view model's Name to the label's StringValue; the last
            // argument is a format string that carries this controller's name.
            SetBinding(bb, nameof(bb.StringValue), nameof(DisciplinesViewModel.Name), null, Xamarin.Forms.BindingMode.OneWay, null, null, "{0} - DrawingsDisciplinesViewController");

            return bb;
        }

        protected NSCollectionView CreateCollectionView()
        {
            var cv = new NSCollectionView();
            // Both empty and multiple selection are allowed, so the user can clear the choice or
            // pick several disciplines at once.
            cv.AllowsEmptySelection = true;
            cv.AllowsMultipleSelection = true;
            cv.Selectable = true;
            cv.BackgroundColors = new[] { NSColor.Clear };

            // Flow layout: items are estimated at 200x30, with no horizontal gap between items and
            // 5 points between rows.
            cv.CollectionViewLayout = new NSCollectionViewFlowLayout()
            {
                EstimatedItemSize = ItemSize,
                MinimumInteritemSpacing = 0,
                MinimumLineSpacing = 5
            };

            // The factory lets the source build each cell. MakeItem takes the "DisciplineItem"
            // identifier registered below, and the cast relies on that registration being for
            // DisciplineItem.
            var src = new BindableCollectionSource<IDisciplineItemViewModel>(cv, (vm, cView, index) =>
            {
                var item = (DisciplineItem)cView.MakeItem("DisciplineItem", index);
                item.DataContext = vm;
                return item;
            });
            cv.DataSource = src;
            // The identifier must match the one passed to MakeItem in the factory above, or cell
            // creation fails.
            cv.RegisterClassForItem(typeof(DisciplineItem), "DisciplineItem");

            // Binds the source's items to the nested path "Disciplines.Items", resolved against
            // this controller's binding context.
            SetBinding(src, nameof(src.ItemsSource), string.Format("{0}.{1}", "Disciplines", nameof(DisciplinesViewModel.Items)));

            return cv;
        }

        protected NSCollectionView CreateAllCollectionView()
        {
            var cv = new NSCollectionView();
            cv.AllowsEmptySelection = true;
            cv.AllowsMultipleSelection = true;
            cv.Selectable = true;
            cv.BackgroundColors = new[] { NSColor.Clear };

            cv.CollectionViewLayout = new NSCollectionViewFlowLayout()
            {
                EstimatedItemSize = ItemSize,
                MinimumInteritemSpacing = 0,
                MinimumLineSpacing = 5
            };

            var src = new BindableCollectionSource<IDisciplineItemViewModel>(cv, (vm, cView, index) =>
            {
                var item = (DisciplineItem)cView.MakeItem("DisciplineItem", index);
                item.DataContext = vm;
                return item;
            });
            cv.DataSource = src;
            cv.RegisterClassForItem(typeof(DisciplineItem), "DisciplineItem");

            // Same setup as CreateCollectionView; the only difference is the bound path,
            // Disciplines.AllItemCollection.
            SetBinding(src, nameof(src.ItemsSource), string.Format("{0}.{1}", "Disciplines", nameof(DisciplinesViewModel.AllItemCollection)));

            return cv;
        }
        #endregion
        /// <summary>
        /// Sets the container background from the theme and the separator from the default
        /// foreground colour. Both layers exist because those views set WantsLayer.
        /// </summary>
        private void LoadTheme()
        {
            ContainerView.Layer.BackgroundColor = ElriLio.UIControls.DefaultColors.Singleton.ColorTheme.UIBackground.CGColor;
            SeparatorView.Layer.BackgroundColor = ElriLio.UIControls.DefaultColors.Singleton.DefaultUIForeground.CGColor;
            // Re-themes only the cells the lower list is currently showing; null entries are
            // skipped.
            foreach (DisciplineItem view in CollectionView.VisibleItems)
            {
                if(view != null)
                    view.LoadTheme();
            }
        }
    }
}
