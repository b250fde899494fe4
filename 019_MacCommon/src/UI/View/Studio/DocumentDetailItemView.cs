/*
 * A single row for a studio item: a badge icon, an item icon, a one-line name label, an optional
 * upload progress bar and an optional sync button, laid out with fixed-size Auto Layout
 * constraints. Which parts exist depends on the item's interfaces: the badge and progress bar only
 * for IFileViewModel, and the sync button only for ISyncItemViewModel. All content comes from
 * one-way bindings to the item. The upload state swaps two width constraints on the progress bar
 * and dims the row. Mouse tracking chooses which of three bound sync icon names the button shows.
 */
using System;

using AppKit;

using CoreGraphics;

using Mirilix.Core.Graphics;

using ElriLio.UIControls;

using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Studio.Interfaces;

using Mac.Common.UI.View.Studio.Components;

using Xamarin.Forms;
using Xamarin.Forms.Mac;

using Foundation;

namespace Mac.Common.UI.View.Studio
{
	public class DocumentDetailItemView : NSView
	{
		/// <summary>
		/// Static converters are shared by every row instead of being built per view.
		/// </summary>
		private static readonly IValueConverter _imageConverter = new ImageConverter( null );
		private static readonly IValueConverter _nullValueConverter = new NullValueConverter( string.Empty );
		private static readonly IValueConverter _boolNegationConverter = new BoolNegationConverter();

		/// <summary>
		/// This is fixed at construction, and every binding in the row reads from it.
		/// </summary>
		private readonly IStudioItemViewModel _item;
		private NSButton _syncButton;
		private NSImageView _badgeIcon;
		private NSImageView _icon;
		private BBStyledTextLabel _label;
		private Components.FileUploadProgressBar _progressBar;

		private NSLayoutConstraint _uploadingWidthConstraint;
		private NSLayoutConstraint _hiddenWidthConstraint;

		private NSTrackingArea _trackingArea;
		/// <summary>
		/// Pressed takes priority over hover when UpdateSyncIcon picks an icon. Both flags are
		/// reset whenever tracking could have missed events.
		/// </summary>
		private bool _isMouseDown;
		private bool _isMouseOver;

		private string _syncIconNormal;
		private string _syncIconPressed;
		private string _syncIconMouseOver;

		/// <summary>
		/// Starts false to match the zero-width constraint that Init installs on the progress bar.
		/// </summary>
		private bool _isUploadInProgress = false;

		#region Lifecycle

		public DocumentDetailItemView( IStudioItemViewModel item )
		{
			_item = item;
			Init();

			//Bind upload state and toggle on/off UI for in-progress upload
			if( _item is IFileViewModel fileViewModel )
			{
				// The binding targets the private IsUploadInProgress by name. It runs after Init,
				// so the width constraints already exist when its setter first fires.
				this.SetOneWayBinding( nameof( IsUploadInProgress ), nameof( fileViewModel.IsUploadInProgress ), fileViewModel );
			}
		}

		private void Init()
		{
			_syncButton = CreateSyncButton();
			_badgeIcon = CreateBadgeIcon();
			_icon = CreateIcon();
			_label = CreateLabel();
			_progressBar = CreateProgressBar();

			// Creators return null for parts the item type does not support, so each optional part
			// is added and constrained only when present.
			if( _syncButton != null )
			{
				AddSubview( _syncButton );
			}

			if( _badgeIcon != null )
			{
				AddSubview( _badgeIcon );
			}

			AddSubview( _icon );
			AddSubview( _label );

			if( _progressBar != null )
			{
				AddSubview( _progressBar );
			}

			// These sizes and the padding give the fixed offsets below. For example, the icon's
			// left edge is at 5*2+20 = 30 and the label's left edge at 5*3+20+20 = 55, so badge
			// space is reserved even when there is no badge.
			CGSize badgeIconSize = new CGSize( 20f, 20f );
			CGSize iconSize = new CGSize( 20f, 20f );
			CGSize syncButtonSize = new CGSize( 20f, 20f );
			CGSize progressBarSize = new CGSize( 100f, 10f );
			nfloat padding = 5f;

			//Set up badge icon constraints
			if( _badgeIcon != null )
			{
				AddConstraint( NSLayoutConstraint.Create( _badgeIcon, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, padding ) );
				AddConstraint( NSLayoutConstraint.Create( _badgeIcon, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0 ) );
				AddConstraint( NSLayoutConstraint.Create( _badgeIcon, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, badgeIconSize.Height ) );
				AddConstraint( NSLayoutConstraint.Create( _badgeIcon, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, badgeIconSize.Width ) );
			}

			//Set up sync button constraints
			if( _syncButton != null )
			{
				// The sync button sits 5 points in from the right edge and is 20 wide, which
				// leaves the band that the progress bar offset accounts for.
				AddConstraint( NSLayoutConstraint.Create( _syncButton, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, -padding ) );
				AddConstraint( NSLayoutConstraint.Create( _syncButton, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0 ) );
				AddConstraint( NSLayoutConstraint.Create( _syncButton, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, syncButtonSize.Height ) );
				AddConstraint( NSLayoutConstraint.Create( _syncButton, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, syncButtonSize.Width ) );
			}

			//Set up icon constraints
			AddConstraint( NSLayoutConstraint.Create( _icon, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, padding * 2 + badgeIconSize.Width ) );
			AddConstraint( NSLayoutConstraint.Create( _icon, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0 ) );
			AddConstraint( NSLayoutConstraint.Create( _icon, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, iconSize.Height ) );
			AddConstraint( NSLayoutConstraint.Create( _icon, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, iconSize.Width ) );

			//Set up label constraints
			AddConstraint( NSLayoutConstraint.Create( _label, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this, NSLayoutAttribute.Left, 1, padding * 3 + badgeIconSize.Width + iconSize.Width ) );
			AddConstraint( NSLayoutConstraint.Create( _label, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0 ) );

			//Set up progressbar constraints
			if( _progressBar != null )
			{
				// The right edge of the bar sits at -(5*2+20) = -30, just left of the sync
				// button's slot.
				AddConstraint( NSLayoutConstraint.Create( _progressBar, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this, NSLayoutAttribute.Right, 1, -padding * 2 - syncButtonSize.Width ) );
				AddConstraint( NSLayoutConstraint.Create( _progressBar, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, this, NSLayoutAttribute.CenterY, 1, 0 ) );
				AddConstraint( NSLayoutConstraint.Create( _progressBar, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, progressBarSize.Height ) );

				//Hide progress bar on load, but remember constraing for later use when showing
				_uploadingWidthConstraint = NSLayoutConstraint.Create( _progressBar, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, progressBarSize.Width );
				_hiddenWidthConstraint = NSLayoutConstraint.Create( _progressBar, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, 0 );
				AddConstraint( _hiddenWidthConstraint );

				//Add alternative anchor for label when upload-in-progress
				AddConstraint( NSLayoutConstraint.Create( _label, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _progressBar, NSLayoutAttribute.Left, 1, -padding ) );
			}
			else
			{
				// Rows without a progress bar anchor the label's right edge to the sync button
				// instead.
				AddConstraint( NSLayoutConstraint.Create( _label, NSLayoutAttribute.Right, NSLayoutRelation.Equal, _syncButton, NSLayoutAttribute.Left, 1, -padding ) );
			}

			if( _item is ISyncItemViewModel )
			{
				// These bind to the nested SyncIcon paths. Each setter redraws the button only
				// when its name actually changes.
				this.SetOneWayBinding( nameof( SyncIconNormal ), $"{nameof( ISyncItemViewModel.SyncIcon )}.{nameof( ISyncItemViewModel.SyncIcon.Normal )}", _item );
				this.SetOneWayBinding( nameof( SyncIconPressed ), $"{nameof( ISyncItemViewModel.SyncIcon )}.{nameof( ISyncItemViewModel.SyncIcon.Pressed )}", _item );
				this.SetOneWayBinding( nameof( SyncIconMouseOver ), $"{nameof( ISyncItemViewModel.SyncIcon )}.{nameof( ISyncItemViewModel.SyncIcon.MouseOver )}", _item );
			}
		}

		#endregion

		#region Managed State

		public string SyncIconNormal
		{
			get { return _syncIconNormal; }
			set
			{
				if( _syncIconNormal != value )
				{
					_syncIconNormal = value;
					UpdateSyncIcon();
				}
			}
		}

		public string SyncIconPressed
		{
			get { return _syncIconPressed; }
			set
			{
				if( _syncIconPressed != value )
				{
					_syncIconPressed = value;
					UpdateSyncIcon();
				}
			}
		}

		public string SyncIconMouseOver
		{
			get { return _syncIconMouseOver; }
			set
			{
				if( _syncIconMouseOver != value )
				{
					_syncIconMouseOver = value;
					UpdateSyncIcon();
				}
			}
		}

		/// <summary>
		/// AppKit calls this when the view's geometry changes. The area was built from the old
		/// Bounds without InVisibleRect, so it has to be rebuilt. The mouse state is then re-read,
		/// because entered and exited events can be missed while the view moves.
		/// </summary>
		public override void UpdateTrackingAreas()
		{
			base.UpdateTrackingAreas();

			RemoveTracking();
			AddTracking();

			//Update icon if necessary
			bool isMouseOver = IsMouseOver();
			// A stale pressed flag or a changed hover state triggers a redraw, and pressed is
			// cleared because no matching mouse-up may follow.
			if( _isMouseDown || _isMouseOver != isMouseOver )
			{
				_isMouseDown = false;
				_isMouseOver = isMouseOver;
				UpdateSyncIcon();
			}
		}

		#endregion

		#region Mouse event overrides

		public override void MouseDown( NSEvent theEvent )
		{
			base.MouseDown( theEvent );

			_isMouseDown = true;
			UpdateSyncIcon();
		}

		public override void MouseUp( NSEvent theEvent )
		{
			base.MouseUp( theEvent );

			_isMouseDown = false;
			UpdateSyncIcon();
		}

		public override void MouseEntered( NSEvent theEvent )
		{
			base.MouseEntered( theEvent );

			// Recomputed from the event location rather than assumed true, so an entered event for
			// a point outside the bounds does not show hover.
			_isMouseOver = IsMouseInView( theEvent, this );
			UpdateSyncIcon();
		}

		public override void MouseExited( NSEvent theEvent )
		{
			base.MouseExited( theEvent );

			_isMouseOver = IsMouseInView( theEvent, this );
			// Leaving while the button is held clears pressed, so the icon falls back to normal
			// even if the mouse-up happens outside.
			_isMouseDown = false;
			UpdateSyncIcon();
		}

		#endregion

		#region In-Progress Upload UI

		private bool IsUploadInProgress
		{
			get { return _isUploadInProgress; }
			set
			{
				if( _isUploadInProgress != value )
				{
					_isUploadInProgress = value;
					ToggleUploadingUI();
				}
			}
		}

		/// <summary>
		/// The old width constraint is removed before the new one is added. Having 100 and 0 active
		/// together would be a conflicting layout.
		/// </summary>
		private void ToggleUploadingUI()
		{
			if( IsUploadInProgress )
			{
				// Both constraints exist only for file items. Other rows skip the width swap but
				// still dim.
				if( _hiddenWidthConstraint != null && _uploadingWidthConstraint != null )
				{
					RemoveConstraint( _hiddenWidthConstraint );
					AddConstraint( _uploadingWidthConstraint );
				}

				if( _badgeIcon != null )
				{
					// 0.5 alpha dims every part of the row while an upload runs, and 1 restores
					// it.
					_badgeIcon.AlphaValue = 0.5f;
				}

				_icon.AlphaValue = 0.5f;
				_label.AlphaValue = 0.5f;

				if( _syncButton != null )
				{
					_syncButton.AlphaValue = 0.5f;
				}
			}
			else
			{
				if( _hiddenWidthConstraint != null && _uploadingWidthConstraint != null )
				{
					RemoveConstraint( _uploadingWidthConstraint );
					AddConstraint( _hiddenWidthConstraint );
				}

				if( _badgeIcon != null )
				{
					_badgeIcon.AlphaValue = 1f;
				}

				_icon.AlphaValue = 1f;
				_label.AlphaValue = 1f;

				if( _syncButton != null )
				{
					_syncButton.AlphaValue = 1f;
				}
			}
		}

		#endregion

		#region Protected Methods

		protected NSImageView CreateIcon()
		{
			// No scaling shows the bound image at its own size inside the 20x20 slot.
			NSImageView imageView = new NSImageView() { ImageScaling = NSImageScale.None };
			// Binds through the nested Result property of the item's Icon, converted to an NSImage
			// by the shared converter.
			imageView.SetOneWayBinding(nameof( NSImageView.Image ), $"{nameof( IStudioItemViewModel.Icon )}.{nameof( IStudioItemViewModel.Icon.Result )}", _item, _imageConverter );
			imageView.TranslatesAutoresizingMaskIntoConstraints = false;
			return imageView;
		}

		protected BBStyledTextLabel CreateLabel()
		{
			// A single line with tail truncation lets long names end in an ellipsis within the
			// label's left and right anchors.
			var label = new BBStyledTextLabel() { MaximumNumberOfLines = 1, Alignment = NSTextAlignment.Left, LineBreakMode = NSLineBreakMode.TruncatingTail };
			label.SetOneWayBinding(nameof( BBStyledTextLabel.StringValue ), nameof( IStudioItemViewModel.Name ), _item );
			label.TranslatesAutoresizingMaskIntoConstraints = false;
			return label;
		}

		protected NSImageView CreateBadgeIcon()
		{
			// Non-file items get no badge, and Init then skips adding and constraining it.
			if( _item is not IFileViewModel fileViewModel )
			{
				return null;
			}

			NSImageView badgeImageView = new NSImageView()
			{
				ImageScaling = NSImageScale.None
			};

			badgeImageView.SetOneWayBinding( nameof( NSImageView.Image ), nameof( IFileViewModel.BadgeIcon ), fileViewModel, _imageConverter );
			// The tooltip binding uses the shared converter built with string.Empty.
			badgeImageView.SetOneWayBinding( nameof( NSImageView.ToolTip ), nameof( IFileViewModel.BadgeToolTip ), fileViewModel, _nullValueConverter );
			badgeImageView.TranslatesAutoresizingMaskIntoConstraints = false;
			return badgeImageView;
		}

		protected NSButton CreateSyncButton()
		{
			if( _item is not ISyncItemViewModel syncItemViewModel )
			{
				return null;
			}

			BBStyledIconButton button = new BBStyledIconButton()
			{
				ImageScaling = NSImageScale.None,
				ShowsSelection = false
			};

			// Clicking the button runs the item's ToggleSyncCommand.
			button.BindToCommand( _item, nameof( ISyncItemViewModel.ToggleSyncCommand ) );
			button.SetOneWayBinding( nameof( NSImageView.ToolTip ), nameof( ISyncItemViewModel.SyncToolTip ), syncItemViewModel, _nullValueConverter );
			return button;
		}

		protected FileUploadProgressBar CreateProgressBar()
		{
			if( _item is not IFileViewModel fileViewModel )
			{
				return null;
			}

			FileUploadProgressBar fileUploadProgressBar = new FileUploadProgressBar
			{
				BarColor = DefaultColors.Singleton.DefaultSelection.ColorWithAlphaComponent( 1f ),
				EmptyColor = DefaultColors.Singleton.DefaultUIForeground,
				TranslatesAutoresizingMaskIntoConstraints = false
			};

			// Hidden is the negated upload flag, so the bar shows only during an upload, alongside
			// the width swap.
			fileUploadProgressBar.SetOneWayBinding( nameof( NSView.Hidden ), nameof( IFileViewModel.IsUploadInProgress ), fileViewModel, _boolNegationConverter );
			// DoubleValue tracks UploadProgress through a one-way binding.
			fileUploadProgressBar.SetOneWayBinding( nameof( FileUploadProgressBar.DoubleValue ), nameof( IFileViewModel.UploadProgress ), fileViewModel );
			return fileUploadProgressBar;
		}

		#endregion

		#region Private Methods

		private void UpdateSyncIcon()
		{
			if( _syncButton == null )
			{
				return;
			}

			// Pressed wins, then hover, then normal. For example, a click while the pointer is
			// over the row shows SyncIconPressed until MouseUp.
			string syncIcon = _isMouseDown ? this.SyncIconPressed : ( _isMouseOver ? this.SyncIconMouseOver : this.SyncIconNormal );
			// The icon is created from the chosen name on every update.
			_syncButton.Image = ImageFactory.Current.Create( syncIcon );
		}

		private void AddTracking()
		{
			if( _trackingArea == null )
			{
				NSTrackingAreaOptions options = NSTrackingAreaOptions.ActiveInKeyWindow |
												NSTrackingAreaOptions.MouseEnteredAndExited |
												NSTrackingAreaOptions.MouseMoved;

				// The area captures the current Bounds, which is why UpdateTrackingAreas rebuilds
				// it.
				_trackingArea = new NSTrackingArea( this.Bounds, options, this, null );
				AddTrackingArea( _trackingArea );
			}
		}

		private void RemoveTracking()
		{
			if( _trackingArea != null )
			{
				RemoveTrackingArea( _trackingArea );
				_trackingArea.Dispose();
				_trackingArea = null;
			}
		}

		public static bool IsMouseInView( NSEvent e, NSView view )
		{
			// Converting from a null view maps window coordinates into this view's coordinates.
			var p = view.ConvertPointFromView( e.LocationInWindow, null );
			return view.IsMouseInRect( p, view.Bounds );
		}

		private bool IsMouseOver()
		{
			// Bounds are converted to window coordinates to match
			// MouseLocationOutsideOfEventStream. With no window the result is false.
			CoreGraphics.CGRect senderRectInWindow = ConvertRectToView( Bounds, null );
			return Window?.MouseLocationOutsideOfEventStream is CoreGraphics.CGPoint pt && IsMouseInRect( pt, senderRectInWindow );
		}

		#endregion
	}
}
