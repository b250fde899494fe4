/*
 * Extends an explorer item with three more views (a badge image, a sync button and an upload
 * progress bar), which are created lazily through properties and pinned to Body in ViewDidLoad.
 * Their images, tooltips, click command and progress come from one-way bindings to view-model
 * paths such as BadgeIcon, SyncToolTip, ToggleSyncCommand and UploadProgress. The sync button's
 * image is picked from three bound icon names by pointer state, which the mouse handlers keep in
 * two flags and UpdateSyncIcon turns into an image. A bound upload flag dims Body, badge and
 * button to half opacity, and through a negating converter it shows the progress bar only while
 * the flag is true.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Documents;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using CoreGraphics;
using Foundation;
using Mac.Common.UI.View.Studio.Components;
using Mac.Common.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
    public class DocumentExplorerItem : ExplorerItem
    {
        /// <summary>
        /// All instances share these converters; the image converter turns a bound icon value into
        /// an image, and the null converter is built with an empty string and used on both tooltip
        /// bindings.
        /// </summary>
        private static readonly IValueConverter _imageConverter = new ImageConverter();
        private static readonly IValueConverter _nullValueConverter = new NullValueConverter(string.Empty);
        /// <summary>
        /// Inverts the bound upload flag so it can drive the progress bar's Hidden property.
        /// </summary>
        private static readonly IValueConverter _boolNegationConverter = new BoolNegationConverter();

        private NSImageView _badgeIcon;
        private NSButton _syncButton;
        private NSProgressIndicator _progressBar;
        private NSView _uploadFade;

        /// <summary>
        /// Pointer state read by UpdateSyncIcon; when both flags are set, pressed wins over hover.
        /// </summary>
        private bool _isMouseDown;
        private bool _isMouseOver;

        /// <summary>
        /// Icon names for the three button states, filled by bindings set in ViewDidLoad; each
        /// setter re-renders the button only when the name actually changes.
        /// </summary>
        private string _syncIconNormal;
        private string _syncIconPressed;
        private string _syncIconMouseOver;

        /// <summary>
        /// Starts false, so the dimmed look appears only after the binding delivers true.
        /// </summary>
        private bool _isUploadInProgress;

        public DocumentExplorerItem(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Exported as initWithCoder: so the Objective-C runtime can create this item when
        /// unarchiving it.
        /// </summary>
        [Export("initWithCoder:")]
        public DocumentExplorerItem(NSCoder coder) : base(coder)
        {
        }

        public DocumentExplorerItem(IUIStyle style) : base(style)
        {
        }

        public DocumentExplorerItem()
        {
        }

        /// <summary>
        /// Each subview is created on first access, and creating it also installs its bindings;
        /// ToggleUploadingUI and UpdateSyncIcon read the backing fields instead, so they never
        /// trigger creation.
        /// </summary>
        public NSImageView BadgeIcon => _badgeIcon ?? (_badgeIcon = CreateBadgeIcon());

        public NSButton SyncButton => _syncButton ?? (_syncButton = CreateSyncButton());

        public NSProgressIndicator ProgressBar => _progressBar ?? (_progressBar = CreateProgressBar());

        public string SyncIconNormal
        {
            get => _syncIconNormal;

            set
            {
                if (_syncIconNormal != value)
                {
                    _syncIconNormal = value;
                    UpdateSyncIcon();
                }
            }
        }

        public string SyncIconPressed
        {
            get => _syncIconPressed;

            set
            {
                if (_syncIconPressed != value)
                {
                    _syncIconPressed = value;
                    UpdateSyncIcon();
                }
            }
        }

        public string SyncIconMouseOver
        {
            get => _syncIconMouseOver;

            set
            {
                if (_syncIconMouseOver != value)
                {
                    _syncIconMouseOver = value;
                    UpdateSyncIcon();
                }
            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The subviews must be added before the constraints below, because constraints between
            // Body and these views need the views to share an ancestor.
            View.AddSubview(BadgeIcon);
            View.AddSubview(SyncButton);
            View.AddSubview(ProgressBar);

            // Turns off autoresizing-mask constraints, which would otherwise conflict with the
            // explicit ones below.
            BadgeIcon.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(BadgeIcon, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, 20));
            View.AddConstraint(NSLayoutConstraint.Create(BadgeIcon, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, 20));
            // Badge: 20×20, inset 10 points from Body's top-left corner.
            View.AddConstraint(NSLayoutConstraint.Create(BadgeIcon, NSLayoutAttribute.Top, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Top, 1, 10));
            View.AddConstraint(NSLayoutConstraint.Create(BadgeIcon, NSLayoutAttribute.Left, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Left, 1, 10));

            SyncButton.TranslatesAutoresizingMaskIntoConstraints = false;
            View.AddConstraint(NSLayoutConstraint.Create(SyncButton, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, 20));
            View.AddConstraint(NSLayoutConstraint.Create(SyncButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, 20));
            // Sync button: 20×20, 10 points below Body's top and 10 in from its right edge (the
            // constant is -10 on Right).
            View.AddConstraint(NSLayoutConstraint.Create(SyncButton, NSLayoutAttribute.Top, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Top, 1, 10));
            View.AddConstraint(NSLayoutConstraint.Create(SyncButton, NSLayoutAttribute.Right, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Right, 1, -10));

            ProgressBar.TranslatesAutoresizingMaskIntoConstraints = false;
            // Progress bar: 10 high, centred vertically in Body and stretched to 3 points inside
            // each side.
            View.AddConstraint(NSLayoutConstraint.Create(ProgressBar, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, 10));
            View.AddConstraint(NSLayoutConstraint.Create(ProgressBar, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, Body, NSLayoutAttribute.CenterY, 1, 0));
            View.AddConstraint(NSLayoutConstraint.Create(ProgressBar, NSLayoutAttribute.Left, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Left, 1, 3));
            View.AddConstraint(NSLayoutConstraint.Create(ProgressBar, NSLayoutAttribute.Right, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Right, 1, -3));

            // Reads the three state names out of the bound SyncIcon result; each new value reaches
            // UpdateSyncIcon through the property setters.
            SetBinding(this, nameof(SyncIconNormal), $"{nameof(ISyncStatus.SyncIcon)}.{nameof(GenericIconResult.Normal)}", null, BindingMode.OneWay, null, null, null);
            SetBinding(this, nameof(SyncIconPressed), $"{nameof(ISyncStatus.SyncIcon)}.{nameof(GenericIconResult.Pressed)}", null, BindingMode.OneWay, null, null, null);
            SetBinding(this, nameof(SyncIconMouseOver), $"{nameof(ISyncStatus.SyncIcon)}.{nameof(GenericIconResult.MouseOver)}", null, BindingMode.OneWay, null, null, null);
            // Binds the private flag to a view-model property of the same name; changes flow into
            // ToggleUploadingUI.
            SetBinding(this, nameof(IsUploadInProgress), nameof(IsUploadInProgress), null, BindingMode.OneWay, null, null, null);
        }

        /// <summary>
        /// Press and release flip the pressed flag, so the button shows the pressed icon only while
        /// the mouse button is held.
        /// </summary>
        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            _isMouseDown = true;
            UpdateSyncIcon();
        }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);

            _isMouseDown = false;
            UpdateSyncIcon();
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);

            // Hover is recomputed from the event's position rather than assumed true, so an enter
            // event reported outside the bounds leaves the normal icon.
            _isMouseOver = IsMouseInView(theEvent, View);
            UpdateSyncIcon();
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);

            _isMouseOver = IsMouseInView(theEvent, View);
            // Leaving also clears the pressed flag, so dragging out while holding does not leave
            // the pressed icon behind.
            _isMouseDown = false;

            UpdateSyncIcon();
        }

        private bool IsUploadInProgress
        {
            get => _isUploadInProgress;

            set
            {
                if (_isUploadInProgress != value)
                {
                    _isUploadInProgress = value;
                    ToggleUploadingUI();
                }
            }
        }

        /// <summary>
        /// Switches opacity between 0.5 and 1 for Body and for any badge or button already created;
        /// the progress bar is shown and hidden by its own binding.
        /// </summary>
        private void ToggleUploadingUI()
        {
            if (IsUploadInProgress)
            {
                Body.AlphaValue = 0.5f;
                if (_badgeIcon != null)
                {
                    _badgeIcon.AlphaValue = 0.5f;
                }

                if (_syncButton != null)
                {
                    _syncButton.AlphaValue = 0.5f;
                }
            }
            else
            {
                Body.AlphaValue = 1;
                if (_badgeIcon != null)
                {
                    _badgeIcon.AlphaValue = 1;
                }

                if (_syncButton != null)
                {
                    _syncButton.AlphaValue = 1;
                }
            }
        }

        /// <summary>
        /// Supplies the base item's icon view; the bindings set here target this item's Icon and
        /// Thumbnail properties, not the returned view.
        /// </summary>
        protected override NSImageView CreateIconAndSetupImageBindings()
        {
            var icon = new NSImageView();
            icon.ImageScaling = NSImageScale.ProportionallyDown;

            const string IconImageExpression = nameof(IDocumentItemViewModel.LargeIcon) + "." + nameof(GenericIconResult.Result);
            // LargeIcon.Result is converted to an image for Icon.
            SetBinding(this, nameof(Icon), IconImageExpression, null, BindingMode.OneWay, _imageConverter, null, null);

            const string ThumbnailImageExpression = nameof(IDocumentItemViewModel.Thumbnail) + "." + nameof(GenericIconResult.Result);
            // Thumbnail.Result arrives as PNG bytes; a null value gives no thumbnail, and any
            // non-null value must be a byte array or the cast throws.
            SetBinding(this, nameof(Thumbnail), ThumbnailImageExpression, null, BindingMode.OneWay, new GenericValueConverter(arg =>
            {
                if (arg == null)
                {
                    return null;
                }

                using (var image = CGImage.FromPNG(new CGDataProvider(NSData.FromArray((byte[])arg)), null, false, CGColorRenderingIntent.Default))
                {
                    // An empty size makes NSImage take the dimensions of the decoded CGImage.
                    return new NSImage(image, CGSize.Empty);
                }
            }, null), null, null);
            return icon;
        }

        /// <summary>
        /// The badge image and tooltip are bound directly on the image view; ImageScaling None
        /// draws the image at its own size inside the 20×20 frame.
        /// </summary>
        protected virtual NSImageView CreateBadgeIcon()
        {
            var icon = new NSImageView
            {
                ImageScaling = NSImageScale.None
            };

            SetBinding(icon, nameof(NSImageView.Image), nameof(IDocumentItemViewModel.BadgeIcon), null, BindingMode.OneWay, _imageConverter, null, null);
            SetBinding(icon, nameof(NSImageView.ToolTip), nameof(IDocumentItemViewModel.BadgeToolTip), null, BindingMode.OneWay, _nullValueConverter, null, null);

            return icon;
        }

        /// <summary>
        /// The button starts with no image; UpdateSyncIcon sets one once the state names arrive.
        /// </summary>
        protected virtual NSButton CreateSyncButton()
        {
            var button = new BBStyledIconButton((NSImage)null)
            {
                ImageScaling = NSImageScale.None,
                ShowsSelection = false
            };

            SetBinding(button, nameof(NSImageView.ToolTip), nameof(IDocumentItemViewModel.SyncToolTip), null, BindingMode.OneWay, _nullValueConverter, null, null);

            // A click runs the ToggleSyncCommand found on this item's DataContext.
            button.BindToCommand(this, $"{nameof(DataContext)}.{nameof(IDocumentItemViewModel.ToggleSyncCommand)}");

            return button;
        }

        protected virtual NSProgressIndicator CreateProgressBar()
        {
            var progressBar = new FileUploadProgressBar();
            // The filled part uses the selection colour forced fully opaque; the unfilled part
            // uses the UI background colour.
            progressBar.BarColor = DefaultColors.Singleton.DefaultSelection.ColorWithAlphaComponent(1);
            progressBar.EmptyColor = DefaultColors.Singleton.DefaultUIBackground;

            // Negated flag: upload true gives Hidden false, so the bar shows only during an
            // upload.
            SetBinding(progressBar, nameof(NSProgressIndicator.Hidden), nameof(IsUploadInProgress), null, BindingMode.OneWay, _boolNegationConverter, null, null);
            // UploadProgress feeds the bar's value directly, with no converter.
            SetBinding(progressBar, nameof(NSProgressIndicator.DoubleValue), nameof(IDocumentItemViewModel.UploadProgress), null, BindingMode.OneWay, null, null, null);

            return progressBar;
        }

        /// <summary>
        /// Priority is pressed, then hover, then normal; for example, pressed while hovering gives
        /// SyncIconPressed. ImageFactory turns the chosen name into an image.
        /// </summary>
        private void UpdateSyncIcon()
        {
            var icon = _isMouseDown ? SyncIconPressed : _isMouseOver ? SyncIconMouseOver : SyncIconNormal;
            // Writes through the field, so the button has to exist (created through SyncButton)
            // before this runs.
            _syncButton.Image = ImageFactory.Current.Create(icon);
        }

        public static bool IsMouseInView(NSEvent e, NSView view)
        {
            // Converts the window-based event location into view coordinates (a null view means
            // from the window) and tests it against the bounds; IsMouseInRect accounts for the
            // view's flipped state.
            var viewP = view.ConvertPointFromView(e.LocationInWindow, null);
            return view.IsMouseInRect(viewP, view.Bounds);
        }
    }
}
