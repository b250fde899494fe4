/*
 * Builds one outline row for a studio item in code and picks its parts by the item's view-model
 * interfaces. Root directories get a busy spinner and an invite button, other sync-capable items a
 * sync button, file items a badge, and every row an icon and a name label. Init creates the parts
 * and lays them out with constraints. It binds them one-way to the item, or to the navigation view
 * model for the busy flag and invite action. Sync button images follow a pressed/hover/normal
 * choice, and a tracking area that UpdateTrackingAreas rebuilds keeps hover accurate; expansion
 * changes from collection items are re-raised as ItemExpanded.
 */
using System;
using AppKit;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Documents;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using CoreGraphics;
using Foundation;
using Mac.Common.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.View.Studio
{
	public class DocumentOutlineItemView : NSView
	{
        private static readonly IValueConverter _imageConverter = new ImageConverter();
        private static readonly IValueConverter _nullValueConverter = new NullValueConverter(string.Empty);

        /// <summary>
        /// The item and navigation view models are fixed at construction; both serve as binding
        /// sources.
        /// </summary>
        private readonly IStudioItemViewModel _item;
        private readonly DocumentNavigationViewModel _navigation;
        private bool _isBusy;
        private bool _isExpanded;
        /// <summary>
        /// Tells a sync button apart from the invite button, since both live in _button and only
        /// the sync one may have its image replaced by UpdateSyncIcon.
        /// </summary>
        private bool _hasSyncButton;

        /// <summary>
        /// Raised when the bound IsExpanded value changes, carrying the new value.
        /// </summary>
        public event EventHandler<ItemExpandedEventArgs> ItemExpanded;

        private NSButton _button;
        private NSProgressIndicator _spinnerView;
        private NSImageView _badgeIcon;
        private NSImageView _icon;
        private BBStyledTextLabel _label;
        /// <summary>
        /// The current tracking area, sized to Bounds and replaced on every UpdateTrackingAreas
        /// call.
        /// </summary>
        private NSTrackingArea _trackingArea;
        private bool _isMouseDown;
        private bool _isMouseOver;

        private string _syncIconNormal;
        private string _syncIconPressed;
        private string _syncIconMouseOver;


        /// <summary>
        /// Everything is built here, so the view is complete as soon as it is constructed.
        /// </summary>
        public DocumentOutlineItemView(IStudioItemViewModel item, DocumentNavigationViewModel navigation)
        {
            _item = item;
            _navigation = navigation;

            Init();
        }

        private void Init()
        {
            // Root directories get the spinner and the invite button; the spinner is added to the
            // view here because only this branch creates it.
            if (_item is IRootDirectoryViewModel)
            {
                _spinnerView = CreateSpinnerView();
                AddSubview(_spinnerView);

                _button = CreateInviteButton();
                _hasSyncButton = false;
            }
            else
            {
                // For other items _button stays null when the item does not implement
                // ISyncItemViewModel, while _hasSyncButton is still set to true.
                _button = CreateSyncButton();
                _hasSyncButton = true;
            }

            // The badge is null for items that are not files.
            _badgeIcon = CreateBadgeIcon();
            _icon = CreateIcon();
            _label = CreateLabel();

            // Null parts are skipped; the icon and label always exist.
            if (_button != null)
            {
                AddSubview(_button);
            }
            if (_badgeIcon != null)
            {
                AddSubview(_badgeIcon);
            }
            AddSubview(_icon);
            AddSubview(_label);

            var iconSize = new CGSize(20f, 20f);
            var spinnerSize = new CGSize(20f, 20f);
            var buttonSize = new CGSize(20f, 20f);

            const float spacing = 5.0f;

            // The spinner sits at the left edge in the same 20×20 slot as a root row's icon and
            // starts hidden until IsBusy turns true.
            if (_spinnerView != null)
            {
                _spinnerView.LeftAnchor.ConstraintEqualToAnchor(LeftAnchor).Active = true;
                _spinnerView.CenterYAnchor.ConstraintEqualToAnchor(CenterYAnchor).Active = true;
                _spinnerView.HeightAnchor.ConstraintEqualToConstant(spinnerSize.Height).Active = true;
                _spinnerView.WidthAnchor.ConstraintEqualToConstant(spinnerSize.Width).Active = true;
                _spinnerView.Hidden = true;
            }

            // Badge: 20×20 at the left edge, vertically centred.
            if (_badgeIcon != null)
            {
                AddConstraint(NSLayoutConstraint.Create(_badgeIcon, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, 0));
                AddConstraint(NSLayoutConstraint.Create(_badgeIcon, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0));
                AddConstraint(NSLayoutConstraint.Create(_badgeIcon, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, iconSize.Height));
                AddConstraint(NSLayoutConstraint.Create(_badgeIcon, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, iconSize.Width));
            }
            // Button: 20×20, 5 points in from the right edge, vertically centred.
            if (_button != null)
            {
                AddConstraint(NSLayoutConstraint.Create(_button, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, -spacing));
                AddConstraint(NSLayoutConstraint.Create(_button, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0));
                AddConstraint(NSLayoutConstraint.Create(_button, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, buttonSize.Height));
                AddConstraint(NSLayoutConstraint.Create(_button, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, buttonSize.Width));
            }

            // Root rows have no badge, so the icon starts at 0 and shares the spinner's spot;
            // other rows start at 5 + 20 = 25 to clear the badge slot. Width and height reuse the
            // 20-point spinner size.
            var iconLeadingConstraint = _item is IRootDirectoryViewModel ? 0 : spacing + iconSize.Width;
            AddConstraint(NSLayoutConstraint.Create(_icon, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, iconLeadingConstraint));
            AddConstraint(NSLayoutConstraint.Create(_icon, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0));
            AddConstraint(NSLayoutConstraint.Create(_icon, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, spinnerSize.Height));
            AddConstraint(NSLayoutConstraint.Create(_icon, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, spinnerSize.Width));

            AddConstraint(NSLayoutConstraint.Create(_label, NSLayoutAttribute.Left, NSLayoutRelation.Equal, _icon, NSLayoutAttribute.Right, 1, spacing));
            // The label runs from 5 points right of the icon to -(2×5 + 20) = -30 from the right
            // edge, which leaves room for the 20-wide button and a 5-point gap on each side of it.
            AddConstraint(NSLayoutConstraint.Create(_label, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, -2 * spacing - buttonSize.Width));
            AddConstraint(NSLayoutConstraint.Create(_label, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0));

            // The icon-name bindings are set only where a sync button was chosen, so rows with the
            // invite button never receive the names.
            if (_item is ISyncItemViewModel && _hasSyncButton)
            {
                this.SetOneWayBinding(nameof(SyncIconNormal), $"{nameof(ISyncStatus.SyncIcon)}.{nameof(GenericIconResult.Normal)}", _item);
                this.SetOneWayBinding(nameof(SyncIconPressed), $"{nameof(ISyncStatus.SyncIcon)}.{nameof(GenericIconResult.Pressed)}", _item);
                this.SetOneWayBinding(nameof(SyncIconMouseOver), $"{nameof(ISyncStatus.SyncIcon)}.{nameof(GenericIconResult.MouseOver)}", _item);
            }

            // The busy state comes from the navigation view model, not the item; only root rows
            // bind it, and these are the only rows that own a spinner.
            if (_item is IRootDirectoryViewModel)
            {
                this.SetOneWayBinding(nameof(IsBusy), nameof(IsBusy), _navigation);
            }
            // Collections forward their expansion flag so that owners of this view can react
            // through ItemExpanded.
            if (_item is IDocumentCollectionViewModel)
            {
                this.SetOneWayBinding(nameof(IsExpanded), nameof(IsExpanded), _item);
            }
        }

        public bool IsBusy
        {
            get => _isBusy;

            set
            {
                // Repeated values return early, so the spinner is started or stopped only on a
                // real change.
                if (value == _isBusy)
                {
                    return;
                }

                _isBusy = value;
                ToggleSpinner(value);
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;

            set
            {
                if (value == _isExpanded)
                {
                    return;
                }

                _isExpanded = value;
                // Fires after the field is updated, so handlers that read IsExpanded see the new
                // value.
                ItemExpanded?.Invoke(this, new ItemExpandedEventArgs(value));
            }
        }

        /// <summary>
        /// Each changed name re-renders the sync button; an unchanged name does nothing.
        /// </summary>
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

        /// <summary>
        /// Rebuilds the area so it matches the current Bounds, then re-reads hover from the real
        /// pointer position instead of relying on enter and exit events.
        /// </summary>
        public override void UpdateTrackingAreas()
        {
            base.UpdateTrackingAreas();

            RemoveTracking();
            AddTracking();

            var isMouseOver = IsMouseOver();

            // Any pending press is cleared, and the icon is redrawn only when a press was pending
            // or hover actually changed; for example, hover going from false to true with no press
            // redraws once.
            if (_isMouseDown || _isMouseOver != isMouseOver)
            {
                _isMouseDown = false;
                _isMouseOver = isMouseOver;

                UpdateSyncIcon();
            }
        }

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

            // Hover is checked against the event's position, not assumed.
            _isMouseOver = IsMouseInView(theEvent, this);
            UpdateSyncIcon();
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);

            _isMouseOver = IsMouseInView(theEvent, this);
            // Leaving clears the press so the pressed icon does not stick.
            _isMouseDown = false;

            UpdateSyncIcon();
        }

        protected NSProgressIndicator CreateSpinnerView()
        {
            var spinner = new NSProgressIndicator
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Style = NSProgressIndicatorStyle.Spinning
            };

            return spinner;
        }

        /// <summary>
        /// Swaps spinner and icon in their shared slot, and the spinner animates only while shown;
        /// this uses _spinnerView, which only root rows create.
        /// </summary>
        private void ToggleSpinner(bool pShowSpinner)
        {
            if (pShowSpinner)
            {
                _spinnerView.StartAnimation(this);
                _spinnerView.Hidden = false;
                _icon.Hidden = true;
            }
            else
            {
                _spinnerView.StopAnimation(this);
                _spinnerView.Hidden = true;
                _icon.Hidden = false;
            }
        }

        protected NSImageView CreateIcon()
        {
            var icon = new NSImageView
            {
                ImageScaling = NSImageScale.None
            };

            // The item's Icon.Result is converted to an image.
            icon.SetOneWayBinding(nameof(NSImageView.Image), $"{nameof(IIconViewModel.Icon)}.{nameof(GenericIconResult.Result)}", _item, _imageConverter);
            icon.TranslatesAutoresizingMaskIntoConstraints = false;

            return icon;
        }

        /// <summary>
        /// A single-line, left-aligned label bound to the item's Name.
        /// </summary>
        protected BBStyledTextLabel CreateLabel()
        {
            var label = new BBStyledTextLabel
            {
                MaximumNumberOfLines = 1,
                Alignment = NSTextAlignment.Left
            };

            label.SetOneWayBinding(nameof(BBStyledTextLabel.StringValue), nameof(IStudioItemViewModel.Name), _item);
            label.TranslatesAutoresizingMaskIntoConstraints = false;

            return label;
        }

        protected NSImageView CreateBadgeIcon()
        {
            // Only file items get a badge; any other item returns null and Init skips it.
            var fileViewModel = _item as IFileViewModel;
            if (fileViewModel == null)
            {
                return null;
            }

            var icon = new NSImageView
            {
                ImageScaling = NSImageScale.None
            };

            icon.SetOneWayBinding(nameof(NSImageView.Image), nameof(IFileViewModel.BadgeIcon), _item, _imageConverter);
            // The tooltip goes through the null converter built with an empty string.
            icon.SetOneWayBinding(nameof(NSImageView.ToolTip), nameof(IFileViewModel.BadgeToolTip), fileViewModel, _nullValueConverter);
            icon.TranslatesAutoresizingMaskIntoConstraints = false;

            return icon;
        }

        protected NSButton CreateSyncButton()
        {
            // Returns null for items without sync support; the image is set later by
            // UpdateSyncIcon.
            var item = _item as ISyncItemViewModel;
            if (item == null)
            {
                return null;
            }

            var button = new BBStyledIconButton((NSImage)null)
            {
                ImageScaling = NSImageScale.None,
                ShowsSelection = false
            };

            // A click runs the item's ToggleSyncCommand.
            button.BindToCommand(_item, nameof(ISyncItemViewModel.ToggleSyncCommand));
            button.SetOneWayBinding(nameof(NSButton.ToolTip), nameof(ISyncItemViewModel.SyncToolTip), item, _nullValueConverter);

            return button;
        }

        private void UpdateSyncIcon()
        {
            // Both checks are needed: the invite button also lives in _button and keeps its bound
            // icon, and the sync button may be null.
            if (_button != null && _hasSyncButton)
            {
                // Pressed beats hover and hover beats normal; ImageFactory turns the chosen name
                // into an image.
                var icon = _isMouseDown ? SyncIconPressed : _isMouseOver ? SyncIconMouseOver : SyncIconNormal;
                _button.Image = ImageFactory.Current.Create(icon);
            }
        }

        /// <summary>
        /// A root row's invite button takes its icon and its Command from the navigation view
        /// model's InviteMenuItem.
        /// </summary>
        protected NSButton CreateInviteButton()
        {
            var button = new BBStyledIconButton((NSImage)null)
            {
                ImageScaling = NSImageScale.None,
                ShowsSelection = false
            };

            button.Cell.Selectable = false;
            button.SetOneWayBinding(nameof(NSButton.Image), nameof(IIconViewModel.Icon), _navigation.InviteMenuItem, _imageConverter);
            button.BindToCommand(_navigation.InviteMenuItem, "Command");

            return button;
        }

        /// <summary>
        /// Creates an area only when none exists, covering the current Bounds with this view as
        /// owner; it reports enter, exit and move, and only while the window is key.
        /// </summary>
        private void AddTracking()
        {
            if (_trackingArea == null)
            {
                const NSTrackingAreaOptions options = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.MouseMoved | NSTrackingAreaOptions.ActiveInKeyWindow;
                _trackingArea = new NSTrackingArea(Bounds, options, this, null);
                AddTrackingArea(_trackingArea);
            }
        }

        private void RemoveTracking()
        {
            if (_trackingArea != null)
            {
                RemoveTrackingArea(_trackingArea);
                // The area is removed from the view before disposal, and the field is cleared so
                // AddTracking builds a fresh one.
                _trackingArea.Dispose();
                _trackingArea = null;
            }
        }

        public static bool IsMouseInView(NSEvent e, NSView view)
        {
            // Converts the window-based event location into this view's coordinates and tests it
            // against the bounds.
            var viewP = view.ConvertPointFromView(e.LocationInWindow, null);
            return view.IsMouseInRect(viewP, view.Bounds);
        }

        /// <summary>
        /// Polls the pointer without an event: the bounds are converted to window coordinates and
        /// compared with the window's current mouse location.
        /// </summary>
        private bool IsMouseOver()
        {
            var bounds = ConvertRectToView(Bounds, null);
            // With no window the null-conditional gives null, the CGPoint pattern fails and the
            // result is false.
            return Window?.MouseLocationOutsideOfEventStream is CGPoint mousePos && IsMouseInRect(mousePos, bounds);
        }
    }

    /// <summary>
    /// Carries the new expansion value to ItemExpanded handlers.
    /// </summary>
    public class ItemExpandedEventArgs : EventArgs
    {
        public ItemExpandedEventArgs(bool isExpanded)
        {
            IsExpanded = isExpanded;
        }

        public bool IsExpanded { get; }
    }
}
