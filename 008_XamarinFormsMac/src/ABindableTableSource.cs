using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using AppKit;
using Foundation;

namespace Xamarin.Forms.Mac
{
	/// <summary>
	/// Provides a bindable source of items for a Mac <see cref="NSTableView"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This clase also supports two way binding between items selected in the
	/// <see cref="NSTableView"/> and
	/// </para>
	/// </remarks>
	public abstract class ABindableTableSource<T> : NSTableViewSource, IBindableCollection<T>, INotifyPropertyChanged
	{
		private IEnumerable<T> _itemsSource;
		private IList<T> _selectedObjects;

		private NSTableView _tableView;

		protected ABindableTableSource(NSTableView tableView)
		{
			// Binding code needs platform services before any binding is created, so every entry
			// point sets them; the singleton makes repeated assignment harmless.
			Device.PlatformServices = MacPlatformServices.Singleton;
			_tableView = tableView;
		}

		/// <summary>
		/// Flag that controls whether it is necesssary to reload the table when all items source are reset.
		/// </summary>
		/// <value><c>true</c> if reload on all item source sets; otherwise, <c>false</c>.</value>
		public bool ReloadOnAllItemsSourceSets 
		{ 
			get; 
			set;
		}

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		/// <remarks>
		/// This event exists so that this source can support two-way binding in the
		/// way xamarin forms is expecting this class to support. 
		/// </remarks>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Returns the first selected object.
		/// </summary>
		/// <values>The selected object.</values>
		public T SelectedObject
		{
			get { return SelectedObjects != null ? SelectedObjects.FirstOrDefault() : default(T); }
			// Comparison is by reference through object casts, so an equal but distinct value
			// still replaces the selection with a one item list.
			set { if ((object)SelectedObject != (object)value) SelectedObjects = new List<T> { value }; }
		}

		public IList<T> SelectedObjects
		{
			get { return _selectedObjects; }
			set
			{
				// Reference check only: assigning a new list with the same contents still raises
				// change notifications and runs the selection command.
				if (_selectedObjects == value)
					return;

				_selectedObjects = value;
				OnSelectedObjectsChanged();
			}
		}

		/// <summary>
		/// The items to be included in this source of data for this
		/// </summary>
		/// <value>The items source.</value>
		public virtual IEnumerable<T> ItemsSource
		{
			get { return _itemsSource; }
			set
			{
				// With ReloadOnAllItemsSourceSets set, assigning the same instance still reloads
				// the table and re-prunes the selection.
				if (_itemsSource == value && !this.ReloadOnAllItemsSourceSets)
					return;

				// Unhook the old collection before swapping so it cannot keep driving this table
				// after replacement.
				var currentItems = _itemsSource as INotifyCollectionChanged;
				if (currentItems != null)
					currentItems.CollectionChanged -= OnItemsSourceCollectionChanged;

				_itemsSource = value;
				// Runs before subscribing to the new collection, so the reload and selection
				// pruning see the new items without a collection event arriving mid-way.
				OnItemsSourceChanged();

				var collection = _itemsSource as INotifyCollectionChanged;
				if (collection != null)
					collection.CollectionChanged += OnItemsSourceCollectionChanged;
			}
		}

		/// <summary>
		/// Returns the number of rows for the <see cref="NSTableView"/> that is using this 
		/// source of data.
		/// </summary>
		/// <remarks>
		/// This implementation uses `Count` as defined in <see cref="Enumerable" /> to compute the
		/// number of results.
		/// </remarks>
		/// <returns>The row count.</returns>
		/// <param name="tableView">Table view that needs the count of the number of items.</param>
		public override nint GetRowCount(NSTableView tableView)
		{
			// Count() enumerates the whole source on every call for sources that are not
			// collections, and the table asks often.
			return ItemsSource?.Count() ?? 0;
		}

		/// <summary>
		/// Provides the view for the item at the <paramref name="row"/> of the <see cref="NSTableView"/>.
		/// </summary>
		/// <description>
		/// If <see cref="ItemsSource"/> is <c>null</c> this method returns <c>null</c> without calling
		/// <see cref="CreateViewAndBindItem(T, NSTableView, NSTableColumn, nint)"/>.
		/// The <paramref name="row"/> is used to look up the item in <see cref="ItemsSource"/>.
		/// This represents the object to be passed to <see cref="CreateViewAndBindItem(T, NSTableView, NSTableColumn, nint)"/>. 
		/// </description>
		/// <param name="tableView">Table view that needs the view of the specified item.</param>
		/// <param name="tableColumn">The <see cref="NSTableColumn"/> for which view is required.
		/// </param>
		/// <param name="row">Row of the item that is needed.</param>
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			if (ItemsSource == null)
				return null;

			// ElementAt walks non-list sources from the start, so each row lookup costs O(row) for
			// them.
			var item = ItemsSource.ElementAt((int)row);
			return CreateViewAndBindItem(item, tableView, tableColumn, row);
		}

		/// <summary>
		/// Returns a <see cref="ICommand"/> object compatible with Xamarin Forms Commanding API which
		/// will be guaranteed to be executed any time and change in the selection of objects in this
		/// <see cref="ABindableTableSource{T}.ItemsSource"/> changes.
		/// </summary>
		/// <value>An <see cref="ICommand"/> to be executed after selections change.</value>
		public ICommand SelectionChangedCommand { get; set; }

		/// <summary>
		/// Returns the <see cref="NSView"/> to be used for the <see cref="NSTableView"/> for the
		/// specified <paramref name="pItem"/> and at the specified <paramref name="row"/>.
		/// </summary>
		/// <description>
		/// Subclasses providing a wrapper around a concrete implementation of this class must
		/// perform any bindings on <paramref name="pItem"/> to the returned <see cref="NSView"/>
		/// at the point this method get called.
		/// </description>
		/// <returns>The view to be used for the item renderer at the specifiedrow.</returns>
		/// <param name="pItem">The item from which bindings are to be taken.</param>
		/// <param name="tableView">Table view that needs the view of the specified item.</param>
		/// <param name="tableColumn">The <see cref="NSTableColumn"/> for which view is required.</param>
		/// <param name="row">The row at which this method is being called.</param>
		protected abstract NSView CreateViewAndBindItem(T pItem, NSTableView tableView, NSTableColumn tableColumn, nint row);

		/// <summary>
		/// Method called whenever the selection is changed in the underlying table view.
		/// </summary>
		/// <remarks>
		/// This method updates <see cref="SelectedObjects"/> from the rows selected in the
		/// underlying table view.
		/// </remarks>
		/// <param name="notification"><see cref="NSNotification"/>.</param>
		public override void SelectionDidChange(NSNotification notification)
		{
			// SelectedRows reflects the table, so this reads the view back into SelectedObjects; a
			// null notification is accepted because only the table field is used.
			var indices = this._tableView.SelectedRows;
			var items = ItemsSource?.ToList() ?? new List<T>();

			if (items.Count <= 0)
				SelectedObjects = new List<T>();
			else
			{
				// Indexes beyond the item list become default(T) rather than throwing.
				SelectedObjects = indices.Select(ix => items.ElementAtOrDefault((int)ix)).ToList();
			}
		}

		/// <summary>
		/// Helper method for providing an <see cref="NSIndexSet"/> with the specified values from
		/// <paramref name="startingPosition"/> to <paramref name="count"/>.
		/// </summary>
		/// <returns>The <see cref="NSIndexSet"/> with the specified position and count values.</returns>
		/// <param name="startingPosition">Starting index of the range to be set in the set.</param>
		/// <param name="count">The number of objects to be included in this set.</param>
		protected static NSIndexSet CreateNSIndexSet(int startingPosition, int count)
		{
			// Example: start 3 and count 2 give the set {3, 4}; a negative count throws.
			return NSIndexSet.FromArray(Enumerable.Range(startingPosition, count).ToArray());
		}

		/// <summary>
		/// Method called when all the items source has been modified. 
		/// </summary>
		/// <description>
		/// See <see cref="ABindableTableSource{T}.ReloadOnAllItemsSourceSets"/>
		/// for more details about how this works.
		/// </description>
		protected virtual void OnItemsSourceChanged()
		{
			RaisePropertyChanged(nameof(ItemsSource));
			_tableView.ReloadData();
			// Selected objects no longer present in the new source are dropped; with a null
			// selection the result stays null.
			var seenObjects = new HashSet<T>(ItemsSource ?? Enumerable.Empty<T>());
			SelectedObjects = SelectedObjects?.Where(seenObjects.Contains).ToList();
		}

		/// <summary>
		/// Method called when the underlying source items provides <see cref="INotifyCollectionChanged"/>
		/// and the source changes in some way as reported by <see cref="NotifyCollectionChangedEventArgs"/>.
		/// </summary>
		/// <param name="sender">The object along with instance which is sending the notification.</param>
		/// <param name="args">The <see cref="NotifyCollectionChangedEventArgs"/> which describes the event.</param>
		protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
		{
			// We need to handle all these cases specially and animate change per
			// https://developer.apple.com/library/mac/documentation/Cocoa/Conceptual/TableView/WorkingwithRows/WorkingwithRows.html#//apple_ref/doc/uid/10000026i-CH4-SW1
			TryDoAnimatedChange(args);

			// Runs after the row update so selection indexes are computed against the table's new
			// row layout.
			SyncSelectedObjectsToView();
		}

		/// <summary>
		/// Method to be called by implementations of <see cref="ItemsSource"/> when
		/// the selected items has changed to ensure that the table view also gets updated
		/// accordingly.
		/// </summary>
		/// <description>
		/// Subclass implementations that override this method are responsible for managing the
		/// state of their underlying <see cref="NSTableView"/> to reflect the updated values set as
		/// part of <see cref="SelectedObject"/> or <see cref="SelectedObjects"/>.
		/// </description>
		protected virtual void OnSelectedObjectsChanged()
		{
			RaisePropertyChanged(nameof(SelectedObject));
			RaisePropertyChanged(nameof(SelectedObjects));

			// Pushes the new selection into the table before the command runs, so the command sees
			// a table that already matches.
			SyncSelectedObjectsToView();

			var command = SelectionChangedCommand;
			// The command receives the whole list, which may be null or empty.
			if (command != null && command.CanExecute(SelectedObjects))
				command.Execute(SelectedObjects);
		}

		/// <summary>
		/// Helper method to detect whether animating table view changes are possible.
		/// </summary>
		/// <returns><c>true</c>, if do animated change was attempted, <c>false</c> otherwise.</returns>
		/// <param name="args">Arguments.</param>
		protected bool TryDoAnimatedChange(NotifyCollectionChangedEventArgs args)
		{
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Add:
					_tableView.BeginUpdates();
					var indexSetForAdds = CreateNSIndexSet(args.NewStartingIndex, args.NewItems.Count);
					_tableView.InsertRows(indexSetForAdds, NSTableViewAnimation.Fade);
					_tableView.EndUpdates();
					return true;
				case NotifyCollectionChangedAction.Remove:
					_tableView.BeginUpdates();
					var indexSetsForRemoves = CreateNSIndexSet(args.OldStartingIndex, args.OldItems.Count);
					_tableView.RemoveRows(indexSetsForRemoves, NSTableViewAnimation.Fade);
					_tableView.EndUpdates();
					return true;
				case NotifyCollectionChangedAction.Move:
					// Only a single item move is animated; otherwise false is returned and the
					// table is left untouched, relying on the later selection sync.
					if (args.NewItems.Count != 1 && args.OldItems.Count != 1)
						return false;

					_tableView.BeginUpdates();
					_tableView.MoveRow(args.OldStartingIndex, args.NewStartingIndex);
					_tableView.EndUpdates();
					return true;
				case NotifyCollectionChangedAction.Reset:
					_tableView.ReloadData();
					return true;
				case NotifyCollectionChangedAction.Replace:
					var indexSetToBeReplaced = CreateNSIndexSet(args.OldStartingIndex, args.OldItems.Count);
					// Reloads every column of the replaced rows; example, a replace at index 2 in
					// a 3 column table reloads row 2, columns 0 to 2.
					var allColumns = CreateNSIndexSet(0, (int)this._tableView.ColumnCount);
					_tableView.ReloadData(indexSetToBeReplaced, allColumns);

					// A replaced selected row holds a different object now, so the selection is
					// re-read from the table to keep SelectedObjects current.
					if (args.OldStartingIndex == _tableView.SelectedRow)
						SelectionDidChange(null);
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Helper method used throughout this class to raise property change notification 
		/// required for this class to work with Xamarin Forms bindings.
		/// </summary>
		/// <param name="propertyName">Property that has changed names.</param>
		protected void RaisePropertyChanged([CallerMemberName]string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		}

		#region NSObject Overrrides

		/// <summary>
		/// Disposes this class and cleans up all resources (managed and native alike) 
		/// that are in use by this instance of <see cref="NSTableViewSource"/>.
		/// </summary>
		/// <param name="disposing"><c>true</c> when called from <see cref="Dispose()"/>, the finalizer of inheriting
		/// classes must pass <c>false</c></param>
		protected override void Dispose(bool disposing)
		{
			// Clearing the table first means any later collection event would hit a null table, so
			// the unsubscribe below must not be skipped.
			_tableView = null;

			var source = _itemsSource as INotifyCollectionChanged;
			if (source != null)
				source.CollectionChanged -= OnItemsSourceCollectionChanged;

			base.Dispose(disposing);
		}

		#endregion

		private void OnSelectedRowIndexesChanged(NSIndexSet selectedRowIndexes)
		{
			var items = ItemsSource?.ToList() ?? new List<T>();

			if (items.Count <= 0)
				SelectedObjects = new List<T>();
			else
				SelectedObjects = selectedRowIndexes.Select(ix => items.ElementAtOrDefault((int)ix)).ToList();
		}

		private void SyncSelectedObjectsToView()
		{
			// Copies are taken so the lookup below works on stable lists during the update.
			var selected = SelectedObjects?.ToList() ?? new List<T>();
			var items = ItemsSource?.ToList() ?? new List<T>();

			if (selected.Count <= 0 || items.Count <= 0)
				_tableView.DeselectAll(this);
			else
			{
				// Selected objects not found in the items are skipped rather than mapped to -1.
				var indexes = selected
					.Select(x => items.IndexOf(x))
					.Where(ix => ix != -1)
					.ToArray();

				// false replaces the existing table selection instead of extending it.
				_tableView.SelectRows(NSIndexSet.FromArray(indexes), false);
			}
		}
	}
}
