/*
 * An explorer tile for drawing sheets. It adds a 20x20 badge icon pinned 10 points inside the
 * top-left corner of Body, and replaces the icon bindings so the icon is decoded at 100x100 and
 * the thumbnail is built from PNG bytes. The badge is created lazily on first access to BadgeIcon,
 * then added and constrained in ViewDidLoad.
 */
using AppKit;

using CoreGraphics;
using ValviDor.ViewModel.Studio;
using ValviDor.ViewModel.Core.Studio;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using Foundation;

namespace Mac.Common.UI.View.Studio
{
	public class DrawingSheetExplorerItem : ExplorerItem
	{
		private static readonly IValueConverter _nullValueConverter = new NullValueConverter( string.Empty );

		private NSImageView _badgeIcon;

		public DrawingSheetExplorerItem( System.IntPtr handle ) : base( handle )
		{

		}

		[Export( "initWithCoder:" )]
		public DrawingSheetExplorerItem( NSCoder coder ) : base( coder )
		{

		}

		public DrawingSheetExplorerItem()
		{

		}

		public NSImageView BadgeIcon
		{
			get
			{
				// Created once on first read. Later reads return the same view, so ViewDidLoad's
				// calls all refer to one badge.
				return _badgeIcon ?? ( _badgeIcon = CreateBadgeIcon() );
			}
		}

		#region Overrides

		protected override NSImageView CreateIconAndSetupImageBindings()
		{
			var imageView = new NSImageView();

			string pathToBindToForIcon =
				string.Join( ".", nameof( ExplorerItemViewModel.Icon ),
								  "Result" );

			// The icon is bound through its nested Result property and converted to an image at
			// 100x100.
			SetBinding( this, nameof( ExplorerItem.Icon ), pathToBindToForIcon, null, BindingMode.OneWay,
				new ImageConverter( new CGSize( 100f, 100f ) ), null, null );

			string pathToBindToForThumbnail =
				string.Join( ".", nameof( DrawingSheetItemViewModel.Thumbnail ),
								  "Result" );

			SetBinding( this, nameof( ExplorerItem.Thumbnail ), pathToBindToForThumbnail, null, BindingMode.OneWay,
				new GenericValueConverter(
				( arg ) =>
				{
					// A null value yields no thumbnail instead of a failed decode.
					if( arg == null )
					{
						return null;
					}

					// The bound value is cast to a byte array and decoded as PNG. An empty size
					// makes the NSImage take the bitmap's own pixel size, and the CGImage is
					// disposed once the NSImage wraps it.
					using( var image = CoreGraphics.CGImage.FromPNG( new CGDataProvider( Foundation.NSData.FromArray( (byte[])arg ) ), null, false, CGColorRenderingIntent.Default ) )
					{
						return new NSImage( image, CGSize.Empty );
					}

				}, null ),
				null, null );

			return imageView;
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			View.AddSubview( BadgeIcon );

			// Turning off autoresizing leaves the four explicit constraints below as the only
			// layout.
			BadgeIcon.TranslatesAutoresizingMaskIntoConstraints = false;

			View.AddConstraint( NSLayoutConstraint.Create( BadgeIcon, NSLayoutAttribute.Height, NSLayoutRelation.Equal, 1, 20f ) );
			View.AddConstraint( NSLayoutConstraint.Create( BadgeIcon, NSLayoutAttribute.Width, NSLayoutRelation.Equal, 1, 20f ) );
			View.AddConstraint( NSLayoutConstraint.Create( BadgeIcon, NSLayoutAttribute.Top, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Top, 1, 10 ) );
			View.AddConstraint( NSLayoutConstraint.Create( BadgeIcon, NSLayoutAttribute.Left, NSLayoutRelation.Equal, Body, NSLayoutAttribute.Left, 1, 10 ) );
		}

		#endregion

		#region Protected Methods

		protected virtual NSImageView CreateBadgeIcon()
		{
			var badgeImageView = new NSImageView();

			badgeImageView.ImageScaling = NSImageScale.None;
			SetBinding( badgeImageView, nameof( NSImageView.Image ), nameof( ExplorerItemViewModel.BadgeIcon ), null, BindingMode.OneWay, _imageConverter, null, null );
			SetBinding( badgeImageView, nameof( NSImageView.ToolTip ), nameof( ExplorerItemViewModel.BadgeToolTip ), null, BindingMode.OneWay, _nullValueConverter, null, null );

			return badgeImageView;
		}

		#endregion
	}
}
