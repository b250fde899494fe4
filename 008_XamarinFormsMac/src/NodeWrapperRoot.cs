/*
 * Top of the wrapper tree, bound to the caller's root object rather than to a T. Its binding is
 * kept and returned from BindOutlineTree, and UnapplyBinding disposes it when the data source is
 * disposed.
 */
using System.ComponentModel;
using Foundation;

namespace Xamarin.Forms.Mac
{
    class NodeWrapperRoot<T>: ANodeWrapperBase<T>
        where T : class, INotifyPropertyChanged
    {
        INotifyPropertyChanged _rootNode;

        public Binding Binding { get; }

        internal NodeWrapperRoot(INotifyPropertyChanged pRootNode, string pChildProperty, ABindableOutlineDataSource<T> pDS) : base(pDS)
        {
            _rootNode = pRootNode;
            Binding = SetUpBinding(pChildProperty, _rootNode);
        }

        public void UnapplyBinding()
        {
            if (Binding != null)
            {
                Binding.Dispose();
            }
        }
    }
}
