/*
 * Shared base for the root and per-node wrappers that sit between bound objects and the outline
 * view. A one-way binding fills SourceChildren, and the Children list of NodeWrapper items is
 * built lazily from it on first read and rebuilt after SourceChildren changes. Collection-change
 * events from the source are patched into the wrapper list in place, and each change ends with the
 * data source reloading the outline. Dispose releases child wrappers recursively and drops the
 * subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Foundation;

namespace Xamarin.Forms.Mac
{
    abstract class ANodeWrapperBase<T> : NSObject
        where T : class, INotifyPropertyChanged
    {
        /// <summary>
        /// Set only while SetUpBinding runs, so any SourceChildren assignment made while the
        /// binding is being created does not reload the table.
        /// </summary>
        protected bool _bindingInitializing;


        private IEnumerable<T> _sourceChildren;

        /// <summary>
        /// The collection whose CollectionChanged handler is attached, kept so the handler can be
        /// detached when children are rebuilt or on dispose.
        /// </summary>
        private INotifyCollectionChanged _subscription;
        protected readonly ABindableOutlineDataSource<T> _source;

        private IList<NodeWrapper<T>> _children;

        internal ANodeWrapperBase (ABindableOutlineDataSource<T> pSource)
        {
            _children = null;
            _source = pSource;
        }

        internal IList<NodeWrapper<T>> Children
        {
            get
            {
                // Stays null, and ChildrenCount stays 0, while no source collection has been set.
                if (_children == null && SourceChildren != null)
                {
                    _children = SetupNodeWrapperChildren(SourceChildren);
                }

                return _children;
            }
        }

        public IEnumerable<T> SourceChildren
        {
            get
            {
                return _sourceChildren;
            }
            set
            {
                if (_sourceChildren != value)
                {
                    _sourceChildren = value;
                    // Clearing the cache makes the next Children read wrap the new collection and
                    // move the subscription to it.
                    _children = null;
                    if (!_bindingInitializing)
                    {
                        _source.ReloadTableData();
                    }
                }
            }
        }

        protected Binding SetUpBinding(string pChildPropertyName, object pSource)
        {
           _bindingInitializing = true;

            var binding = this.SetOneWayBinding("SourceChildren", pChildPropertyName, pSource);

            _bindingInitializing = false;

            return binding;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _children?.ToList().ForEach(x => x.Dispose(disposing));

                if (_subscription != null)
                {
                    _subscription.CollectionChanged -= CollectionChangedOnCollectionChanged;
                    _subscription = null;
                }
            }

            base.Dispose(disposing);
        }

        private IList<NodeWrapper<T>> SetupNodeWrapperChildren(IEnumerable<T> pSource)
        {
            IList<NodeWrapper<T>> children = new List<NodeWrapper<T>>();

            foreach (var child in pSource)
            {
                var newChild = new NodeWrapper<T>(child, _source);
                children.Add(newChild);
            }

            // Only the most recent collection stays subscribed; the old one is detached first so
            // its events no longer patch this list.
            if (_subscription != null)
            {
                _subscription.CollectionChanged -= CollectionChangedOnCollectionChanged;
                _subscription = null;
            }

            var notifySource = pSource as System.Collections.Specialized.INotifyCollectionChanged;
            if (notifySource != null)
            {
                notifySource.CollectionChanged += CollectionChangedOnCollectionChanged;
                _subscription = notifySource;
            }

            return children;
        }

        internal int ChildrenCount
        {
            get
            {
                return Children?.Count ?? 0;
            }
        }

        private void CollectionChangedOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        var i = args.NewStartingIndex;
                        // Items are inserted at consecutive indices: two items added at
                        // NewStartingIndex 3 land at positions 3 and 4.
                        for (var j = 0; j < args.NewItems.Count; j++)
                        {
                            var newChild = new NodeWrapper<T>(args.NewItems[j] as T, _source);
                            Children.Insert(i, newChild);
                            i++;
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        // Each removal shifts later wrappers down, so removing at the same index
                        // OldItems.Count times drops the whole run; two items from index 5 means
                        // RemoveAt(5) twice.
                        for (var j = 0; j < args.OldItems.Count; j++)
                        {
                            Children.RemoveAt(args.OldStartingIndex);
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        var i = args.NewStartingIndex;
                        for (var j = 0; j < args.NewItems.Count; j++)
                        {
                            Children[i] = new NodeWrapper<T>(args.NewItems[j] as T, _source);
                            i++;
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Move:
                    {
                        // Only single-item moves reorder the wrappers; other moves leave them
                        // unchanged and just reach the reload below.
                        if (args.NewItems.Count == 1 && args.OldItems.Count == 1)
                        {
                            var item = Children[args.OldStartingIndex];
                            Children.RemoveAt(args.OldStartingIndex);
                            Children.Insert(args.NewStartingIndex, item);
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    {	
						var asEnumerable = sender as IEnumerable<T>;
						var children = _children;
						// Wrappers are reused by node, so nodes that survive a reset keep their
						// wrappers and child bindings. Only new nodes get fresh wrappers, and the
						// list follows the sender's current order.
						var current = children.ToDictionary(child => child.Node);
						var newList = new List<NodeWrapper<T>>();
						foreach (var node in asEnumerable)
						{
							if (!current.ContainsKey(node))
							{
								var newChild = new NodeWrapper<T>(node, _source);
								newList.Add(newChild);
							}
							else
								newList.Add(current[node]);
						}
						_children = newList;
                        break;
                    }
            }

            // Runs after every action, handled or not, so the outline redraws from the patched
            // list.
            _source.ReloadTableData();
        }
    }
}
