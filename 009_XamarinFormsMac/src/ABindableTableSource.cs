/*
 * Adapts an enumerable of T to an AppKit table view. The table asks GetRowCount and GetViewForItem
 * for its rows, and subclasses build each row's view in CreateViewAndBindItem. Assigning
 * ItemsSource moves the collection-change subscription to the new source and reloads the table.
 * Later change notifications become row inserts, removals, moves or reloads through
 * TryDoAnimatedChange. Selection flows both ways: a user selection sets SelectedObject and runs
 * SelectionChangedCommand, while setting SelectedObject in code raises PropertyChanged and moves
 * the table's selected row.
 */
using System;
using System.Windows.Input;
using AppKit;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Foundation;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// The table view given to the constructor is the one reloaded and updated. The table view
    /// argument of the overrides is only handed on, in GetViewForItem, to the subclass.
    /// </summary>
    public abstract class ABindableTableSource<T> : NSTableViewSource, IBindableCollection<T>, INotifyPropertyChanged
    {

        private IEnumerable<T> _itemsSource;
        /// <summary>
        /// Holds the same collection as _itemsSource when that collection raises change
        /// notifications, so the handler can be detached when the source is replaced. It is null
        /// otherwise.
        /// </summary>
        private INotifyCollectionChanged _subscription;
        private NSTableView _tableView;
        private T _selectedObject;
        public ABindableTableSource (NSTableView tableView)
        {
            // Installs the Mac platform services as Device.PlatformServices, assigning them again
            // each time a table source is built.
            Device.PlatformServices = MacPlatformServices.Singleton;
            _tableView = tableView;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override nint GetRowCount (NSTableView tableView)
        {
            // With no source the table has zero rows, and GetViewForItem is then not asked for
            // any.
            return ItemsSource == null ? 0 : ItemsSource.Count ();
        }

        public T SelectedObject {
            get {
                return _selectedObject;
            }

            set {
                // find index
                if (!ReferenceEquals (_selectedObject, value)) {
                    _selectedObject = value;
                    // Raise PropertyChanged event
                    if (PropertyChanged != null)
                        PropertyChanged (this, new PropertyChangedEventArgs ("SelectedObject"));

                    // IndexOf gives -1 when the value is not in ItemsSource (null included), and
                    // SelectRow is then called with -1. A null ItemsSource also gives -1.
                    var index = ItemsSource == null ? -1 : ItemsSource.ToList ().IndexOf (_selectedObject);
                    // Comparing with the current row avoids calling SelectRow again when the
                    // change came from SelectionDidChange, where the row is already selected.
                    // Passing false replaces the selection rather than extending it.
                    if (index != _tableView.SelectedRow) {
                        _tableView.SelectRow (index, false);
                    }
                }

            }
        }

        public virtual IEnumerable<T> ItemsSource {
            get {
                return _itemsSource;
            }

            set {
                // Setting the same collection again is ignored unless ReloadOnAllItemsSourceSets
                // is true. In that case the subscription is rebuilt and the table reloaded.
                if (ReferenceEquals (_itemsSource, value) && !ReloadOnAllItemsSourceSets) {
                    return;
                }
                // Detaches from the previous collection first, so its later changes no longer
                // reach this table.
                if (_subscription != null) {
                    _subscription.CollectionChanged -= CollectionChangedOnCollectionChanged;
                    _subscription = null;
                }

                _itemsSource = value;

                var subscription = _itemsSource as INotifyCollectionChanged;
                if (subscription != null) {
                    subscription.CollectionChanged += CollectionChangedOnCollectionChanged;
                    _subscription = subscription;
                }


                // Every accepted set does a full reload, including a set to null, which leaves
                // zero rows.
                ReloadTableData ();
            }
        }

        void ReloadTableData ()
        {
            _tableView.ReloadData ();
        }

        public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
        {

            if (ItemsSource == null)
                return null;


            // The row index is used as the position in the enumerable, so it must be below the
            // count GetRowCount reported.
            var item = ItemsSource.ElementAt ((int)row);

            var cell = CreateViewAndBindItem (item, tableView, tableColumn, row);

            return cell;
        }

        protected abstract NSView CreateViewAndBindItem (T pItem, NSTableView tableView, NSTableColumn tableColumn, nint row);

        /// <summary>
        /// Virtual so subclasses can handle notifications differently. The bool from
        /// TryDoAnimatedChange is not used here.
        /// </summary>
        protected virtual void CollectionChangedOnCollectionChanged (object sender, NotifyCollectionChangedEventArgs args)
        {
            TryDoAnimatedChange (args);
        }

        /// <summary>
        /// Builds a contiguous index set. For example, startingPosition 3 and count 2 give indexes
        /// 3 and 4, and count 0 gives an empty set.
        /// </summary>
        protected static NSIndexSet CreateNSIndexSet (int startingPosition, int count)
        {
            return NSIndexSet.FromArray (Enumerable.Range (startingPosition, count).ToArray ());
        }


        public ICommand SelectionChangedCommand {
            get;
            set;
        }

        /// <summary>
        /// When true, every ItemsSource set rebuilds the subscription and reloads the table, even
        /// when the same reference is assigned again.
        /// </summary>
        public bool ReloadOnAllItemsSourceSets {
            get;
            set;
        }

        public override void SelectionDidChange (NSNotification notification)
        {
            // Determine if the object is null before proceeding
            var row = _tableView.SelectedRow;
            // A negative row means nothing is selected. SelectedObject then keeps its previous
            // value and the command is not run.
            if (row < 0)
                return;

            // Set value
            var item = ItemsSource.ElementAt ((int)row);
            // Setting the property raises PropertyChanged. Because the table already shows this
            // row, SelectRow is not called again.
            SelectedObject = item;

            // Call the command if available
            var command = SelectionChangedCommand;
            if (command == null)
                return;
            // The command runs only when it accepts the selected item as its parameter.
            if (!command.CanExecute (item))
                return;
            command.Execute (item);


        }


        /// <summary>
        /// Maps one collection-change notification onto the table and returns true when it was
        /// applied. Inserts, removals and moves are wrapped in BeginUpdates and EndUpdates, so the
        /// table treats each one as a single batch.
        /// </summary>
        protected bool TryDoAnimatedChange (NotifyCollectionChangedEventArgs args)
        {


            switch (args.Action) {
            case NotifyCollectionChangedAction.Add:
                _tableView.BeginUpdates ();

                // For example, two items added at index 5 insert rows 5 and 6 with a fade. The
                // views for those rows then come from GetViewForItem.
                var indexSetForAdds = CreateNSIndexSet (args.NewStartingIndex, args.NewItems.Count);
                _tableView.InsertRows (indexSetForAdds, NSTableViewAnimation.Fade);

                _tableView.EndUpdates ();
                return true;
            case NotifyCollectionChangedAction.Remove:
                _tableView.BeginUpdates ();

                var indexSetsForRemoves = CreateNSIndexSet (args.OldStartingIndex, args.OldItems.Count);
                _tableView.RemoveRows (indexSetsForRemoves, NSTableViewAnimation.Fade);

                _tableView.EndUpdates ();
                return true;
            case NotifyCollectionChangedAction.Move:
                if (args.NewItems.Count != 1 && args.OldItems.Count != 1) {
                    return false;
                } else {
                    _tableView.BeginUpdates ();

                    _tableView.MoveRow (args.OldStartingIndex, args.NewStartingIndex);

                    _tableView.EndUpdates ();
                    return true;
                }
            case NotifyCollectionChangedAction.Reset:
                // A Reset carries no indexes, so the whole table is reloaded.
                _tableView.ReloadData ();
                return true;
            case NotifyCollectionChangedAction.Replace:
                // A Replace reloads the cells of the old rows in place, with no insert or remove
                // animation.
                var indexSetToBeReplaced = CreateNSIndexSet (args.OldStartingIndex, args.OldItems.Count);
                // For example, a ColumnCount of 3 gives column indexes 0, 1 and 2, so every column
                // of the replaced rows is refreshed.
                var allColumns = CreateNSIndexSet (0, (int)_tableView.ColumnCount);

                _tableView.ReloadData (indexSetToBeReplaced, allColumns);
                return true;
            default:
                return false;
            }
        }
    }
}
