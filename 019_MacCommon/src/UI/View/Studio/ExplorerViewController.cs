/*
 * Abstract base for an explorer screen whose ContentView shows one child controller at a time,
 * chosen from State and IsDetailsLayout. Subviews and child controllers are created on first read.
 * The search field is bound two-way to SearchText, the two action menus are bound to ActionMenu
 * and LayoutsActionMenu, and the other children have their DataContext bound with no path.
 * Assigning a new value to State or IsDetailsLayout raises a property change and calls
 * UpdateContentView. That method detaches the thumbnails, details, empty and no-results
 * controllers, then installs the one that a subclass returns from GetDetailsController or
 * GetThumbnailsController. The root view is an ExplorerView registered to accept dragged file
 * names.
 */
using System;
using AppKit;
using Mirilix.FeatureFlags.Core;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio;
using CoreGraphics;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    /// <summary>
    /// Subclasses must implement the two selector methods that map an ExplorerState to a child
    /// controller.
    /// </summary>
    [Register("ExplorerViewController")]
    public abstract class ExplorerViewController : BindableViewController
    {
        private NSView _searchField;
        private NSView _contentView;
        private ActionMenuViewController _actionMenuController;
        private ActionMenuViewController _layoutsActionMenuController;
        private LayoutsViewController _layoutsController;
        private NSViewController _thumbnailsController;
        private NSViewController _detailsController;
        private NSViewController _emptyController;
        private NSViewController _noResultsController;
        private BBStyledTextLabel _publishedLabel;
        /// <summary>
        /// Together with _state, this decides which child controller UpdateContentView installs.
        /// </summary>
        private bool _isDetailsLayout;
        private ExplorerState _state;

        public ExplorerViewController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public ExplorerViewController(NSCoder coder) : base(coder) { }

        public ExplorerViewController() : base() { }

        #region Public Properties

        public NSView SearchField
        {
            get
            {
                // Created once and cached by the null-coalescing assignment; later reads return
                // the same bound instance.
                return _searchField ?? (_searchField = CreateSearchField());
            }
        }

        public NSView ContentView
        {
            get
            {
                return _contentView ?? (_contentView = CreateContentView());
            }
        }

        public ActionMenuViewController ActionMenuController
        {
            get
            {
                return _actionMenuController ?? (_actionMenuController = CreateActionMenuController());
            }
        }

        public ActionMenuViewController LayoutsActionMenuController
        {
            get
            {
                return _layoutsActionMenuController ?? (_layoutsActionMenuController = CreateLayoutsActionMenuController());
            }
        }

        public LayoutsViewController LayoutsController
        {
            get
            {
                return _layoutsController ?? (_layoutsController = CreateLayoutsController());
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply a different controller; UpdateContentView detaches
        /// through this property, so any override is also detached.
        /// </summary>
        public virtual NSViewController ThumbnailsController
        {
            get
            {
                return _thumbnailsController ?? (_thumbnailsController = CreateThumbnailsController());
            }
        }

        public virtual NSViewController DetailsController
        {
            get
            {
                return _detailsController ?? (_detailsController = CreateDetailsController());
            }
        }

        public virtual NSViewController EmptyController
        {
            get
            {
                return _emptyController ?? (_emptyController = CreateEmptyController());
            }
        }

        public virtual NSViewController NoResultsController
        {
            get
            {
                return _noResultsController ?? (_noResultsController = CreateNoResultsController());
            }
        }

        /// <summary>
        /// Chooses between the details and thumbnails selector methods in UpdateContentView.
        /// </summary>
        public bool IsDetailsLayout
        {
            get
            {
                return _isDetailsLayout;
            }
            set
            {
                // Assigning the current value again does nothing, so the content view is not
                // rebuilt needlessly.
                if (_isDetailsLayout != value)
                {
                    _isDetailsLayout = value;

                    // The change notification goes out before the content view is swapped.
                    RaisePropertyChanged(nameof(IsDetailsLayout));
                    OnIsDetailsLayoutChanged();
                }
            }
        }

        /// <summary>
        /// Same guarded pattern as IsDetailsLayout; a new state triggers UpdateContentView through
        /// OnStateChanged.
        /// </summary>
        public ExplorerState State
        {
            get
            {
                return _state;
            }
            set
            {
                if (_state != value)
                {
                    _state = value;

                    RaisePropertyChanged(nameof(State));
                    OnStateChanged();
                }
            }
        }

        public BBStyledTextLabel PublishedLabel
        {
            get
            {
                if (_publishedLabel == null)
                {
                    _publishedLabel = new BBStyledTextLabel(Mirilix.Core.Localization.Properties.Resources.StrPublished);
                    _publishedLabel.Style = new ElriLio.UIControls.Decorators.FontStyleDecorator(_publishedLabel.Style, NSFontTraitMask.Bold);
                    _publishedLabel.Style.ApplyState(UIStateEnum.Default, _publishedLabel);
                }

                return _publishedLabel;
            }
        }
        #endregion
        #region Public Methods

        public override void LoadView()
        {
            View = new ExplorerView() { WantsLayer = true };
            // Accepts drags of file names from the pasteboard onto the explorer view.
            View.RegisterForDraggedTypes(new [] { NSPasteboard.NSFilenamesType });
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }

        #endregion

        #region Protected Methods

        protected NSView CreateSearchField()
        {
            // Fixed 200x32 initial frame.
            var field = new ToolStripSearchField(new CGRect(0, 0, 200, 32));
            // Two-way binding between the field text and SearchText; the Changed event name is
            // passed so edits in the field can flow back to the view model.
            SetBinding(field.Field, nameof(field.Field.StringValue),
                nameof(ExplorerViewModel.SearchText),
                nameof(field.Field.Changed),
                Xamarin.Forms.BindingMode.TwoWay);

            return field;
        }

        protected NSView CreateContentView()
        {
            return new NSView() { WantsLayer = true };
        }

        protected virtual ActionMenuViewController CreateActionMenuController()
        {
            var ctrl = new ActionMenuViewController();
            SetBinding(ctrl, nameof(ctrl.DataContext), nameof(ExplorerViewModel.ActionMenu));

            return ctrl;
        }

        private ActionMenuViewController CreateLayoutsActionMenuController()
        {
            var ctrl = new ActionMenuViewController();
            SetBinding(ctrl, nameof(ctrl.DataContext), nameof(ExplorerViewModel.LayoutsActionMenu));

            return ctrl;
        }

        private LayoutsViewController CreateLayoutsController()
        {
            var ctrl = new LayoutsViewController();
            // A null path binds the child's DataContext without naming a property; the other child
            // controllers below use the same call.
            SetBinding(ctrl, nameof(ctrl.DataContext), null);

            return ctrl;
        }

        private ExplorerThumbnailsViewController CreateThumbnailsController()
        {
            var ctrl = new ExplorerThumbnailsViewController();
            SetBinding(ctrl, nameof(ctrl.DataContext), null);

            return ctrl;
        }

        private ExplorerDetailsViewController CreateDetailsController()
        {
            var ctrl = new ExplorerDetailsViewController();
            SetBinding(ctrl, nameof(ctrl.DataContext), null);

            return ctrl;
        }

        private ExplorerEmptyViewController CreateEmptyController()
        {
            var ctrl = new ExplorerEmptyViewController();
            SetBinding(ctrl, nameof(ctrl.DataContext), null);

            return ctrl;
        }

        private ExplorerNoResultsViewController CreateNoResultsController()
        {
            var ctrl = new ExplorerNoResultsViewController();
            SetBinding(ctrl, nameof(ctrl.DataContext), null);

            return ctrl;
        }

        /// <summary>
        /// Relies on ContentView having a layer, which CreateContentView sets through WantsLayer.
        /// </summary>
        internal void LoadTheme()
        {
            ContentView.Layer.BackgroundColor = ElriLio.UIControls.DefaultColors.Singleton.DefaultUIBackground.CGColor;
        }

        protected virtual void OnIsDetailsLayoutChanged()
        {
            UpdateContentView();
        }

        protected virtual void OnStateChanged()
        {
            UpdateContentView();
        }

        protected void UpdateContentView()
        {
            // The first call creates all four controllers through their lazy properties, even if
            // only one of them is shown.
            ThumbnailsController.RemoveFromParentViewController();
            DetailsController.RemoveFromParentViewController();
            EmptyController.RemoveFromParentViewController();
            NoResultsController.RemoveFromParentViewController();

            // Removing a view from its superview also drops the constraints that tie it to
            // ContentView, so the constraints added below do not pile up across swaps.
            ThumbnailsController.View.RemoveFromSuperview();
            DetailsController.View.RemoveFromSuperview();
            EmptyController.View.RemoveFromSuperview();
            NoResultsController.View.RemoveFromSuperview();

            // Only the selector matching the current layout is asked; it gets the current State
            // and may return null.
            var controller = IsDetailsLayout ? GetDetailsController(State) : GetThumbnailsController(State);

            // When the selector returns null, ContentView is left without any of the four
            // children.
            if (controller != null)
            {
                var view = controller.View;

                // Registers the controller as a child before its view enters the hierarchy,
                // keeping the controller and view trees in step.
                AddChildViewController(controller);
                ContentView.AddSubview(view);

                // constrain to the edges of the parent view
                view.TranslatesAutoresizingMaskIntoConstraints = false;

                // Pins the chosen view to all four edges of ContentView so it fills the area.
                ContentView.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1.0f, 0.0f));
                ContentView.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1.0f, 0.0f));
                ContentView.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Top, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Top, 1.0f, 0.0f));
                ContentView.AddConstraint(NSLayoutConstraint.Create(view, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Bottom, 1.0f, 0.0f));
            }
        }
        
        /// <summary>
        /// Returns the controller to show for the given state in thumbnails layout, or null to show
        /// none.
        /// </summary>
        protected abstract NSViewController GetThumbnailsController(ExplorerState state);
        protected abstract NSViewController GetDetailsController(ExplorerState state);

        #endregion
    }
}
