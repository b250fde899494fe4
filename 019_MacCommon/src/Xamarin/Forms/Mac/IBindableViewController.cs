/*
 * Contract for a view controller that carries a DataContext, raises DataContextChanged and
 * property-change notifications, and binds an NSObject property to a path; the mode defaults to
 * OneWay and the converter and format are optional.
 */
using System;
using System.ComponentModel;

using AppKit;
using Foundation;
using Xamarin.Forms;

using Mirilix.PDF.Util;
using ValviDor.ViewModel.Core.EventArgs;

namespace Xamarin.Forms.Mac
{
    public interface IBindableViewController : INotifyPropertyChanged
    {
        event EventHandler<ValueChangedEventArgs<Object>> DataContextChanged;

        Object DataContext { get; set; }
        Binding SetBinding( NSObject view, String propertyName, String path, String updateSourceEventName = null, BindingMode mode = BindingMode.OneWay, IValueConverter converter = null, Object converterParameter = null, String stringFormat = null );
    }
}
