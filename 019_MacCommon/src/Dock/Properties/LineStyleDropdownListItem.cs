/*
 * A dropdown list entry holding a line style. Its picture comes from the DarkLightImage that
 * internal code supplies, and internal callers can read that same object back through
 * DarkLightImage.
 */
using System;
using Mirilix.PDF;
using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Rendering;
using Mirilix.Types.Core;
using Mirilix.Core.Graphics.Interfaces;
using Mac.Common.UI.Icons;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using ElriLio.PDF.Adapter;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Dependencies;

namespace Mac.Common.Dock.Properties
{
    public class LineStyleDropdownListItem : DropDownListItem
    {
        private readonly DarkLightImage _image;

        internal LineStyleDropdownListItem(DarkLightImage pImage)
        {
            _image = pImage;
        }

        public virtual ILineStyle LineStyle { get; set; }

        internal DarkLightImage DarkLightImage { get { return _image; } }

        /// <summary>
        /// The picture can't be replaced. Each get builds a new BBImageMac from _image.GetImage(),
        /// and set throws NotSupportedException.
        /// </summary>
        public override IBBImage Image
        {
            get {return new BBImageMac(_image.GetImage());}
            set{ throw new NotSupportedException();}
        }
    }
}
