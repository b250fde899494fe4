/*
 * A context-menu variant of NativeMenu whose RemoveAllItems clears the underlying native AppKit
 * menu directly.
 */
using MacMirilixPDF;
using AppKit;
using ObjCRuntime;
using CoreGraphics;
using Foundation;
using Mirilix.Apple.PDF;
using ElriLio.PDF.Adapter;
using SelleTro;

namespace Mac.Common
{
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
