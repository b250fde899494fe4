/*
 * Outline-view delegate that turns a row selection into the data source's SelectedObject plus an
 * optional command. It builds each row's view by handing the unwrapped node to a subclass.
 */
using System.Windows.Input;
using AppKit;
using Foundation;

namespace Xamarin.Forms.Mac
{
    public abstract class ABindableOutlineDelegate<T> : NSOutlineViewDelegate
        where T: class, System.ComponentModel.INotifyPropertyChanged
    {
        private NSOutlineView _outlineView;
        private ABindableOutlineDataSource<T> _outlineDataSource;

        public ICommand SelectionChangedCommand { get; set; }
              
        public ABindableOutlineDelegate(NSOutlineView pOutlineView, ABindableOutlineDataSource<T> pSource)
        {
            _outlineView = pOutlineView;
            _outlineDataSource = pSource;
        }

        protected override void Dispose(bool disposing)
        {
            _outlineView = null;
            _outlineDataSource = null;
            base.Dispose(disposing);
        }

        public override void SelectionDidChange(NSNotification notification)
        {
            var _selectedRow = _outlineView.SelectedRow;

            // SelectedRow is negative when no row is selected, which maps to a null item and so to
            // a null selected object.
            var item = _selectedRow < 0 ? null : _outlineView.ItemAtRow(_selectedRow) as NodeWrapper<T>;

            var myDataItem = item?.Node;
            // Assigning here also raises the data source's PropertyChanged, which feeds the
            // selection back through any binding made with BindSelectedItem.
            _outlineDataSource.SelectedObject = myDataItem;

            if (SelectionChangedCommand != null && SelectionChangedCommand.CanExecute(myDataItem))
            {
                SelectionChangedCommand.Execute(myDataItem);
            }
        }

        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            // Returns no view until a tree has been bound.
            if (_outlineDataSource.Root == null)
                return null;

            return CreateViewAndBindItem(((item as NodeWrapper<T>).Node), outlineView, tableColumn);
        }

        protected abstract NSView CreateViewAndBindItem(T pItem, NSOutlineView pOutlineView, NSTableColumn pTableColumn);
    }
}
