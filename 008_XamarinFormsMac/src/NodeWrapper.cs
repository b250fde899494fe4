/*
 * Wraps one node of the tree for the outline view. When the data source names a children property
 * for the node, the node's children are bound through it. A null name leaves the node a leaf with
 * no children.
 */
using System.ComponentModel;
using Foundation;

namespace Xamarin.Forms.Mac
{
    class NodeWrapper<T>: ANodeWrapperBase<T>, IOutlineItem<T>
        where T : class, INotifyPropertyChanged
    {
        private T _node;

        internal NodeWrapper(T pNode, ABindableOutlineDataSource<T> pSource) : base (pSource)
        {
            _node = pNode;

            var childrenProperty = _source.GetChildrenPropertyName(_node);
            if (childrenProperty != null)
            {
                SetUpBinding(childrenProperty, _node);
            }
        }

        internal T Node
        {
            get { return _node; }
        }

        T IOutlineItem<T>.Data
        {
            get
            {
                return Node;
            }
        }
    }
}
