/*
 * Icon button that swaps its image to match the current color theme, using a themed icon. It
 * reports a fixed 28 by 28 intrinsic size unless ButtonSize changes it.
 */
using System;
using AppKit;
using ElriLio.PDF.Adapter;
using ElriLio.UIControls;
using CoreGraphics;
using Foundation;
using PlatformCommon;

namespace Mac.Common
{
	[Register("InvertibleIconButton")]
	public class InvertibleIconButton : BBStyledIconButton
	{
		private static readonly CGSize BUTTON_SIZE = new CGSize(28, 28);

		private IThemedIcon _icon;
		private CGSize _buttonSize;

		/// <summary>
		/// The base gets the icon's current image; nib-created instances start with no icon until
		/// Icon is set.
		/// </summary>
		public InvertibleIconButton(IThemedIcon pIcon) : base((pIcon.GetBBImage() as BBImageMac)?.ToNSImage())
		{
			_icon = pIcon;
			Initialize();
			SetImageBasedOnTheme();
		}

		public InvertibleIconButton(IntPtr pIntPtr) : base(pIntPtr)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public InvertibleIconButton(NSCoder pCoder) : base(pCoder)
		{
			Initialize();
		}

		private void Initialize()
		{
			_buttonSize = BUTTON_SIZE;
		}

		public IThemedIcon Icon
		{
			get { return _icon; }
			set
			{
				// Assigning the same icon again skips the image reload.
				if (_icon != value)
				{
					_icon = value;
					SetImageBasedOnTheme();
				}
			}
		}

		public CGSize ButtonSize
		{
			get { return _buttonSize; }
			set
			{
				if (!_buttonSize.Equals(value))
				{
					_buttonSize = value;
				}
			}
		}

		public override CGSize IntrinsicContentSize
		{
			get
			{
				return _buttonSize;
			}
		}

		protected override void HandleColorThemeChanged(object sender, EventArgs e)
		{
			base.HandleColorThemeChanged(sender, e);
			SetImageBasedOnTheme();
		}

		private void SetImageBasedOnTheme()
		{
			var image = (_icon?.GetBBImage() as BBImageMac)?.ToNSImage();
			// Keeps the existing image when the icon is missing or yields no Mac image.
			if (image != null) Image = image;
		}
	}
}
