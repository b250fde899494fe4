/*
 * Feeds an NSOutlineView from a tree of property-changing objects. BindOutlineTree creates a root
 * wrapper whose binding supplies the top-level children. Each child is wrapped in a NodeWrapper
 * that binds its own children in turn. The outline view walks these wrappers through
 * GetChildrenCount, GetChild and ItemExpandable, passing null for the top level. Subclasses choose
 * the children property and expandability per node, and SelectedObject mirrors the row selection
 * and can be bound two-way with BindSelectedItem.
 */
using System;
using System.ComponentModel;
using AppKit;
using Foundation;

namespace Xamarin.Forms.Mac
{
    public abstract class ABindableOutlineDataSource<T> : NSOutlineViewDataSource
        where T : class, INotifyPropertyChanged
    {
        private T _selectedObject;
        private NodeWrapperRoot<T> _rootWrapper;

        private NSOutlineView _outlineView;

        public abstract bool ChildExpands(T pChild);

        public abstract string GetChildrenPropertyName(T pParent);

        internal NodeWrapperRoot<T> Root
        {
            get { return _rootWrapper; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ABindableOutlineDataSource(NSOutlineView pOutline)
        {
            _outlineView = pOutline;
        }

        protected override void Dispose(bool disposing)
        {
            _outlineView = null;

            UnapplyBindingOnOutlineTree();
            Root?.Dispose();

            base.Dispose(disposing);
        }

        public T SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                // Matching is by reference, since T is a class type. Only rows the view currently
                // shows are scanned, so a node under a collapsed parent is not selected. When
                // nothing matches, the existing row selection stays.
                if (_selectedObject != value)
                {
                    _selectedObject = value;

                    //Select the right one ...
                    for (var i = 0; i < _outlineView.RowCount; i++)
                    {
                        if ((_outlineView.ItemAtRow(i) as NodeWrapper<T>).Node == value)
                        {
                            _outlineView.SelectRow(i, false);
                            break;
                        }
                    }
                }

                // Raised on every assignment, including one with an unchanged value; this is the
                // event the two-way binding made by BindSelectedItem listens to.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedObject"));
            }
        }

        public Binding BindSelectedItem(string sourcepath, object source)
        {
            return this.SetBinding(nameof(SelectedObject), sourcepath, source, nameof(PropertyChanged), BindingMode.TwoWay);
        }

        public Binding BindOutlineTree(string sourcepath, INotifyPropertyChanged source)
        {
            _rootWrapper = new NodeWrapperRoot<T>(source, sourcepath, this);
            return _rootWrapper.Binding;
        }

        private void UnapplyBindingOnOutlineTree()
        {
            _rootWrapper?.UnapplyBinding();
        }

        public void ReloadTableData()
        {
            _outlineView?.ReloadData();
        }

        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            if (item == null)
            {
                // A null item asks for a top-level child, which needs BindOutlineTree to have been
                // called; GetChildrenCount instead reports 0 while there is no root.
                return _rootWrapper.Children[(int)childIndex];
            }
            return (item as NodeWrapper<T>).Children[(int)childIndex];
        }

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {

            if (item == null)
            {
                if (_rootWrapper == null)
                {
                    return 0;
                }
                return _rootWrapper.ChildrenCount;
            }

            return (item as NodeWrapper<T>).ChildrenCount;
        }

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            return ChildExpands((item as NodeWrapper<T>).Node);
        }
    }
}
