/*
 * Feeds an NSOutlineView from a tree of OutlineNode objects, with the supplied list as the top
 * level. A null item stands for the root, so the outline first asks for section counts and
 * children, then descends through each node's Children. Items that are not OutlineNode report no
 * children and are never expandable.
 */
using System;
using Foundation;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mac.Common;
using System.Collections.Generic;

namespace Mac.Common
{
    public class OutlineDataSource : NSOutlineViewDataSource
	{
        private List<OutlineNode> _sections;

        public OutlineDataSource(List<OutlineNode> pSections)
		{
            // Keeps the caller's list rather than a copy, so changes to it show the next time the
            // outline queries.
            _sections = pSections;
		}

		public override NSObject GetChild( NSOutlineView outlineView, nint childIndex, NSObject item )
        {
            OutlineNode baseItem = item as OutlineNode;
            NSObject child = null;
			if ( baseItem == null ) {
				// childIndex must be below the count GetChildrenCount returned for the same item,
				// or the list indexer throws.
				child = _sections[(int)childIndex];
			} else {
				child = baseItem.Children[(int)childIndex];
			}
			return child;
		}

        public override bool ItemExpandable( NSOutlineView outlineView, NSObject item )
		{
            OutlineNode baseItem = item as OutlineNode;

            if (baseItem != null)
            {
                return baseItem.Children.Count > 0;
            }

            return false;
        }

        public override nint GetChildrenCount( NSOutlineView outlineView, NSObject item )
		{
            OutlineNode baseItem = item as OutlineNode;

            if ( baseItem != null)
            {
                return baseItem.Children.Count;
            }

            return _sections.Count;
        }
	}
}
