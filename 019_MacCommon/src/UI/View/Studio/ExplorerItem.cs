/*
 * A collection view tile with a body area covering the top two thirds, which holds an icon or
 * thumbnail, and a footer strip below it with the name label. Its look is driven by an IUIStyle:
 * selection, hover and mouse-down flags are written into the style, and each StateChanged event or
 * colour theme change reapplies the background, border and footer colours. A double click runs the
 * model's OpenCommand. A hover tracking area exists only while the view is on screen. Subclasses
 * can replace how the body, footer, icon and label are created.
 */
using System;
using Mirilix.Core.Localization;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using CoreAnimation;
using Foundation;
using ObjCRuntime;
using AppKit;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    public class ExplorerItem : BindableCollectionViewItem
    {
        /// <summary>
        /// Each constructor calls Init, so a style is in place and its StateChanged event is
        /// subscribed before the view loads.
        /// </summary>
        public ExplorerItem(IntPtr handle) : base(handle)
        {
            Init();
        }

        [Export("initWithCoder:")]
        public ExplorerItem(NSCoder coder) : base(coder)
        {
            Init();
        }

        /// <summary>
        /// A null style falls back to ExplorerItemStyle inside Init.
        /// </summary>
        public ExplorerItem(IUIStyle style)
        {
            Init(style);
        }

        public ExplorerItem()
        {
            Init();
        }

        private void Init(IUIStyle style = null)
        {
            _style = style ?? new ExplorerItemStyle();
            _style.StateChanged += OnStyleStateChanged;
        }

        /// <summary>
        /// Body, Footer, IconView and Label are created lazily through the virtual Create methods
        /// on first access, which happens in ViewDidLoad.
        /// </summary>
        public NSView Body
        {
            get { return _body ?? (_body = CreateBody()); }
        }

        public NSView Footer
        {
            get { return _footer ?? (_footer = CreateFooter()); }
        }

        public NSImageView IconView
        {
            get { return _iconView ?? (_iconView = CreateIconAndSetupImageBindings()); }
        }

        public BBStyledTextLabel Label
        {
            get { return _label ?? (_label = CreateLabel()); }
        }

        protected IUIStyle Style => _style;

        public override bool Selected
        {
            get => base.Selected;
            set
            {
                // The value is forwarded to the style so a selection change goes through the same
                // StateChanged path as hover and mouse-down.
                base.Selected = value;

                if (Style != null)
                    Style.IsSelected = value;
            }
        }

        public NSImage Icon
        {
            set
            {
                // The icon view is refreshed only when the reference changes. Icon is fed by the
                // binding to "Icon.Result".
                if (_icon != value)
                {
                    _icon = value;
                    UpdateIconView();
                }
            }

            get => _icon;
        }

        public NSImage Thumbnail
        {
            set
            {
                if (_thumbnail != value)
                {
                    _thumbnail = value;
                    UpdateIconView();
                }
            }

            get => _thumbnail;
        }

        private void UpdateIconView()
        {
            // A thumbnail takes precedence over the icon. If both are set, the thumbnail shows;
            // clearing the thumbnail falls back to the icon.
            if (Thumbnail == null)
                IconView.Image = Icon;
            else
                IconView.Image = Thumbnail;
        }

        public override void LoadView()
        {
            // The view is layer-backed because ApplyStyle writes colours and a border directly to
            // View.Layer.
            View = new NSView
            {
                WantsLayer = true
            };
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            View.AddSubview(Body);
            View.AddSubview(Footer);
            View.AddSubview(Label);

            // Body
            Body.TranslatesAutoresizingMaskIntoConstraints = false;

            // The body is two thirds of the view height. For a tile 120 points tall, the body is
            // 80 points and the footer fills the remaining 40, because its top is the body's
            // bottom and its bottom is the view's bottom.
            View.AddConstraint(NSLayoutConstraint.Create(Body, NSLayoutAttribute.Height, NSLayoutRelation.Equal, View, NSLayoutAttribute.Height, 0.6666667f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(Body, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View, NSLayoutAttribute.Top, 1.0f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(Body, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1.0f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(Body, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1.0f, 0));

            // Footer
            Footer.TranslatesAutoresizingMaskIntoConstraints = false;

            View.AddConstraint(NSLayoutConstraint.Create(Footer, NSLayoutAttribute.Top, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Bottom, 1.0f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(Footer, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, View, NSLayoutAttribute.Bottom, 1.0f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(Footer, NSLayoutAttribute.Left, NSLayoutRelation.Equal, View, NSLayoutAttribute.Left, 1.0f, 0));
            View.AddConstraint(NSLayoutConstraint.Create(Footer, NSLayoutAttribute.Right, NSLayoutRelation.Equal, View, NSLayoutAttribute.Right, 1.0f, 0));

            // Label
            Label.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(Label, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, Footer, NSLayoutAttribute.CenterY, 1.0f, 0));
            // The label is inset 5 points from each side of the footer and centred vertically in
            // it.
            View.AddConstraint(NSLayoutConstraint.Create(Label, NSLayoutAttribute.Left, NSLayoutRelation.Equal, Footer, NSLayoutAttribute.Left, 1.0f, 5));
            View.AddConstraint(NSLayoutConstraint.Create(Label, NSLayoutAttribute.Right, NSLayoutRelation.Equal, Footer, NSLayoutAttribute.Right, 1.0f, -5));

            // IconView
            Body.AddSubview(IconView);
            IconView.TranslatesAutoresizingMaskIntoConstraints = false;
            // The icon view is inset 5 points on every side within the body.
            Body.AddConstraint(NSLayoutConstraint.Create(IconView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Top, 1.0f, 5));
            Body.AddConstraint(NSLayoutConstraint.Create(IconView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Bottom, 1.0f, -5));
            Body.AddConstraint(NSLayoutConstraint.Create(IconView, NSLayoutAttribute.Left, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Left, 1.0f, 5));
            Body.AddConstraint(NSLayoutConstraint.Create(IconView, NSLayoutAttribute.Right, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Right, 1.0f, -5));

            // Styling
            DefaultColors.Singleton.ColorThemeChanged += OnColorThemeChanged;

            ApplyStyle();
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Tracking is added on appear and removed on disappear. AddTracking returns early if
            // an area already exists, so repeated appearances add only one.
            AddTracking();
        }

        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            RemoveTracking();
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // IsMouseDown is true only while base.MouseDown runs, then it is reset.
            if (Style != null)
                Style.IsMouseDown = true;
            base.MouseDown(theEvent);

            if (Style != null)
            {
                Style.IsMouseDown = false;
            }

            // Only a click count of exactly 2 opens the item. After a successful open the hover
            // state is cleared.
            if (theEvent.ClickCount == 2)
            {
                var model = DataContext as IStudioItemViewModel;
                if (model != null && model.OpenCommand != null && model.OpenCommand.CanExecute(null))
                {
                    model.OpenCommand.Execute(null);
                    if (Style != null)
                        Style.IsMouseOver = false;
                }
            }
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            if (Style != null)
                Style.IsMouseOver = true;
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            if (Style != null)
                Style.IsMouseOver = false;
        }

        protected virtual NSView CreateBody()
        {
            return new NSView();
        }

        protected virtual NSView CreateFooter()
        {
            return new NSView
            {
                WantsLayer = true
            };
        }

        protected virtual NSImageView CreateIconAndSetupImageBindings()
        {
            var icon = new NSImageView();
            icon.ImageScaling = NSImageScale.None;
            // Produces "Icon.Result", the bound path for the icon.
            var icon_path = string.Join(".", "Icon", "Result");
            // The binding targets this item's Icon property rather than the image view, so every
            // update passes through UpdateIconView and the thumbnail precedence.
            SetBinding(this, "Icon", icon_path, null, BindingMode.OneWay, _imageConverter);
            return icon;
        }

        protected virtual BBStyledTextLabel CreateLabel()
        {
            var label = new BBStyledTextLabel();
            label.Alignment = NSTextAlignment.Center;
            SetBinding(label, "StringValue", "Name", null, BindingMode.OneWay, null);
            return label;
        }

        protected virtual void OnStyleStateChanged(object sender, EventArgs eventArgs)
        {
            ApplyStyle();
        }

        protected virtual void OnColorThemeChanged(object sender, EventArgs eventArgs)
        {
            ApplyStyle();
        }

        private void AddTracking()
        {
            if (_trackingArea != null)
                return;

            const NSTrackingAreaOptions options =
                    NSTrackingAreaOptions.MouseEnteredAndExited
                    | NSTrackingAreaOptions.MouseMoved
                    | NSTrackingAreaOptions.ActiveInKeyWindow
                    | NSTrackingAreaOptions.InVisibleRect;

            // With InVisibleRect, AppKit tracks the view's visible rectangle and ignores the
            // rectangle passed here, so the area follows resizes.
            _trackingArea = new NSTrackingArea(View.Bounds, options, this, null);
            View.AddTrackingArea(_trackingArea);
        }

        private void RemoveTracking()
        {
            if (_trackingArea == null)
                return;

            View.RemoveTrackingArea(_trackingArea);
            // The area is disposed and the field nulled so the next appearance creates a fresh
            // one.
            _trackingArea.Dispose();
            _trackingArea = null;
        }

        private void ApplyStyle()
        {
            if (Style == null)
                return;

            // A null State leaves the background and border colours null. The border is always 1
            // point wide, and the border and footer share the foreground colour.
            View.Layer.BackgroundColor = Style.State?.BackgroundColor().CGColor;
            View.Layer.BorderWidth = 1;
            View.Layer.BorderColor = Style.State?.ForegroundColor().CGColor;

            Footer.Layer.BackgroundColor = Style.State?.ForegroundColor().CGColor;
        }

        private NSView _body;
        private NSView _footer;
        private NSImageView _iconView;
        private NSTrackingArea _trackingArea;
        private BBStyledTextLabel _label;
        private IUIStyle _style;
        private NSImage _icon;
        private NSImage _thumbnail;
        protected static readonly IValueConverter _imageConverter = new ImageConverter();
    }
}
