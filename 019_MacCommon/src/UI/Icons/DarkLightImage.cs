/*
 * Holds a dark and a light variant of one image and returns the variant matching the current theme
 * each time GetImage is called.
 */
using AppKit;
using ElriLio.UIControls;
namespace Mac.Common.UI.Icons
{
    class DarkLightImage
    {
        public DarkLightImage(NSImage pDarkImage, NSImage pLightImage)
        {
            DarkImage = pDarkImage;
            LightImage = pLightImage;
        }

        public NSImage LightImage { get; }

        public NSImage DarkImage { get; }

        public NSImage GetImage()
        {
            if (DefaultColors.Singleton.IsDark)
                return DarkImage;

            return LightImage;
        }
    }
}
