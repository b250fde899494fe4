/*
 * Supplies a default file-access panel node. Each GetView call returns a new, empty NSView, and
 * Height is fixed at 15. Subclasses can override both members because they are virtual.
 */
using Foundation;
using ObjCRuntime;
using AppKit;
using CoreGraphics;
using System.Dynamic;
using MacMirilixPDF;
using MacUIControls;
using Mirilix.Foundation.Core.FileAccess;
using SelleTro.Framework;
using ElriLio.UIControls;

namespace Mac.Common.Dock.FileAccess
{
	public class FileAccessPanelNode : NSObject, IFileAccessPanelNode
    {
        public FileAccessPanelNode() {}

        public virtual NSView GetView()
        {
            return new NSView();
        }

        public virtual float Height
        {
            get
            {
                return 15;
            }
        }
    }
}
