/*
 * Feeds an NSComboBox from a bound ItemsSource and keeps a single SelectedObject in step with the
 * box's selected index. The constructor switches the box to data-source mode and installs this
 * object as its source. Each accepted ItemsSource set reloads the box and subscribes to
 * INotifyCollectionChanged, whose events become count updates or full reloads. Subclasses supply
 * the match from typed text to an item index and the value shown at each index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using AppKit;
using Foundation;
using Xamarin.Forms.Mac;

namespace Xamarin.Forms.Mac
{
    public abstract class ABindableComboBoxDataSource<T> : NSComboBoxDataSource, IBindableCollection<T>
    {
        #region Variables
        IEnumerable<T> _itemsSource = null;
        /// <summary>
        /// Keeps the subscribed collection so the handler can later be removed from that same
        /// object.
        /// </summary>
        INotifyCollectionChanged _subscription = null;
        NSComboBox _comboBox = null;
        #endregion

        public ABindableComboBoxDataSource(NSComboBox comboBox)
        {
            Device.PlatformServices = MacPlatformServices.Singleton;
            _comboBox = comboBox;
            // UsesDataSource must be on for the box to read items from DataSource rather than its
            // own internal item list.
            _comboBox.UsesDataSource = true;

            _comboBox.DataSource = this;
        }

        /// <summary>
        /// Removes the collection handler so the bound collection no longer drives reloads of the
        /// box after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_subscription != null)
            {
                _subscription.CollectionChanged -= CollectionChangedOnCollectionChanged;
                _subscription = null;
            }
            _comboBox = null;
            base.Dispose(disposing);
        }

        #region Bindable Properties
        public IEnumerable<T> ItemsSource
        {
            get
            {
                return _itemsSource;
            }
            set
            {
                // Reassigning the same reference is skipped unless ReloadOnAllItemsSourceSets is
                // true.
                if (_itemsSource == value && !ReloadOnAllItemsSourceSets)
                    return;

                if (_subscription != null)
                {
                    _subscription.CollectionChanged -= CollectionChangedOnCollectionChanged;
                    _subscription = null;
                }

                _itemsSource = value;

                var subscription = _itemsSource as INotifyCollectionChanged;
                if (subscription != null)
                {
                    subscription.CollectionChanged += CollectionChangedOnCollectionChanged;
                    _subscription = subscription;
                }

                // Every accepted set reloads the whole list.
                _comboBox.ReloadData();
            }
        }

        T _selectedObject;
        public T SelectedObject
        {
            get
            {
                return _selectedObject;
            }
            set
            {
                // Compares by reference, so an equal but distinct object still counts as a change.
                if (!ReferenceEquals(_selectedObject, value))
                {
                    _selectedObject = value;
                    // PropertyChanged fires before the box is updated, so handlers see the new
                    // object while the box may still show the old index.
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("SelectedObject"));

                    // A null ItemsSource, or a value that is not in the list, gives -1,
                    // which is passed to SelectItem.
                    var index = ItemsSource == null ? -1 : ItemsSource.ToList().IndexOf(_selectedObject);
                    if (index != _comboBox.SelectedIndex)
                    {
                        _comboBox.SelectItem(index);
                    }
                }
            }

        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This flag controls whether you want the combobox to hard reload on each new <see cref="IBindableCollection{T}.ItemsSource" />
        /// 
        /// The default behavior is that the combobox reuses the same <see cref="IBindableCollection{T}.ItemsSource"/>  without
        /// calling ReloadData on set if the entire enumerable set is equal, i.e. each item is equal to the one in the collection.
        /// </summary>
        public bool ReloadOnAllItemsSourceSets { get; set; }

        /// <summary>
        /// Kept for binding; no code in this class runs it.
        /// </summary>
        public System.Windows.Input.ICommand SelectionChangedCommand { get; set; }


        #endregion

        #region Private APIs

        /// <summary>
        /// Every collection event passes to TryDoCollectionChanged, and its result is ignored.
        /// </summary>
        protected virtual void CollectionChangedOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            TryDoCollectionChanged(args);
        }

        /// <summary>
        /// Adds and removes only tell the box its item count changed. Moves, replaces and resets
        /// reload everything, since shown items change while the count stays the same. False is
        /// returned only for an action outside these five.
        /// </summary>
        protected bool TryDoCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _comboBox.NoteNumberOfItemsChanged();
                    return true;
                case NotifyCollectionChangedAction.Remove:
                    _comboBox.NoteNumberOfItemsChanged();
                    return true;
                case NotifyCollectionChangedAction.Move:
                    _comboBox.ReloadData();
                    return true;
                case NotifyCollectionChangedAction.Reset:
                    _comboBox.ReloadData();
                    return true;
                case NotifyCollectionChangedAction.Replace:
                    _comboBox.ReloadData();
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region Datasource Implementation
        public override nint ItemCount(NSComboBox comboBox)
        {
            return ItemsSource == null ? 0 : ItemsSource.Count();
        }

        /// <summary>
        /// The subclass's -1 for no match becomes NSRange.NotFound, the value AppKit reads as no
        /// matching item.
        /// </summary>
        public override nint IndexOfItem(NSComboBox comboBox, string value)
        {
            var index = GetIndexOfItemWithString(value);
            if (index == -1)
                return NSRange.NotFound;
            return index;
        }
        #endregion

        /// <summary>
        /// Returns the index of the item matching the typed text, or -1 when none matches.
        /// </summary>
        public abstract int GetIndexOfItemWithString(string pValue);


    }
}
