/*
 * A dropdown entry that carries a font item and an optional DarkLightImage fixed at construction.
 * Image builds a new BBImageMac from that image's GetImage result on each read and returns null
 * when there is no image.
 */
using Mac.Common.Dock.Properties;
using Mac.Common.UI.Icons;
using Mirilix.Fonts;
using System;
using Mirilix.Apple.PDF;
using ElriLio.PDF.Adapter;

namespace Mac.Common.UI.DockTabs.Properties.Panels.Controls
{
    public class FontDropdownListItem : DropDownListItem
    {
        private readonly DarkLightImage _image;

        /// <param name="pImage">Optional image</param>
        internal FontDropdownListItem(DarkLightImage pImage)
        {
            _image = pImage;
        }

        public IFontItem FontItem { get; set; }

        internal DarkLightImage DarkLightImage => _image;

        public override IBBImage Image
        {
            get { return _image == null ? null : new BBImageMac(_image.GetImage()); }
            // The image can only come from the constructor, so assigning Image always throws
            // NotSupportedException.
            set { throw new NotSupportedException(); }
        }
    }
}
