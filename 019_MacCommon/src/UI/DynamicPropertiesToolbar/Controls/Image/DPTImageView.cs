/*
 * Shows a themed icon at a fixed size and redraws it whenever the shared color theme changes. The
 * constructors subscribe to the theme-changed event, and Dispose unsubscribes. SetImage is the
 * single path that loads the icon and sizes it. It runs after construction with an icon, on theme
 * changes, and from both property setters.
 */
#region using...
using System;
using ElriLio.UIControls;
using Foundation;
using AppKit;
using CoreGraphics;
#endregion

namespace Mac.Common.UI.DynamicPropertiesToolbar.Controls.Image
{
	/// <summary>
    /// Image view specifically designed for use in the Dynamic Properties Toolbar.
	/// </summary>
	[Register("DPTImageView")]
	public class DPTImageView : NSImageView
	{
		/// <summary>
		/// Uses a 20 by 20 image size when none is given.
		/// </summary>
		public DPTImageView(ThemedIcon pThemedIcon) : base()
		{
			Initialize(pThemedIcon, new CGSize(20, 20));
		}

		public DPTImageView(ThemedIcon pThemedIcon, CGSize pImageSize) : base()
		{
			Initialize(pThemedIcon, pImageSize);
		}

		public DPTImageView(IntPtr pIntPtr) : base(pIntPtr)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public DPTImageView(NSCoder pCoder) : base(pCoder)
        {
            Initialize();
		}

		private void Initialize()
		{
			// Native and nib constructors only subscribe here; no icon or size is set.
			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
		}

		private void Initialize(ThemedIcon pThemedIcon, CGSize pImageSize)
		{
			_themedIcon = pThemedIcon;
			_imageSize = pImageSize;

			// Dispose undoes this subscription, since the singleton's event would otherwise keep a
			// reference to this view through the handler.
			DefaultColors.Singleton.ColorThemeChanged += HandleColorChanged;
			SetImage();
		}

		protected override void Dispose(bool disposing)
		{
			DefaultColors.Singleton.ColorThemeChanged -= HandleColorChanged;
			_themedIcon = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// A theme change reloads the image and applies _imageSize to it.
		/// </summary>
		protected virtual void HandleColorChanged(object sender, EventArgs e)
        {
			SetImage();
		}

		public ThemedIcon ThemedIcon
		{
			get { return _themedIcon; }
			set
			{
				_themedIcon = value;
				SetImage();
			}
		}

		public CGSize ImageSize
		{
			get { return _imageSize; }
			set
			{
				_imageSize = value;
				SetImage();
			}
		}

		private void SetImage()
		{
			// Reloads from the icon on every call so the image matches the current theme, then
			// overwrites its size with _imageSize.
			Image = _themedIcon.GetImage();
			Image.Size = _imageSize;
		}

		#region Private Fields
		private ThemedIcon _themedIcon;
		private CGSize _imageSize;
		#endregion
	}
}
