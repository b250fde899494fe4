/*
 * A dropdown list entry for a line start or end style and whether that end is filled. Its picture
 * comes from the DarkLightImage that internal code passes to the constructor.
 */
using System;
using Mirilix.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Rendering;
using Mirilix.Types.Core;
using Mirilix.Core.Graphics.Interfaces;
using Mac.Common.UI.Icons;
using Mirilix.Types.Core.Enums;
using ElriLio.PDF.Adapter;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Dependencies;

namespace Mac.Common.Dock.Properties
{
    public class LineStartEndStyleDropdownListItem : DropDownListItem
    {
        private readonly DarkLightImage _darkLightImage;

        internal LineStartEndStyleDropdownListItem(DarkLightImage pDarkLightImage)
        {
            _darkLightImage = pDarkLightImage;
        }

        /// <summary>
        /// Each get wraps a new BBImageMac around whatever _darkLightImage.GetImage() returns at
        /// that moment. Assigning an image throws NotSupportedException, so the picture can only
        /// come from the constructor argument.
        /// </summary>
        public override IBBImage Image
        {
            get {return new BBImageMac(_darkLightImage.GetImage());}
            set{ throw new NotSupportedException();}
        }

        public LineEndEnum Style{get;set;}

        public bool HasFill{get;set;}
    }
}
