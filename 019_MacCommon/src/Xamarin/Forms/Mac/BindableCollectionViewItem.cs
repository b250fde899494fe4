using System;
using System.ComponentModel;
using AppKit;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;
using Foundation;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// A <see cref="NSCollectionViewItem"/> that also supports the binding style
    /// of all views in Xamarin.Forms.Mac
    /// </summary>
    /// <remarks>When the selected property is true the view change
    /// its appearance property to indicate it is selected. Each view
    /// will define how the selected property affects it.</remarks>
    public class BindableCollectionViewItem : NSCollectionViewItem, IBindableViewController
    {
        #region //Members
        private object _dataContext;
        #endregion //Members
        #region //ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="BindableCollectionViewItem"/> class.
        /// </summary>
        /// <param name="handle">Handle.</param>
        public BindableCollectionViewItem(IntPtr handle) : base(handle) { }
        /// <summary>Initializes a new instance of the <see cref="BindableCollectionViewItem"/> class.</summary>
        /// <param name="coder">Coder.</param>
        public BindableCollectionViewItem(NSCoder coder) : base(coder) { }
        /// <summary>Initializes a new instance of the <see cref="BindableCollectionViewItem"/> class.</summary>
        /// <param name="nibNameOrNull">Nib name or null.</param>
        /// <param name="nibBundleOrNull">Nib bundle or null.</param>
        public BindableCollectionViewItem(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull) { }
        /// <summary>Initializes a new instance of the <see cref="BindableCollectionViewItem"/> class.</summary>
        /// <param name="t">T.</param>
        protected BindableCollectionViewItem(NSObjectFlag t) : base(t) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="BindableCollectionViewItem"/> class.
        /// </summary>
        public BindableCollectionViewItem() { }
        #endregion //ctor
        #region //Events
        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion //Events
        #region //IBindableViewController
        /// <summary>Occurs when data context changed.</summary>
        public event EventHandler<ValueChangedEventArgs<object>> DataContextChanged;
        /// <summary>Gets or sets the data context for the current view controller. 
        /// This is used for property bindings. Think of this as the object or ViewModel 
        /// that the view is representing.</summary>
        /// <remarks>Raises <see cref="DataContextChanged"/> event, default
        /// implementation raises <see cref="PropertyChanged"/> event via
        /// <see cref="RaisePropertyChanged(string)"/>.</remarks>
        /// <value>The data context.</value>
        public object DataContext
        {
            get
            {
                return _dataContext;
            }
            set
            {
                // This is a reference comparison, so setting the same instance raises nothing,
                // while a distinct but equal object still raises both notifications.
                if (_dataContext != value)
                {
                    var oldValue = _dataContext;
                    _dataContext = value;
                    // PropertyChanged is raised before OnDataContextChanged, so bindings on
                    // "DataContext.*" paths refresh before derived classes react to the new value.
                    RaisePropertyChanged(nameof(DataContext));
                    OnDataContextChanged(oldValue, _dataContext);
                }
            }
        }


        /// <summary>
        /// Managed Selected property so we can update the controls in <see cref="OnSelectedChanged"/>
        /// Xamarin.Forms.Mac derived classes should derive from <see cref="BindableCollectionViewItem"/>.
        /// </summary>
        public override bool Selected
        {
            get { return base.Selected; }
            set 
            { 
                // Notifications fire only on a real change. Repeated selection updates with the
                // same value do not restyle the item.
                if (base.Selected != value)
                {
                    // The base value is stored first, so handlers reading Selected see the new
                    // state.
                    base.Selected = value;
                    RaisePropertyChanged(nameof(Selected));
                    OnSelectedChanged();         
                }
            }
        }
        /// <summary>
        /// Establishes a binding using the <see cref="DataContext"/> as the source; 
        /// see remarks for more info.
        /// </summary>
        /// <remarks>NOTE: This does not use the BindingContext of the view as the source 
        /// but the <see cref="DataContext"/> as the source object. This is a design 
        /// choice to ensure the DataContext is used as the source object for all 
        /// BindableViewControllers. If you'd like to set a binding opn a different source 
        /// call one of the other set binding methods.</remarks>
        /// <returns>A <see cref="Binding"/> object representing the binding.</returns>
        /// <param name="view">The view to add the binding too.</param>
        /// <param name="propertyName">Property name - The NSView property to set.</param>
        /// <param name="path">The property name to bind to on the view controllers data context.</param>
        /// <param name="updateSourceEventName">Optional property name to listen for property changed
        /// events on. This would need to be provided if you intended to set <paramref name="path"/> 
        /// to a path that included nested properties.</param>
        /// <param name="mode">Binding mode.</param>
        /// <param name="converter">Optional value converter.</param>
        /// <param name="converterParameter">Optional converter parameter.</param>
        /// <param name="stringFormat">Optional string format.</param>
        public Binding SetBinding(NSObject view, string propertyName, string path, string updateSourceEventName = null, BindingMode mode = BindingMode.OneWay, IValueConverter converter = null, object converterParameter = null, string stringFormat = null)
        {
            // A path of "Name" becomes "DataContext.Name", and a null or empty path binds to
            // DataContext itself. The source is this item, so bindings survive DataContext
            // replacement.
            var bindingPath = string.IsNullOrEmpty(path) ? nameof(DataContext) : nameof(DataContext) + "." + path;

            return view.SetBinding(propertyName, bindingPath, this, updateSourceEventName, mode, converter, converterParameter, stringFormat);
        }
        #endregion //IBindableViewController
        #region //Protected Members
        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
        /// <summary>
        /// This is the default handler for <see cref="DataContextChanged"/> and
        /// calls <see cref="DataContextChanged"/> with the provided arguments. Derived
        /// classes can override this to handle this event. Use this over event registration
        /// when possible.
        /// </summary>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        protected virtual void OnDataContextChanged(object oldValue, object newValue)
        {
            // Derived overrides must call the base method, or DataContextChanged subscribers are
            // never notified.
            DataContextChanged?.Invoke(this, new ValueChangedEventArgs<object>(oldValue, newValue));
        }
        /// <summary>
        /// Called after the <see cref="Selected"/> property changes.
        /// </summary>
        protected virtual void OnSelectedChanged() {}
        #endregion //Protected Members
    }
}
