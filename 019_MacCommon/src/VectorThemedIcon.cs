/*
 * Themed icon backed by a named vector image. The factory creates the NSImage on first request and
 * it is reused, and the wrapping image is built once from it. A null name throws at construction,
 * HasImage is always true, and both theme paths are null.
 */
using System;
using Mirilix.Apple.PDF;
using ElriLio.PDF.Adapter;
using Foundation;

namespace Mac.Common
{
    public class VectorThemedIcon : PlatformCommon.IThemedIcon
    {
        private AppKit.NSImage _image;
        private IBBImage _bbimage;

        private readonly string _name;

        public VectorThemedIcon(string name)
        {
            _name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public AppKit.NSImage GetImage()
        {
            if (_image == null)
            {
                _image = ImageFactory.Current.Create(_name);
            }

            return _image;
        }

        public bool HasImage => true;

        public IBBImage GetBBImage()
        {
            if (_bbimage == null)
            {
                _bbimage = new BBImageMac(GetImage());
            }

            return _bbimage;
        }

        public string LightThemeIconPath => null;

        public string DarkThemeIconPath => null;
    }
}
