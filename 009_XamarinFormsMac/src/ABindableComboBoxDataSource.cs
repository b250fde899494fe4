/*
 * Serves a bindable IEnumerable<T> as the data source of an NSComboBox and tracks a selected
 * object. The constructor makes the combo box use this object as its data source. Setting
 * ItemsSource moves the CollectionChanged subscription to the new collection and reloads the box.
 * Later collection changes either report a new item count or reload the box. Subclasses supply the
 * value shown for each item.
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
    public abstract class ABindableComboBoxDataSource<T> : NSComboBoxDataSource, IBindableCollection<T>
    {
        
        private IEnumerable<T> _itemsSource;
        private INotifyCollectionChanged _subscription;
        private readonly NSComboBox _comboBox;
        private T _selectedObject;

	    public event PropertyChangedEventHandler PropertyChanged;

		public ABindableComboBoxDataSource(NSComboBox comboBox)
        {
			// Tell Forms to render on the Mac.
			Device.PlatformServices = MacPlatformServices.Singleton;

            _comboBox = comboBox;
            // UsesDataSource must be true for the combo box to ask DataSource for ItemCount and
            // item values.
            _comboBox.UsesDataSource = true;
            _comboBox.DataSource = this;
        }

	    public bool ReloadOnAllItemsSourceSets { get; set; }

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
                
                if (_subscription != null)
                {
                    _subscription.CollectionChanged -= CollectionChangedOnCollectionChanged;
                    _subscription = null;
                }

                _itemsSource = value;

				if (_itemsSource is INotifyCollectionChanged subscription)
				{
					subscription.CollectionChanged += CollectionChangedOnCollectionChanged;
                    _subscription = subscription;
				}

                // Reloads even for a null source, after which ItemCount reports 0.
                _comboBox.ReloadData();
            }
        }

        public ICommand SelectionChangedCommand { get; set; }

	    public T SelectedObject
	    {
		    get => _selectedObject;
		    set
		    {
				if (!ReferenceEquals(_selectedObject, value))
			    {
				    _selectedObject = value;
				    
				    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedObject)));

					// A null source or a missing object gives -1, which is passed straight to
					// SelectItem.
					var index = ItemsSource?.ToList().IndexOf(_selectedObject) ?? -1;
					// The box is only touched when its current index differs, so re-selecting the
					// same position does nothing.
					if (index != _comboBox.SelectedIndex)
					{
						_comboBox.SelectItem(index);
					}
				}
		    }
	    }

	    /// <summary>
	    /// Virtual so subclasses can add handling; the result of TryDoCollectionChanged is
	    /// discarded here.
	    /// </summary>
	    protected virtual void CollectionChangedOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            TryDoCollectionChanged(args);
        }

        /// <summary>
        /// Add and Remove only tell the box its item count changed, while Move, Reset and Replace
        /// reload everything; any other action value returns false.
        /// </summary>
        protected bool TryDoCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _comboBox.NoteNumberOfItemsChanged();
                    return true;
                case NotifyCollectionChangedAction.Move:
                    // Currently Xamarin does not have an API method for MoveRow, so we simply call reload data
                    _comboBox.ReloadData();
                    return true;
                case NotifyCollectionChangedAction.Remove:
                    _comboBox.NoteNumberOfItemsChanged();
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

        /// <summary>
        /// A null source reports zero items.
        /// </summary>
        public override nint ItemCount(NSComboBox comboBox)
        {
            return ItemsSource == null ? 0 : ItemsSource.Count();
        }
    }
}
