/*
 * Contract for caching NSView controls per toolbar component. It offers a typed lookup whose T
 * must be an NSView, adding and removing that return success flags, clearing everything, and
 * resetting in-use state.
 */
using System;

using AppKit;

using ValviDor.ViewModel.Core.DynamicPropertiesToolbar;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.PDF.Util;


namespace Mac.Common.UI.DynamicPropertiesToolbar.Cache
{
    public interface IDynamicPropertiesToolbarControlCache
    {
        Boolean TryGetViewForComponent<T>( BaseDynamicPropertiesToolbarComponent pComponent, out T pView ) where T : NSView;
        Boolean AddToCache( BaseDynamicPropertiesToolbarComponent pComponent, NSView pView );
        Boolean RemoveFromCache( BaseDynamicPropertiesToolbarComponent pComponent );

        void RemoveAllFromCache();
        void ResetViewInUseState();
    }
}
