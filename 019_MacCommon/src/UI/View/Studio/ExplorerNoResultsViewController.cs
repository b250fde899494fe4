/*
 * Shows a no-results message centred in the view: a half-transparent magnifier image above a
 * header label, in a vertical stack. It reuses ExplorerEmptyView as its root and binds that view's
 * DataContext to the controller's. CreateHeaderImage builds the image once in ViewDidLoad. It
 * builds it again on every theme change while the view is visible, because the image comes from a
 * themed resource path instead of being recoloured.
 */
using System;

using AppKit;

using CoreGraphics;

using Foundation;

using Xamarin.Forms.Mac;

using Mirilix.Core.Localization.Properties;

using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;

namespace Mac.Common.UI.View.Studio
{
    [Register("ExplorerNoResultsViewController")]
    public class ExplorerNoResultsViewController : BindableViewController
    {
        private readonly Lazy<NSImageView> _headerImageView = new Lazy<NSImageView>(CreateHeaderImageView);
        private readonly Lazy<NSTextField> _headerLabel = new Lazy<NSTextField>(CreateHeaderLabel);

        #region Constructors
        public ExplorerNoResultsViewController(IntPtr handle) : base(handle) {
        }

        [Export("initWithCoder:")]
        public ExplorerNoResultsViewController(Foundation.NSCoder coder) : base(coder) {
        }

        public ExplorerNoResultsViewController() : base() {
        }

        #endregion
        public NSImageView HeaderImageView { get { return _headerImageView.Value; } }

        public NSTextField HeaderLabel { get { return _headerLabel.Value; } }

        public override void LoadView() {
            View = new ExplorerEmptyView() {
                WantsLayer = true,
            };

            View.SetOneWayBinding("DataContext", "DataContext", this);
        }

        public override void ViewDidLoad() {
            base.ViewDidLoad();

            HeaderImageView.Image = CreateHeaderImage();
            HeaderLabel.StringValue = Resources.StrNoResultsFound;

            NSStackView stackView = new NSStackView() {
                Orientation = NSUserInterfaceLayoutOrientation.Vertical
            };

            stackView.AddView(HeaderImageView, NSStackViewGravity.Center);
            stackView.AddView(HeaderLabel, NSStackViewGravity.Center);

            View.AddSubview(stackView);

            stackView.TranslatesAutoresizingMaskIntoConstraints = false;
            // Only centring constraints are set, so the stack's size comes from its own content.
            View.AddConstraint(NSLayoutConstraint.Create(stackView, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterX));
            View.AddConstraint(NSLayoutConstraint.Create(stackView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterY));
        }

        public override void ViewWillAppear() {
            base.ViewWillAppear();

            // Removing first keeps a single subscription if ViewWillAppear runs again without a
            // ViewDidDisappear.
            DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
            DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;
            // The theme may have changed while the view was hidden.
            OnColorThemeChanged(this, EventArgs.Empty);
        }

        public override void ViewDidDisappear() {
            base.ViewDidDisappear();

            DefaultColors.Singleton.ColorThemeChanged -= OnColorThemeChanged;
        }

        /// <summary>
        /// Replaces the whole image rather than recolouring it. The method is virtual for
        /// subclasses.
        /// </summary>
        protected virtual void OnColorThemeChanged(object sender, EventArgs e) {
            HeaderImageView.Image = CreateHeaderImage();
        }

        /// <summary>
        /// Virtual hook for the header image. The factory result is resized to 100×100 points
        /// before use.
        /// </summary>
        protected virtual NSImage CreateHeaderImage() {
            NSImage image = ImageFactory.Current.Create("Resources/Misc/magnifying_glass<theme>.svg");
            image.Size = new CGSize(100, 100);
            return image;
        }

        private static NSImageView CreateHeaderImageView() {
            // Half opacity, the same as the label's faded look.
            NSImageView icon = new NSImageView {
                AlphaValue = .5f
            };

            // Stops the image view from being registered as a drag destination, so dropped items
            // are not taken by it.
            icon.UnregisterDraggedTypes();
            return icon;
        }

        private static NSTextField CreateHeaderLabel() {
            // Size-24 label at half opacity, with its style's NORMAL state applied immediately.
            BBStyledTextLabel textField = new BBStyledTextLabel() {
                Style = new LabelStyle(24),
                AlphaValue = 0.5f
            };

            textField.Style.ApplyState(UIStateEnum.NORMAL, textField);
            return textField;
        }
    }
}
