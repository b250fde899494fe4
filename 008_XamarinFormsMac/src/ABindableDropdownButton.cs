using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AppKit;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Mac;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// The abstract base class for dropdown buttons on Mac.
    /// 
    /// Usage:
    /// 1) Set the <see cref="ItemsSource"/> to an enumerable of your model items that will be displayed and selected from by the user
    /// Note: The ItemsSource supports INotifyCollectionChanged
    /// 
    /// 2) Set the <see cref="SelectedObject"/> property to one of the items in the <see cref="ItemsSource"/>
    /// Note: Supports INotifyPropertyChanged
    /// 
    /// The Dropdown button can set the SelectedObject when a new item is selected in the dropdown and the SelectedObject can also
    /// set the selection in the UI.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ABindableDropdownButton<T> : NSPopUpButton, IBindableCollection<T>
    {
        #region Variables

        private IEnumerable<T> _itemsSource;
        private T _selectedObject;

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        public virtual IEnumerable<T> ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                // Equality is by Equals, so assigning the same list instance does nothing: no
                // reload, no resubscribe and no ItemsSource notification.
                if (!Equals(value, _itemsSource))
                {

                    // Unsubscribe from the old list before replacing it, so a list that is no
                    // longer bound cannot keep editing this menu.
                    var innerList = _itemsSource as INotifyCollectionChanged;

                    if (innerList != null)
                        innerList.CollectionChanged -= DropDownCollectionChanged;

                    // store whether it's a transition from having nothing previously
                    var transitionFromEmptySelection = _itemsSource == null && SelectedObject == null;

                    _itemsSource = value;

                    // Rebuild the menu without restoring the old index; the selection is resolved
                    // just below against the new list.
                    ReloadItems(false);

                    // only try to preserve the selection if we're not transitioning from an empty one
                    // or frankly if it's still empty and nothing gets us more items to show in the drop down
                    // if we get more items and we had an empty selection then we want to make sure we don't
                    // call ReloadItems(true), otherwise it'll always preserve the selection
                    if (!transitionFromEmptySelection)
                        SyncBoundSelectionWithNativeSelection();
                    else
                        SyncNativeSelectionWithBoundSelection();

                    // Subscribe only after the menu is rebuilt, so collection events always apply
                    // to a menu that matches the list.
                    innerList = _itemsSource as INotifyCollectionChanged;

                    if (innerList != null)
                        innerList.CollectionChanged += DropDownCollectionChanged;

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ItemsSource"));
                }
            }
        }

        public ICommand SelectionChangedCommand { get; set; }

        public bool AutoselectFirstItem
        {
            get
            {
                // Any cell that is not a ToggleAutoselectDropdownCell reports true, which is
                // treated as autoselect being on.
                var cell = Cell as ToggleAutoselectDropdownCell;
                return cell == null || cell.AutoselectFirstItem;
            }
            set
            {
                // NOOP if we're the wrong cell type. The user will have to handle it
                var cell = Cell as ToggleAutoselectDropdownCell;
                if(cell != null)
                    cell.AutoselectFirstItem = value;
            }
        }

        public T SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                // The native selection is pushed only when the value actually changes, which stops
                // endless updates between this setter and the selection handlers.
                if (!Equals(_selectedObject, value))
                {
                    _selectedObject = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedObject"));
                    // If the value is not in ItemsSource, the sync step resets the field to
                    // default(T) without raising a second notification.
                    SyncBoundSelectionWithNativeSelection();
                }
            }
        }
        #endregion

        protected ABindableDropdownButton() => Init();
        protected ABindableDropdownButton(IntPtr pIntPtr) : base(pIntPtr) => Init();
        protected ABindableDropdownButton(NSCoder pCoder) : base(pCoder) => Init();

        #region Common Init

        private void Init()
        {
            // Every constructor sets the platform services, because Forms bindings on this native
            // control need them before any SetBinding call.
            Device.PlatformServices = MacPlatformServices.Singleton;
            // Activated fires when the user picks from the menu; it goes through the same path as
            // code-driven selection.
            Activated += (sender, e) => HandleItemSelected();
        }

        #endregion

        #region Synchronization of Selected Item

        /// <summary>
        /// Pushes _selectedObject into the native menu. An object that is not found becomes
        /// default(T) and index -1, which clears the selection. This does nothing while ItemsSource
        /// is null.
        /// </summary>
        private void SyncBoundSelectionWithNativeSelection()
        {
            if(ItemsSource != null)
            {
                var index = DataSourceHelper.IndexOf(ItemsSource, _selectedObject);
                if (index == -1)
                    _selectedObject = default(T);

                // The index comparison avoids calling SelectItem again, since the overrides call
                // HandleItemSelected and that would run the command once more.
                if (index != IndexOfSelectedItem)
                    SelectItem(index);
            }
        }

        void DropDownCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each new item goes after the previous one, starting at NewStartingIndex, so
                    // the menu keeps the list order.
                    for (var i = 0; i < e.NewItems.Count; i++)
                        Menu.InsertItem(CreateMenuItem((T)e.NewItems[i]), e.NewStartingIndex + i);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // One menu item is removed for each entry in OldItems.
                    for (var i = 0; i < e.OldItems.Count; i++)
                        Menu.RemoveItemAt(e.OldStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    Menu.RemoveItemAt(e.OldStartingIndex);
                    Menu.InsertItem(CreateMenuItem((T)e.NewItems[0]), e.OldStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Move:
                    var item = Menu.ItemAt(e.OldStartingIndex);
                    Menu.RemoveItem(item);
                    Menu.InsertItem(item, e.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    ReloadItems();
                    break;
            }
        }

        /// <summary>
        /// This should only be called just before a bind occurs. It's meant as a way to reset to default state the
        /// DropdownButton if the user rebinds their ItemsSource anticipating that it should reload new items and
        /// not preserve their current selection.
        /// 
        /// There is no API way for the user to determine whether a new binding should reload or preserve in our current implementation.
        /// </summary>
        internal void Reload()
        {
            ReloadItems();
        }

        /// <summary>
        /// The selection is kept by index, not by object. If the list is reordered, a different
        /// item may end up selected.
        /// </summary>
        protected void ReloadItems(bool pPreserveSelection = true)
        {
            // The index is read before the null check, but it is used only after RemoveAllItems,
            // which would otherwise reset it.
            var selected = IndexOfSelectedItem;
            RemoveAllItems();
            if (_itemsSource == null)
                return;

            foreach (var item in _itemsSource)
                Menu.AddItem(CreateMenuItem(item));

            if (pPreserveSelection)
                SelectItem(selected);
        }

        /// <summary>
        /// Important to implement to check the default autoselect case. That we trigger the Item Selected Handling
        /// when we autoselect (which doesn't happen automatically)
        /// </summary>
        /// <param name="index"></param>
        public override void SelectItem(nint index)
        {
            // AppKit does not fire Activated for selection made in code, so each SelectItem
            // override runs the bound sync and the command itself.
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

        public override bool SelectItemWithTag(nint tag)
        {
            var successfulselect = base.SelectItemWithTag(tag);
            if (successfulselect)
                HandleItemSelected();
            return successfulselect;
        }
        #endregion

        #region Change Dropdown Items

        private void HandleItemSelected()
        {
            SyncNativeSelectionWithBoundSelection();
            TryDoSelectionChangedCommand();
        }
        /// <summary>
        /// Reads the native index back into SelectedObject. Index -1, or an index past the end,
        /// gives default(T) through ElementAtOrDefault.
        /// </summary>
        private void SyncNativeSelectionWithBoundSelection()
        {
            var i = IndexOfSelectedItem;
            if (ItemsSource != null)
            {
                var item = ItemsSource.ElementAtOrDefault((int)i);
                // Going through the property setter raises PropertyChanged and then re-runs the
                // bound-to-native sync, which stops at once because the index already matches.
                SelectedObject = item;
            }
        }
        #endregion

        #region Selection Changed Command

        private void TryDoSelectionChangedCommand()
        {
            // Runs once per selection handling, even when the selected object did not change.
            if (SelectionChangedCommand != null && SelectionChangedCommand.CanExecute(SelectedObject))
                SelectionChangedCommand.Execute(SelectedObject);
        }

        #endregion

        public override void DidCloseMenu(NSMenu menu, NSEvent theEvent)
        {
            base.DidCloseMenu(menu, theEvent);
            // Closing the menu without a choice still syncs, so the bound value follows whatever
            // the native control now shows.
            SyncNativeSelectionWithBoundSelection();
        }

        protected abstract NSMenuItem CreateMenuItem(T pItem);
    }
}
