/*
 * Item with an empty title, a null icon and the keypad-enter key, keeping AMenuItem's empty Draw.
 */
using Foundation;
using AppKit;
using Mirilix.Core.Graphics;
using CoreGraphics;

using Mirilix.PDF.Framework.User;
using Mirilix.Apple.PDF;

namespace Mac.Common
{
    public class MenuSeparator : AMenuItem
    {
        public MenuSeparator() : base(string.Empty,  null, NSKey.KeypadEnter)
        {
        }
    }
}
