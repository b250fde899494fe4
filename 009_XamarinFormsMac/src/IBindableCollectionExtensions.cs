/*
 * Extension methods that bind the three IBindableCollection properties to a source object with
 * Xamarin.Forms bindings. Each Bind method picks the target property with nameof and uses either a
 * string path or a lambda expression. The string form goes through SetBinding and the expression
 * form through SetNestedBinding, and both hand the finished Binding to
 * NativeBindingHelpers.SetBinding. The command binding is always OneWay, the selected item takes a
 * mode from the caller, and the collection uses the default mode with an optional converter.
 */
using System;
using System.Linq.Expressions;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Mac
{
    public static class IBindableCollectionExtensions
    { 
		public static void BindSelectionChangedCommand<TCollection>(this IBindableCollection<TCollection> bindableCollection, string sourcePath, object sourceObject)
		{
			// OneWay means the command flows only from the source into the control.
			bindableCollection.SetBinding(nameof(bindableCollection.SelectionChangedCommand), sourcePath, sourceObject, mode: BindingMode.OneWay);
		}

		public static void BindSelectionChangedCommand<TSource, TCollection>(this IBindableCollection<TCollection> bindableCollection, Expression<Func<TSource, object>> sourcePathGetter, object sourceObject)
		{
			bindableCollection.SetNestedBinding(nameof(bindableCollection.SelectionChangedCommand), sourcePathGetter, sourceObject, mode: BindingMode.OneWay);
		}

		public static void BindSelectedItem<TCollection>(this IBindableCollection<TCollection> bindableCollection, string sourcePath, object sourceObject, BindingMode mode)
        {
            // The caller picks the mode, so TwoWay can push selections made in the control back to
            // the source.
            bindableCollection.SetBinding(nameof(bindableCollection.SelectedObject), sourcePath, sourceObject, mode:mode);
        }
		
		public static void BindSelectedItem<TSource, TCollection>(this IBindableCollection<TCollection> bindableCollection, Expression<Func<TSource, object>> sourcePathGetter, object sourceObject, BindingMode mode)
		{
			bindableCollection.SetNestedBinding(nameof(bindableCollection.SelectedObject), sourcePathGetter, sourceObject, mode: mode);
		}

		public static void BindCollection<TCollection>(this IBindableCollection<TCollection> bindableCollection, string sourceCollectionPath, object sourceObject, IValueConverter converter = null, object converterParameter = null)
        {
            // An optional converter can reshape the source value before it becomes ItemsSource.
            bindableCollection.SetBinding(nameof(bindableCollection.ItemsSource), sourceCollectionPath, sourceObject, converter, converterParameter);
        }
		
		public static void BindCollection<TSource, TCollection>(this IBindableCollection<TCollection> bindableCollection, Expression<Func<TSource, object>> sourceCollectionPathGetter, object sourceObject, IValueConverter converter = null, object converterParameter = null)
		{
			bindableCollection.SetNestedBinding(nameof(bindableCollection.ItemsSource), sourceCollectionPathGetter, sourceObject, converter, converterParameter);
        }

	    public static void SetBinding<TCollection>(this IBindableCollection<TCollection> bindableCollection, string propertyName, string path, object sourceObject, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, BindingMode mode = BindingMode.Default)
	    {
			// The source object goes into the Binding itself, so the path is resolved against it
			// rather than against a binding context.
			var binding = new Binding(path, mode, converter, converterParameter, stringFormat, sourceObject);
		    NativeBindingHelpers.SetBinding(bindableCollection, propertyName, binding);
	    }
		
	    public static void SetNestedBinding<TSource, TCollection>(this IBindableCollection<TCollection> bindableCollection, string propertyName, Expression<Func<TSource, object>> sourcePathGetter, object sourceObject, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, BindingMode mode = BindingMode.Default)
	    {
			// Binding.Create turns the lambda into a path but takes no source argument, so Source
			// is set on the next line before the binding is attached.
			var binding = Binding.Create(sourcePathGetter, mode, converter, converterParameter, stringFormat);
		    binding.Source = sourceObject;
		    NativeBindingHelpers.SetBinding(bindableCollection, propertyName, binding);
	    }
    }
}
