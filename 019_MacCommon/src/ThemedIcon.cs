/*
 * Holds image paths for the dark and light themes plus a menu icon, and loads the one that matches
 * the current theme.
 */
using AppKit;
using Mirilix.Apple.PDF;
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;
using PlatformCommon;

namespace Mac.Common
{
	public class ThemedIcon : IThemedIcon
	{
		private static NSImage _blankMenuImage;

		public ThemedIcon(string pDarkThemeIcon, string pLightThemeIcon = null, string pMenuIcon = null)
		{
			DarkThemeIconPath = pDarkThemeIcon;
			// A missing light path reuses the dark one.
			LightThemeIconPath = pLightThemeIcon ?? DarkThemeIconPath;
			if (string.IsNullOrEmpty(pMenuIcon))
			{
				MenuIconPath = ResourcesMac.BlankMenuIcon;
			}
			else
			{
				MenuIconPath = pMenuIcon;
			}
		}

		public string LightThemeIconPath { get; private set; }
		public string DarkThemeIconPath { get; private set; }
		public string MenuIconPath { get; private set; }

		public NSImage GetImage()
		{
			return ImageUtilities.GetImage(GetImagePath());
		}

		public bool HasImage
		{
			// Depends only on the dark path.
			get { return !string.IsNullOrEmpty(DarkThemeIconPath); }
		}

		public string GetImagePath()
		{
			// The light path is used whenever the theme is not dark.
			return DefaultColors.Singleton.IsDark == false ? LightThemeIconPath : DarkThemeIconPath;
		}

		public IBBImage GetBBImage()
		{
			return ImageUtilities.GetBBImage(GetImagePath());
		}

		public NSImage GetMenuImage()
		{
			return ImageUtilities.GetImage(MenuIconPath);
		}

		public static NSImage BlankMenuImage
		{
			get
			{
				// Loaded on first use and cached for all instances; if the load returns null, it
				// is retried on the next read.
				if (_blankMenuImage == null)
				{
					_blankMenuImage = ImageUtilities.GetImage(ResourcesMac.BlankMenuIcon);
				}

				return _blankMenuImage;
			}
		}
	}
}
