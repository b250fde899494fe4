/*
 * A pop-up button that mirrors a bindable IEnumerable<T> as menu items built by the subclass's
 * CreateMenuItem. Setting ItemsSource rebuilds the menu, and CollectionChanged events are then
 * applied to the menu at the same positions. User picks through Activated and every SelectItem
 * override call HandleItemSelected, which maps IndexOfSelectedItem back to an object and runs
 * SelectionChangedCommand. Setting SelectedObject calls SelectItem, which re-enters
 * HandleItemSelected; the Equals check makes the inner set a no-op, but the command still runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AppKit;

namespace Xamarin.Forms.Mac
{
	public abstract class ABindableDropdownButton<T> : NSPopUpButton, IBindableCollection<T>
	{
		private IEnumerable<T> _itemsSource;
		private T _selectedObject;

		protected abstract NSMenuItem CreateMenuItem(T pItem);

		/// <summary>
		/// All constructors, whether from code, a native handle or a coder, go through Init, so
		/// each instance gets the Activated hook.
		/// </summary>
		protected ABindableDropdownButton()
		{
			Init();
		}

		protected ABindableDropdownButton(IntPtr pIntPtr) : base(pIntPtr)
		{
			Init();
		}

		protected ABindableDropdownButton(Foundation.NSCoder pCoder) : base(pCoder)
		{
			Init();
		}

		private void Init()
		{
			// Tell Forms to render on the Mac.
			Device.PlatformServices = MacPlatformServices.Singleton;

			// Activated fires when the user picks an item, which routes user selection through the
			// same path as programmatic selection.
			Activated += (object sender, EventArgs e) =>
			{
				HandleItemSelected();
			};
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public virtual IEnumerable<T> ItemsSource
		{
			get { return _itemsSource;}
			set
			{
				// Uses Equals, so assigning the same instance does nothing; there is no option to
				// force a reload.
				if (!Equals(value, _itemsSource))
				{
					// The old collection is unsubscribed before the swap so its events no longer
					// edit this menu.
					if (_itemsSource is INotifyCollectionChanged)
					{
						((INotifyCollectionChanged)_itemsSource).CollectionChanged -= DropDownCollectionChanged;
					}
					_itemsSource = value;
					// Setting null empties the menu; a non-null source rebuilds it.
					LoadItems();
					if (_itemsSource is INotifyCollectionChanged)
					{
						((INotifyCollectionChanged)_itemsSource).CollectionChanged += DropDownCollectionChanged;
					}
				}
			}
		}

		public ICommand SelectionChangedCommand { get; set; }

		public T SelectedObject
		{
			get => _selectedObject;
			set
			{
				if (!Equals(_selectedObject, value))
				{
					_selectedObject = value;

					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedObject)));

					if (ItemsSource != null)
					{
						var index = ItemsSource.ToList().IndexOf(_selectedObject);
						if (index != IndexOfSelectedItem)
						{
							SelectItem(index);
						}
					}
				}
			}
		}

		private void DropDownCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Items go in at consecutive positions; NewStartingIndex 2 with two items
					// inserts at 2 and 3.
					for (var i = 0; i < e.NewItems.Count; i++)
					{
						// Each new item is inserted after the previous one, so a multi-item add
						// keeps its order.
						Menu.InsertItem(CreateMenuItem((T) e.NewItems[i]), e.NewStartingIndex + i);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					// One menu item is removed for each entry in OldItems.
					for (var i = 0; i < e.OldItems.Count; i++)
					{
						// Removing at the same index repeatedly works because later items shift
						// up; two items at 1 remove original positions 1 and 2.
						Menu.RemoveItemAt(e.OldStartingIndex);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					// Only the first new item is inserted, at the old position.
					Menu.RemoveItemAt(e.OldStartingIndex);
					Menu.InsertItem(CreateMenuItem((T)e.NewItems[0]), e.OldStartingIndex);
					break;
				case NotifyCollectionChangedAction.Move:
					// The existing NSMenuItem instance is moved rather than recreated.
					var item = Menu.ItemAt(e.OldStartingIndex);
					Menu.RemoveItem(item);
					Menu.InsertItem(item, e.NewStartingIndex);
					break;
				case NotifyCollectionChangedAction.Reset:
					LoadItems();
					break;
			}
		}

		private void LoadItems()
		{
			// The menu is cleared before rebuilding, so items never appear twice.
			RemoveAllItems();
			if (_itemsSource == null)
				return;

			foreach (T item in _itemsSource)
			{
				Menu.AddItem(CreateMenuItem(item));
			}
		}

		/// <summary>
		/// Each SelectItem overload calls the base first, so IndexOfSelectedItem already holds the
		/// new position when HandleItemSelected reads it.
		/// </summary>
		public override void SelectItem(nint index)
		{
			base.SelectItem(index);
			HandleItemSelected();
		}

		public override void SelectItem(string title)
		{
			base.SelectItem(title);
			HandleItemSelected();
		}

		public override void SelectItem(NSMenuItem item)
		{
			base.SelectItem(item);
			HandleItemSelected();
		}

		/// <summary>
		/// HandleItemSelected only runs when the base reports that a matching tag was selected.
		/// </summary>
		public override bool SelectItemWithTag(nint tag)
		{
			//Mac strangeness here, SelectedObject doesn't call SelectItemWithTag as expected. 
			var performedSelection = base.SelectItemWithTag(tag);
			if (performedSelection)
			{
				HandleItemSelected();
			}
			return performedSelection;
		}

		/// <summary>
		/// Master Command (private) that marshalls dropdown selection. Implemented because it appears that overriding the selector is not 
		/// possible: https://xamarin.github.io/bugzilla-archives/28/28364/bug.html
		/// </summary>
		private void HandleItemSelected()
		{
			// Syncing first means the command receives the newly selected object.
			SyncSelectedItems();

			TryDoSelectionChangedCommand();
		}

		private void SyncSelectedItems()
		{
			// A negative index means nothing is selected, and SelectedObject keeps its previous
			// value.
			if (IndexOfSelectedItem < 0)
				return;

			if (ItemsSource != null)
			{
				// The menu index is used as the source index, which relies on the menu and
				// ItemsSource staying in the same order.
				var selectedObject = ItemsSource.ElementAt((int)IndexOfSelectedItem);
			    SelectedObject = selectedObject;
			}
		}
		
		private void TryDoSelectionChangedCommand()
		{
			if (SelectionChangedCommand != null &&
			    SelectionChangedCommand.CanExecute(SelectedObject))
			{
				SelectionChangedCommand.Execute(SelectedObject);
			}
		}
	}
}
