/*
 * Wraps a tool set in an NSObject so it can serve as an item in an outline view, pairing it with
 * its title as an NSString and a ToolSetView that draws its items. The title is copied at
 * construction and, having a private setter, never changes on this object afterwards.
 */
using Foundation;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Menu;
using static Mirilix.Framework.Redline;
using Mirilix.PDF;
using CoreGraphics;
using CoreAnimation;
using PlatformCommon.ToolChest;
using Mirilix.Types.Core.General;
using Mac.Common.User;
using Mac.Common.Application;
using ValviDor.ViewModel;

namespace Mac.Common
{
    public class ToolSetNSObject : NSObject
    {
        public ToolSetNSObject(ToolSet pToolSet, NSOutlineView pOutlineView)
        {
            ToolSetName = new NSString(pToolSet.Title);
            // The view gets the outline view so it can ask that view to reload when its own height
            // changes.
            ToolSetView = new ToolSetView(pToolSet, pOutlineView);
            ToolSet = pToolSet;
        }

        public NSString ToolSetName
        {
            get; private set;
        }

        public ToolSetView ToolSetView
        {
            get; private set;
        }

        public ToolSet ToolSet
        {
            get; private set;
        }
    }
}
