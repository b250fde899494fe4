/*
 * Tree node for the outline views, pairing a cell view with a mutable list of child nodes;
 * deriving from NSObject lets it be passed as an outline item.
 */
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Mac.Common
{
	public class OutlineNode : NSObject
    {
        #region Constructor

        public OutlineNode(NSView pView) : base()
        {
            View = pView;

            Children = new List<OutlineNode>();
        }

        #endregion

        #region Properties

        public NSView View
        {
            get;
            set;
        }

        public List<OutlineNode> Children
        {
            get;
            set;
        }

        #endregion

	}
}
