/*
 * Connects a bindable IEnumerable<T> to an NSCollectionView that has one section. The view asks
 * for counts and items, which are looked up by position in ItemsSource and turned into views by
 * the subclass's CreateViewAndBindItem. Setting ItemsSource moves the CollectionChanged
 * subscription to the new collection and reloads. Later collection changes become inserts, deletes
 * or reloads run through PerformBatchUpdates. Selection goes both ways: a key-value observer on
 * selectionIndexPaths calls ItemsSelected, which sets SelectedObject and runs
 * SelectionChangedCommand, and setting SelectedObject pushes the matching index back into the
 * view.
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
	public abstract class ABindableCollectionSource<T> : NSCollectionViewDataSource, IBindableCollection<T>, INSCollectionViewDelegate
    {
		private T                                    _selectedObject;
		private IEnumerable<T>                       _itemsSource;
		/// <summary>
		/// The collection currently subscribed to, kept so its handler can be detached when
		/// ItemsSource is replaced or on Dispose.
		/// </summary>
		private INotifyCollectionChanged             _modelNotifyPropertyChangedSubscription;
		/// <summary>
		/// Token returned by AddObserver; disposing it stops the selectionIndexPaths callbacks.
		/// </summary>
		private IDisposable                   _selectionObserver;
		protected NSCollectionView           _collectionView;

		public event          PropertyChangedEventHandler PropertyChanged;

		public ABindableCollectionSource(NSCollectionView collectionView)
        {
			_collectionView = collectionView;
			// The observer is registered here, so selection changes reach ItemsSelected from the
			// moment the source exists.
			AddCollectionViewSelectionIndexObserver();
			// Tell Forms to render on the Mac.
			Device.PlatformServices = MacPlatformServices.Singleton;
		}

		private void AddCollectionViewSelectionIndexObserver()
		{
			// NSKeyValueObservingOptions.New makes obj.NewValue carry the new selection; a value
			// that is not an NSSet is ignored.
			_selectionObserver = _collectionView.AddObserver("selectionIndexPaths", Foundation.NSKeyValueObservingOptions.New, obj =>
			{
				if (obj.NewValue is NSSet indexPaths)
				{
                    ItemsSelected(_collectionView, indexPaths);
				}
			});
		}

		protected override void Dispose(bool disposing)
		{
			// Dispose the observer here, else it hangs around and causes a memory leak.
			if (_selectionObserver != null)
			{
				_selectionObserver.Dispose();
				_selectionObserver = null;
			}
			// Detaching the handler stops the bound collection from keeping a reference to this
			// disposed source.
			if (_modelNotifyPropertyChangedSubscription != null)
			{
				_modelNotifyPropertyChangedSubscription.CollectionChanged -= OnBoundCollectionChanged;
				_modelNotifyPropertyChangedSubscription = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// When true, assigning the same instance to ItemsSource still resubscribes and reloads
		/// instead of returning early.
		/// </summary>
		public bool ReloadOnAllItemsSourceSets { get; set; }

      
        public ICommand SelectionChangedCommand { get; set; }

		public T SelectedObject
		{
			get => _selectedObject;
			set
			{
				// Reference comparison: an equal but distinct object counts as a change, while
				// setting the same instance again does nothing, which stops the setter and
				// ItemsSelected from calling each other.
				if (!ReferenceEquals(_selectedObject, value))
				{
					_selectedObject = value;

					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedObject)));

					// A missing object or source gives -1, which clears the selection.
					var index = ItemsSource?.ToList().IndexOf(_selectedObject) ?? -1;
					if (index < 0)
					{
						_collectionView.SelectionIndexes = new NSIndexSet();
						return;
					}
					var position = (nuint) index;
					// An empty selection reports NSNotFound as FirstIndex, which never equals a
					// valid position, so an empty view is always updated.
					var currentIndex = _collectionView.SelectionIndexes.FirstIndex;

					if (position != currentIndex)
					{
						// Replaces the whole selection with one index, so a multiple selection
						// collapses to the new item.
						var indexSet = new NSIndexSet(position);
						_collectionView.SelectionIndexes = indexSet;
					}
				}
			}
		}

		public IEnumerable<T> ItemsSource
		{
			get => _itemsSource;
			set
			{
				// Some objects are re-used but recreated, so this check will allow forcing a reload
				if (ReferenceEquals(_itemsSource, value) && !ReloadOnAllItemsSourceSets)
				{
					return;
				}

				// The old collection is detached first so it no longer drives this view after the
				// swap.
				if (_modelNotifyPropertyChangedSubscription != null)
				{
					_modelNotifyPropertyChangedSubscription.CollectionChanged -= OnBoundCollectionChanged;
                    _modelNotifyPropertyChangedSubscription = null;
				}

				_itemsSource = value;

				// Only sources that raise CollectionChanged get incremental updates; others show
				// changes only when ItemsSource is assigned again.
				if (_itemsSource is INotifyCollectionChanged model)
				{
					model.CollectionChanged += OnBoundCollectionChanged;
				    _modelNotifyPropertyChangedSubscription = model;
				}

				// Runs for a null source as well, after which GetNumberofItems reports 0.
				ReloadCollectionView();
			}
		}

		private void OnBoundCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
            // Starts as a no-op, so an action with no case below still runs an empty batch.
            var batchUpdateAction = new Action(() => { });

		    switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
					{
                        batchUpdateAction = () =>
                        {
                            // For example, NewStartingIndex 2 with 3 new items inserts index paths
                            // 2, 3 and 4 in section 0.
                            var nsIndexSet = CreateNSIndexSet(args.NewStartingIndex, args.NewItems.Count);
                            _collectionView.InsertItems(nsIndexSet);
						};
						break;
				    }
				case NotifyCollectionChangedAction.Move:
                    {
                        batchUpdateAction = () =>
                        {
                            // A move is shown as a delete of the old range followed by an insert
                            // of the new range in the same batch.
                            var removeNSIndexSet = CreateNSIndexSet(args.OldStartingIndex, args.OldItems.Count);
                            _collectionView.DeleteItems(removeNSIndexSet);

                            var insertNSIndexSet = CreateNSIndexSet(args.NewStartingIndex, args.NewItems.Count);
                            _collectionView.InsertItems(insertNSIndexSet);
                        };
				        break;
				    }
				case NotifyCollectionChangedAction.Remove:
					{
						// Removal is applied directly and returns, so it skips
						// PerformBatchUpdates.
						var nsIndexSet = CreateNSIndexSet(args.OldStartingIndex, args.OldItems.Count);
						_collectionView.DeleteItems(nsIndexSet);
						return;
					}
				case NotifyCollectionChangedAction.Replace:
					{
                        batchUpdateAction = () =>
                        {
                            var nsIndexSet = CreateNSIndexSet(args.OldStartingIndex, args.OldItems.Count);
                            // Replace keeps the count and reloads the old range in place.
                            _collectionView.ReloadItems(nsIndexSet);
						};
				        break;
				    }
				case NotifyCollectionChangedAction.Reset:
					{
                        batchUpdateAction = () =>
                        {
                            ReloadCollectionView();
						};
						break;
					}
			}

            _collectionView.PerformBatchUpdates(batchUpdateAction, updateSuccessful => {});
		}
		
		/// <summary>
		/// Called from GetItem for each item the view requests, with the object already resolved
		/// from ItemsSource.
		/// </summary>
		protected abstract NSCollectionViewItem CreateViewAndBindItem(T pItem, NSCollectionView collectionView, NSIndexPath indexPath);

		protected virtual void ReloadCollectionView()
		{
            _collectionView.ReloadData();
		}

	    /// <summary>
	    /// Builds index paths start to start+count-1 in section 0; (5, 2) gives [0,5] and [0,6],
	    /// count 0 gives an empty set, and a negative count makes Enumerable.Range throw.
	    /// </summary>
	    protected static NSSet<NSIndexPath> CreateNSIndexSet(int startingPosition, int count)
	    {
	        var indexPathDict = Enumerable.Range(startingPosition, count).ToArray();
	        var indexPaths = indexPathDict
	            .Select(index => NSIndexPath.FromItemSection(index, 0))
	            .ToArray();

	        return new NSSet<NSIndexPath>(indexPaths);
	    }
		
		/// <summary>
		/// The Export lets the view call this as its delegate, and the selection observer calls it
		/// as well.
		/// </summary>
		[Export("collectionView:didSelectItemsAtIndexPaths:")]
		public virtual void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
		{
            var selectedObjectIndex = -1;

            // For some reason when the setter sets the selected index on mac it returns an nsnumber index, when the event index is an indexpath, not sure why. 
	        var nSIndexPath = indexPaths.FirstOrDefault() as NSIndexPath;
	        if (nSIndexPath == null)
	        {
	            var number = indexPaths.FirstOrDefault() as NSNumber;
	            selectedObjectIndex = number?.Int32Value ?? -1;
	        }
            else
            {
                selectedObjectIndex = (int) nSIndexPath.Item;
            }

            // if the selectedObjectIndex is -1 we can conclude that our index is not in the NSIndexPath; otherwise it is.
            if (IsValidSelectedObjectIndex(selectedObjectIndex))
            {
                // ElementAt walks the enumerable up to the index on each selection.
                var selectedObject = ItemsSource.ElementAt(selectedObjectIndex);
                SelectedObject = selectedObject;
            }

            // Attempt to execute command
            var command = SelectionChangedCommand;

            // The command runs even when the index was invalid, and then it receives the unchanged
            // previous SelectedObject.
            if (command == null)
            {
                return;
            }

            if (command.CanExecute(SelectedObject))
            {
                command.Execute(SelectedObject);
            }
		}
		
        /// <summary>
        /// True for 0 to Count-1; Count() enumerates the source and expects ItemsSource to be
        /// non-null.
        /// </summary>
        private bool IsValidSelectedObjectIndex(int selectedObjectIndex)
        {
            return selectedObjectIndex > -1 && selectedObjectIndex < ItemsSource.Count();
        }

		/// <summary>
		/// The section argument is ignored because GetNumberOfSections always returns 1.
		/// </summary>
		public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
		{
			return ItemsSource == null ? 0 : ItemsSource.Count();
		}

		public override nint GetNumberOfSections(NSCollectionView collectionView)
		{
			return 1;
		}

		public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
		{
			if (ItemsSource == null)
			{
				return null;
			}
			// The item index is resolved by position with ElementAt on each request.
			var itemsSource = ItemsSource.ElementAt((int) indexPath.Item);
			return CreateViewAndBindItem(itemsSource, collectionView, indexPath);
		}
	}
}
