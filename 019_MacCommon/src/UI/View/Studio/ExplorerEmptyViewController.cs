/*
 * Shows an empty-state panel in the centre of the view: a dashed border around a header, a
 * subheader and a row of large action buttons. LoadView creates the root view and binds its
 * DataContext to the controller's. ViewDidLoad binds the action menu's ItemsSource to
 * NoItemsMenuItems on that context, then builds the stacks and constraints. Subviews are created
 * lazily on first property access. While the view is visible, the controller listens for theme
 * changes and recolours the dashed border.
 */
using System;

using AppKit;

using Foundation;

using Xamarin.Forms.Mac;

using Mirilix.Core.Localization.Properties;

using Mac.Common.UI.Common.Controls;

namespace Mac.Common.UI.View.Studio
{
    [Register("ExplorerEmptyViewController")]
    public class ExplorerEmptyViewController : BindableViewController
    {
        /// <summary>
        /// The factories are static because a field initializer cannot refer to instance members.
        /// Each Lazy builds its view once, on first access through the matching property.
        /// </summary>
        private readonly Lazy<DashedBorderView> _dashedBorderView = new Lazy<DashedBorderView>(CreateDashedBorderView);
        private readonly Lazy<NSTextField> _headerLabel = new Lazy<NSTextField>(CreateHeaderLabel);
        private readonly Lazy<NSTextField> _subheaderLabel = new Lazy<NSTextField>(CreateSubheaderLabel);
        private readonly Lazy<LargeActionMenuViewController> _largeActionMenuViewController = new Lazy<LargeActionMenuViewController>(CreateLargeActionMenuController);

        /// <summary>
        /// Points allowed beyond the root stack's width and height in the border size caps below.
        /// </summary>
        private const float CONTENT_PADDING = 32;

        #region Constructors
        public ExplorerEmptyViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ExplorerEmptyViewController(Foundation.NSCoder coder) : base(coder)
        {
        }

        public ExplorerEmptyViewController() : base()
        {
        }

        #endregion


        public DashedBorderView DashedBorderView { get { return _dashedBorderView.Value; } }

        public NSTextField HeaderLabel { get { return _headerLabel.Value; } }

        public NSTextField SubheaderLabel { get { return _subheaderLabel.Value; } }

        public LargeActionMenuViewController LargeActionMenuController { get { return _largeActionMenuViewController.Value; } }

        public override void LoadView() {
            View = new ExplorerEmptyView() {
                WantsLayer = true,
            };

            View.SetOneWayBinding("DataContext", "DataContext", this);
        }

        public override void ViewDidLoad() {
            base.ViewDidLoad();

            HeaderLabel.StringValue = Resources.StrDragAndDropFilesFolders;
            SubheaderLabel.StringValue = Resources.StrOrSelectOptionBelow;

            // Binds the menu's ItemsSource to the NoItemsMenuItems path rather than assigning a
            // fixed list.
            SetBinding(LargeActionMenuController, "ItemsSource", "NoItemsMenuItems");

            // Spacing of 75 separates the text block from the action row. The inner stack keeps
            // header and subheader at default spacing.
            NSStackView rootStackView = new NSStackView() {
                Orientation = NSUserInterfaceLayoutOrientation.Vertical,
                Spacing = 75,
            };

            NSStackView innerStackView = new NSStackView() {
                Orientation = NSUserInterfaceLayoutOrientation.Vertical,
            };

            innerStackView.AddView(HeaderLabel, NSStackViewGravity.Center);
            innerStackView.AddView(SubheaderLabel, NSStackViewGravity.Center);

            rootStackView.AddView(innerStackView, NSStackViewGravity.Center);
            rootStackView.AddView(LargeActionMenuController.View, NSStackViewGravity.Center);

            DashedBorderView.AddSubview(rootStackView);

            View.AddSubview(DashedBorderView);

            // Autoresizing masks are off, so only the explicit constraints below place the border.
            DashedBorderView.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(DashedBorderView, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterX,         1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(DashedBorderView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterY,         1, 0));
            // The border is centred and capped twice per axis: at 75% of the view, and at the root
            // stack plus CONTENT_PADDING. For an 800-wide view and a 400-wide stack, the width
            // limit is min(600, 432) = 432.
            View.AddConstraint(NSLayoutConstraint.Create(DashedBorderView, NSLayoutAttribute.Width,   NSLayoutRelation.LessThanOrEqual, View, NSLayoutAttribute.Width,   0.75f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(DashedBorderView, NSLayoutAttribute.Height,  NSLayoutRelation.LessThanOrEqual, View, NSLayoutAttribute.Height,  0.75f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(DashedBorderView, NSLayoutAttribute.Width,   NSLayoutRelation.LessThanOrEqual, rootStackView,  NSLayoutAttribute.Width,    1, CONTENT_PADDING));
            View.AddConstraint(NSLayoutConstraint.Create(DashedBorderView, NSLayoutAttribute.Height,  NSLayoutRelation.LessThanOrEqual, rootStackView,  NSLayoutAttribute.Height,   1, CONTENT_PADDING));

            rootStackView.TranslatesAutoresizingMaskIntoConstraints = false;
            // The root stack is centred in the border, so any slack left by the caps is split
            // evenly on both sides.
            DashedBorderView.AddConstraint(NSLayoutConstraint.Create(rootStackView, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, DashedBorderView, NSLayoutAttribute.CenterX, 1, 0));
            DashedBorderView.AddConstraint(NSLayoutConstraint.Create(rootStackView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, DashedBorderView, NSLayoutAttribute.CenterY, 1, 0));
        }

        public override void ViewWillAppear() {
            base.ViewWillAppear();

            // The dash colour comes from the theme, so it is refreshed when the theme changes,
            // and on appearing, as the theme may have changed while the view was hidden.
            ElriLio.UIControls.DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
            // The removal just above keeps the handler attached once, even if ViewWillAppear runs
            // twice without a ViewDidDisappear between.
            ElriLio.UIControls.DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;
            OnColorThemeChanged(this, EventArgs.Empty);
        }

        public override void ViewDidDisappear() {
            base.ViewDidDisappear();

            // Detaching here stops the theme singleton from calling this controller while it is
            // hidden.
            ElriLio.UIControls.DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
        }

        /// <summary>
        /// Takes the theme's current outline colour. Later changes arrive through
        /// OnColorThemeChanged.
        /// </summary>
        private static DashedBorderView CreateDashedBorderView() {
            return new DashedBorderView() {
                DashColor = ElriLio.UIControls.DefaultColors.Singleton.DefaultControlOutline
            };
        }

        private static NSTextField CreateHeaderLabel() {
            // Header at font size 24 and half opacity. The style's NORMAL state is applied at
            // once, since nothing else here applies it.
            ElriLio.UIControls.BBStyledTextLabel textField = new ElriLio.UIControls.BBStyledTextLabel() {
                Style = new LabelStyle(24),
                AlphaValue = 0.5f
            };

            textField.Style.ApplyState(ElriLio.UIControls.UIStateEnum.NORMAL, textField);
            return textField;
        }

        private static NSTextField CreateSubheaderLabel() {
            // Same as the header label, but at size 14.
            ElriLio.UIControls.BBStyledTextLabel textField = new ElriLio.UIControls.BBStyledTextLabel() {
                Style = new LabelStyle(14),
                AlphaValue = 0.5f
            };

            textField.Style.ApplyState(ElriLio.UIControls.UIStateEnum.NORMAL, textField);
            return textField;
        }

        private static LargeActionMenuViewController CreateLargeActionMenuController() {
            return new LargeActionMenuViewController();
        }

        /// <summary>
        /// Virtual so a subclass can refresh more on a theme change. The base only resets the dash
        /// colour.
        /// </summary>
        protected virtual void OnColorThemeChanged(object sender, EventArgs e) {
            DashedBorderView.DashColor = ElriLio.UIControls.DefaultColors.Singleton.DefaultControlOutline;
        }
    }
}
