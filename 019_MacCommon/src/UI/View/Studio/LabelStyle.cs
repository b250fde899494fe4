/*
 * Label style with a single normal state: a clear background, primary text colour and a regular or
 * bold font. Every constructor chains to the (fontSize, isBold) one. Omitted values default to the
 * system font size and non-bold.
 */
using System;
using ElriLio.UIControls;
using AppKit;

namespace Mac.Common.UI.View.Studio
{
    public class LabelStyle : Style, ILabelStyle
    {
        public LabelStyle() : this(NSFont.SystemFontSize)
        {}

        public LabelStyle(nfloat fontSize) : this(fontSize, false)
        {}

        public LabelStyle(bool isBold) : this(NSFont.SystemFontSize, isBold)
        {}

        public LabelStyle(nfloat fontSize, bool isBold) : base(false)
        {
            // isBold and fontSize are captured, so the font choice is fixed per instance while
            // colours are looked up whenever requested.
            var state = new UIState
            {
                Font = () => isBold ? Fonts.BBBoldFontOfSize(fontSize) : Fonts.BBFontOfSize(fontSize),
                BackgroundColor = () => DefaultColors.Singleton.Clear,
                TextColor = () => DefaultColors.Singleton.DefaultPrimaryText,
            };
            AddState(UIStateEnum.None, state);
        }

        /// <summary>
        /// Always false for this style.
        /// </summary>
        public bool Bezeled => false;
    }
}
