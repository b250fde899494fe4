/*
 * Keeps a single-section NSCollectionView and a bound item sequence in step. Counts and cells come
 * from ItemsSource, and the view's selection index paths become SelectedObjects. Selection arrives
 * from two places, a key-value observer on selectionIndexPaths and the didSelectItemsAtIndexPaths
 * callback, and both go through OnSelectedIndexChanged. Every selection setter ends in the
 * SelectedObjects setter, which calls OnSelectionChanged only on a real change to reselect in the
 * view, raise events and run SelectionChangedCommand. INotifyCollectionChanged edits become
 * section-0 inserts, deletes or reloads, and subclasses build each cell in CreateViewAndBindItem.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AppKit;
using Foundation;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// The abstract base class for the collection data-sources on macOS. 
    /// 
    /// Usage:
    /// 1) Set the <see cref="ItemsSource"/> to an enumerable of your model items that will be displayed and selected from by the user
    /// Note: The ItemsSource supports INotifyCollectionChanged
    /// 
    /// 2) Set the <see cref="SelectedObjects"/> property to one or more of the items in the <see cref="ItemsSource"/>
    /// Note: Supports INotifyCollectionChanged
    /// 
    /// The CollectionView can set the SelectedObjects when a new item is selected and the SelectedObjects can also
    /// set the selection in the UI.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ABindableCollectionSource<T> : NSCollectionViewDataSource, IBindableCollection<T>, INotifyPropertyChanged, INSCollectionViewDelegate where T : class
    {
        #region Variables & Constructors

        /// <summary>
        /// Shared empty set, assigned to the view wherever its selection is cleared.
        /// </summary>
        public static readonly NSSet<NSIndexPath> EmptySet = new NSSet<NSIndexPath>();

        /// <summary>
        /// Positions in this sequence are the item numbers of section 0 in the view.
        /// </summary>
        IEnumerable<T> _itemsSource;
        /// <summary>
        /// Token for the selectionIndexPaths observation; disposing it in Dispose ends the
        /// callbacks.
        /// </summary>
        IDisposable _selectionObserver;
        /// <summary>
        /// Starts as an empty list so the selection getters and SequenceEqual checks never start
        /// from null.
        /// </summary>
        IList<T> _selectedObjects;
        protected NSCollectionView _collectionView = null;

        public ABindableCollectionSource(NSCollectionView collectionView)
        {
            _collectionView = collectionView;
            _selectedObjects = new List<T>();
            
            // The observer starts before any ItemsSource exists; until items arrive, selection
            // changes map to an empty list.
            AddCollectionViewSelectionIndexObserver();

            // Assigns the Mac platform services to the Xamarin.Forms Device on every construction.
            Device.PlatformServices = MacPlatformServices.Singleton;
        }

        #endregion

        #region CollectionView Selection Syncronizeation
        private void AddCollectionViewSelectionIndexObserver()
        {
            // Only the New option is requested, so the change carries the new selection set in
            // NewValue.
            _selectionObserver = _collectionView.AddObserver("selectionIndexPaths", NSKeyValueObservingOptions.New, (obj) =>
            {
                OnSelectedIndexChanged(obj.NewValue as NSSet);
            });
        }

        /// <summary>
        /// Converts index paths to item numbers, then to items. For example, paths for items 2 and
        /// 0 over five items give the items at those positions, in set enumeration order. Assigning
        /// SelectedObjects acts only if the list differs in content or order.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(NSSet pNewSelection)
        {
            SelectedObjects = ItemsAt(CreateIndexes(pNewSelection));
        }

        /// <summary>
        /// Negative or past-the-end indexes and a null ItemsSource yield no item rather than an
        /// exception, because ElementAtOrDefault returns null for a class type and nulls are
        /// skipped. Each lookup walks the sequence from its start.
        /// </summary>
        private List<T> ItemsAt(IEnumerable<int> pIndexes)
        {
            var items = new List<T>();
            foreach (var index in pIndexes)
            {
                var el = ItemsSource?.ElementAtOrDefault(index);
                if (el != null)
                    items.Add(el);
            }
            return items;
        }

        /// <summary>
        /// Delegate callback for a selection made in the view. The selection is read again from
        /// the view as a whole, so a multi-selection keeps its earlier items; a changed selection
        /// runs SelectionChangedCommand. Subclasses override it to react after the base records it.
        /// </summary>
        [Export("collectionView:didSelectItemsAtIndexPaths:")]
        public virtual void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
        {
            // The view's full current selection wins over the passed set, so a multi-selection
            // keeps all its items. The passed set is used only when the view or its
            // SelectionIndexPaths is null.
            OnSelectedIndexChanged(collectionView?.SelectionIndexPaths ?? indexPaths);
        }

        #endregion

        #region Memory Cleanup

        /// <summary>
        /// Stops the observation and unhooks from the bound collection before dropping the view, so
        /// later selection or collection changes no longer reach this source.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_selectionObserver != null)
            {
                _selectionObserver.Dispose();
                _selectionObserver = null;
            }

            // Removes the handler that the ItemsSource setter added.
            var boundSelectableCaller = _itemsSource as INotifyCollectionChanged;
            if (boundSelectableCaller != null)
                boundSelectableCaller.CollectionChanged -= OnBoundCollectionChanged;

            _collectionView = null;

            base.Dispose(disposing);

        }

        #endregion

        #region Bindable Properties

        /// <summary>
        /// This flag controls whether you want the collectionview to hard reload on each new <see cref="ItemsSource"/> property sets.
        /// 
        /// The default behavior is that the collection view reuses the same <see cref="ItemsSource" /> without reloading the view if
        /// the entire enumerable set is equal, i.e. each item is equal to the one in the collection.
        /// </summary>
        public bool ReloadOnAllItemsSourceSets { get; set; }
        /// <summary>
        /// Run from OnSelectionChanged with the SelectedObjects list as its parameter, and only
        /// when CanExecute returns true.
        /// </summary>
        public ICommand SelectionChangedCommand { get; set; }

        /// <summary>
        /// Rebuilt on every read by looking each selected item up in ItemsSource; items no longer
        /// in the source are left out.
        /// </summary>
        public List<int> SelectedIndexes
        {
            get
            {
                var result = new List<int>();
                // An empty selection or a null ItemsSource returns an empty list.
                if (SelectedObjects?.Count == 0 || ItemsSource == null)
                    return result;
                
                foreach (var item in SelectedObjects)
                {
                    var index = DataSourceHelper.IndexOf(ItemsSource, item);
                    if (index != -1)
                        result.Add(index);
                }
                return result;
            }
            set
            {
                // The same indexes in the same order make no change. Otherwise indexes map to
                // items and unusable ones are dropped: with items A, B, C, setting [2, 5] selects
                // only C.
                if (SelectedIndexes.SequenceEqual(value))
                    return;
                
                SelectedObjects = ItemsAt(value);
            }
        }
        /// <summary>
        /// Yields the first selected index, or -1 when nothing is selected.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return SelectedIndexes.Count == 0 ? -1 : SelectedIndexes.First();
            }
            set
            {
                // Setting -1 with no selection does nothing; with a selection, -1 maps to no item,
                // so the selection becomes empty.
                if (SelectedIndex.Equals(value))
                    return;

                var newIndexes = new List<int> { value };
                SelectedIndexes = newIndexes;
            }
        }
        public IList<T> SelectedObjects
        {
            get
            {
                return _selectedObjects;
            }
            set
            {
                // Null is taken as an empty selection.
                if (value == null)
                    value = new List<T>();
                // Equal items in the same order count as no change, so no events fire and the
                // command does not run. This also ends a round trip when the view reports back a
                // selection already held.
                if (_selectedObjects.SequenceEqual(value))
                    return;

                // The caller's list is kept by reference, so later edits to it alter the selection
                // without any notification.
                _selectedObjects = value;
                OnSelectionChanged();
            }
        }

        /// <summary>
        /// Gives the first selected item, or null when the selection is empty.
        /// </summary>
        public T SelectedObject
        {
            get
            {
                return SelectedObjects?.FirstOrDefault();
            }
            set
            {
                // Setting the item already first in the selection does nothing, even with more
                // items selected. Otherwise the selection becomes just this item, or empty for
                // null.
                if (SelectedObject?.Equals(value) ?? false)
                    return;

                if (value == null)
                {
                    SelectedObjects = new List<T>();
                    return;
                }
                var items = new List<T>();
                items.Add(value);

                SelectedObjects = items;
            }
        }
        public IEnumerable<T> ItemsSource
        {
            get
            {
                return _itemsSource;
            }
            set
            {
                // Reassigning the same reference skips the reload unless
                // ReloadOnAllItemsSourceSets is true.
                if (_itemsSource == value && !ReloadOnAllItemsSourceSets)
                    return;

                // The handler moves from the old collection to the new one, so only the current
                // source drives edits to the view.
                var boundSelectableCaller = _itemsSource as INotifyCollectionChanged;
                if (boundSelectableCaller != null)
                    boundSelectableCaller.CollectionChanged -= OnBoundCollectionChanged;

                _itemsSource = value;

                boundSelectableCaller = _itemsSource as INotifyCollectionChanged;

                if (boundSelectableCaller != null)
                    boundSelectableCaller.CollectionChanged += OnBoundCollectionChanged;

                // The view reloads before selection is reconciled, so the index paths chosen in
                // OnItemsSourceChanged refer to the new items.
                ReloadCollectionView();
                OnItemsSourceChanged();
            }
        }

        /// <summary>
        /// Virtual method that you should override to provide additional sync capabilities when a new ItemsSource is set for the collectionview.
        /// 
        /// The one we override for performs selection management between the ItemsSource & SelectedObject.
        /// </summary>
        protected virtual void OnItemsSourceChanged()
        {
            // A null source clears both the view's selection and SelectedObjects.
            if (ItemsSource == null)
            {
                _collectionView.SelectionIndexPaths = EmptySet;
                SelectedObjects = new List<T>();
                return;
            }

            var indexes = new List<int>();
            foreach (var selectedObject in SelectedObjects)
            {
                var index = DataSourceHelper.IndexOf(ItemsSource, selectedObject);
                if (index != -1)
                    indexes.Add(index);
            }

            // If any held item is still present, OnSelectionChanged reselects the surviving items
            // at their new positions and raises the events again. Missing items stay in
            // SelectedObjects but are absent from SelectedIndexes.
            if (indexes.Count != 0)
            {
                OnSelectionChanged();
                return;
            }
            
            // When no held item is in the new source, only the view's selection is cleared;
            // SelectedObjects stays as it was and no events fire.
            _collectionView.SelectionIndexPaths = EmptySet;
        }

        #endregion

        #region Item Collection Changed

        /// <summary>
        /// Each edit becomes section-0 index paths built from the event's starting index and item
        /// count. For example, adding two items at index 3 inserts items 3 and 4.
        /// </summary>
        void OnBoundCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var indexes = CreateIndexPathSet(args.NewStartingIndex, args.NewItems.Count);
                    _collectionView.InsertItems(indexes);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var toDeleteIndexes = CreateIndexPathSet(args.OldStartingIndex, args.OldItems.Count);
                    _collectionView.DeleteItems(toDeleteIndexes);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // A move is sent as a delete at the old positions plus an insert at the new
                    // ones inside one batch update, so the view applies them together; the
                    // completion handler does nothing.
                    _collectionView.PerformBatchUpdates(() =>
                    {
                        var movedFromIndexes = CreateIndexPathSet(args.OldStartingIndex, args.OldItems.Count);
                        _collectionView.DeleteItems(movedFromIndexes);
                        var movedToIndexes = CreateIndexPathSet(args.NewStartingIndex, args.NewItems.Count);
                        _collectionView.InsertItems(movedToIndexes);
                    }, (ok) =>
                    {

                    });
                    break;
                // Cells at the replaced positions are reloaded in place.
                case NotifyCollectionChangedAction.Replace:
                    var replaceIndexes = CreateIndexPathSet(args.OldStartingIndex, args.OldItems.Count);
                    _collectionView.ReloadItems(replaceIndexes);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ReloadCollectionView();
                    break;
            }
        }

        protected virtual void ReloadCollectionView()
        {
            _collectionView.ReloadData();
        }

        #endregion

        #region NSIndexPath Helpers

        /// <summary>
        /// Builds paths for consecutive items in section 0: index 2 with count 3 gives items 2, 3
        /// and 4, and a count of zero gives an empty set.
        /// </summary>
        protected static NSSet<NSIndexPath> CreateIndexPathSet(int index, int count)
        {
            return new NSSet<NSIndexPath>(Enumerable.Range(index, count).ToArray()
                                       .Select(i => NSIndexPath.FromItemSection(i, 0)).ToArray());
        }

        /// <summary>
        /// Builds a path set from arbitrary item numbers in section 0; used to push SelectedIndexes
        /// to the view.
        /// </summary>
        protected static NSSet<NSIndexPath> CreateIndexPathSets(List<int> index)
        {
            var mutable = new NSMutableSet<NSIndexPath>();
            IEnumerable<NSIndexPath> path = index.Select((int idx) => NSIndexPath.FromItemSection(idx, 0));
            mutable.AddObjects(path.ToArray());
            return new NSSet<NSIndexPath>(mutable);
        }

        /// <summary>
        /// Reads only the item part of each path and ignores the section; the order follows the
        /// set's enumeration.
        /// </summary>
        protected static List<int> CreateIndexes(NSSet selectionSet)
        {
            List<int> indexes = new List<int>();
            foreach (NSIndexPath item in selectionSet)
            {
                indexes.Add((int)(item as NSIndexPath).Item);
            }
            return indexes;
        }
        #endregion

        #region Implement Datasource Protocol

        /// <summary>
        /// Counts ItemsSource on every call, so the view always sees its current size.
        /// </summary>
        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            return ItemsSource == null ? 0 : ItemsSource.Count();
        }

        /// <summary>
        /// A single section matches the section 0 used in every index path built here.
        /// </summary>
        public override nint GetNumberOfSections(NSCollectionView collectionView)
        {
            return 1;
        }

        /// <summary>
        /// ElementAt walks the sequence to the requested position, and the subclass then makes and
        /// binds the cell.
        /// </summary>
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            if (ItemsSource == null)
                return null;

            var item = ItemsSource.ElementAt((int)indexPath.Item);
            return CreateViewAndBindItem(item, collectionView, indexPath);
        }
        #endregion

        /// <summary>
        /// The cell that the subclass returns goes straight back to the view.
        /// </summary>
        protected abstract NSCollectionViewItem CreateViewAndBindItem(T pItem, NSCollectionView collectionView, NSIndexPath indexPath);

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Sync

        /// <summary>
        /// Runs after SelectedObjects changes, or after a new source in which some selection
        /// survives. It pushes the selection to the view, raises events for all four selection
        /// properties, then runs the command.
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
            SyncUIWithSelection();

            // Notify Selection Changed
            RaisePropertyChanged("SelectedIndex");
            RaisePropertyChanged("SelectedIndexes");
            RaisePropertyChanged("SelectedObject");
            RaisePropertyChanged("SelectedObjects");


            // CanExecute and Execute receive the same list.
            if (SelectionChangedCommand != null && SelectionChangedCommand.CanExecute(SelectedObjects))
                SelectionChangedCommand.Execute(SelectedObjects);
        }



        void SyncUIWithSelection()
        {
            // Select rows in UI
            var paths = CreateIndexPathSets(SelectedIndexes);
            // Replaces the view's entire selection with the current SelectedIndexes.
            _collectionView.SelectionIndexPaths = paths;
        }
        #endregion
    }
}
