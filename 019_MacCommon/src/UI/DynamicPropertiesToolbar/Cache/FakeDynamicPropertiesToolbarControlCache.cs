/*
 * Implements the toolbar control cache interface without storing anything: lookups always miss,
 * adds and removes always return false, and clearing and resetting do nothing.
 */
using AppKit;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Cache
{
    public class FakeDynamicPropertiesToolbarControlCache : IDynamicPropertiesToolbarControlCache
    {
        public bool TryGetViewForComponent<T>(BaseDynamicPropertiesToolbarComponent pComponent, out T pView) where T : NSView
        {
            // The out parameter must still be assigned.
            pView = null;
            return false;
        }

        public bool AddToCache(BaseDynamicPropertiesToolbarComponent pComponent, NSView pView)
        {
            return false;
        }

        public bool RemoveFromCache(BaseDynamicPropertiesToolbarComponent pComponent)
        {
            return false;
        }

        public void RemoveAllFromCache()
        {
        }

        public void ResetViewInUseState()
        {
        }
    }
}
