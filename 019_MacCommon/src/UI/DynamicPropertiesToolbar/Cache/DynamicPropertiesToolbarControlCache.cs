/*
 * Keeps at most one view per component runtime type and hands that view out once until the next
 * reset. A view added through AddToCache starts out in use. ResetViewInUseState marks every entry
 * free, after which TryGetViewForComponent returns each free view once and marks it in use again.
 * Keys come from pComponent.GetType(), so two components of the same class share one slot.
 */
using System;
using System.Collections.Generic;
using AppKit;
using ValviDor.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mac.Common.UI.DynamicPropertiesToolbar.Cache
{
    /// <summary>
    /// Provides a caching solution for any control that inherits from <see cref="NSView"/>. This is used to
    /// cache the <see cref="NSView"/>s being used by the dynamic properties toolbar when switching markups, so we
    /// aren't constantly creating new <see cref="NSView"/>s.
    /// </summary>
    public class DynamicPropertiesToolbarControlCache : IDynamicPropertiesToolbarControlCache
    {
        #region Data Members

        /// <summary>
        /// Keyed by the component's concrete runtime type, not by the component instance.
        /// </summary>
        private readonly Dictionary<Type, CachedViewInfo> _cacheLookup;

        #endregion Data Members

        #region Constructor

        /// <summary>
        /// Creates a new <see cref="DynamicPropertiesToolbarControlCache"/>
        /// </summary>
        public DynamicPropertiesToolbarControlCache()
        {
            _cacheLookup = new Dictionary<Type, CachedViewInfo>();
        }

        #endregion Constructor

        #region Contained Objects

        private class CachedViewInfo
        {
            public CachedViewInfo(NSView pView)
            {
                View = pView;
                // A new entry is not handed out by TryGetViewForComponent until
                // ResetViewInUseState frees it.
                InUse = true;
            }

            public NSView View { get; }
            public bool InUse { get; set; }
        }

        #endregion Contained Objects

        #region IDynamicPropertiesToolbarControlCache

        public bool TryGetViewForComponent<T>(BaseDynamicPropertiesToolbarComponent pComponent, out T pView)
            where T : NSView
        {
            Type type = pComponent.GetType();
            if (_cacheLookup.TryGetValue(type, out CachedViewInfo viewInfo))
            {
                // An entry that is already in use is treated as a miss, so one view is never given
                // out twice between resets.
                if (viewInfo.InUse == false)
                {
                    pView = viewInfo.View as T;
                    viewInfo.InUse = true;
                    return true;
                }
            }

            pView = null;
            return false;
        }

        public bool AddToCache(BaseDynamicPropertiesToolbarComponent pComponent, NSView pView)
        {
            Type type = pComponent.GetType();
            // A second view for the same type is refused, and the existing entry and its in-use
            // state stay unchanged.
            if (_cacheLookup.ContainsKey(type) == true)
            {
                return false;
            }

            _cacheLookup.Add(type, new CachedViewInfo(pView));
            return true;
        }

        public bool RemoveFromCache(BaseDynamicPropertiesToolbarComponent pComponent)
        {
            Type type = pComponent.GetType();
            if (_cacheLookup.ContainsKey(type) == false)
            {
                return false;
            }

            _cacheLookup.Remove(type);
            return true;
        }

        public void RemoveAllFromCache()
        {
            // Only forgets the entries; nothing is done to the views themselves.
            _cacheLookup.Clear();
        }

        public void ResetViewInUseState()
        {
            foreach (CachedViewInfo viewInfo in _cacheLookup.Values)
            {
                viewInfo.InUse = false;
            }
        }

        #endregion IDynamicPropertiesToolbarControlCache
    }
}
