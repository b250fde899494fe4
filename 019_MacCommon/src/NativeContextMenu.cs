using MacMirilixPDF;
using AppKit;
using Mirilix.Apple.Foundation;
using ObjCRuntime;
using CoreGraphics;
using Foundation;
using Mirilix.Apple.PDF;
using ElriLio.PDF.Adapter;
using SelleTro;
using ElriLio.Framework;

namespace Mac.Common
{
    /// <summary>
    /// Context menu wrapper whose RemoveAllItems clears the underlying AppKit menu directly.
    /// </summary>
    public class NativeContextMenu : NativeMenu
    {
        public NativeContextMenu() : base()
        {
        }

        public override void RemoveAllItems()
        {
            this.Menu.RemoveAllItems();
        }
    }
}
