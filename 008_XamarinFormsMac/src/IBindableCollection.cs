using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// These are the generic interface implementations needed for a UI control to support data binding with
    /// Xamarin Forms
    /// </summary>
    public interface IBindableCollection<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Setting it replaces the displayed items. A source that implements
        /// INotifyCollectionChanged is tracked for later edits.
        /// </summary>
        IEnumerable<T> ItemsSource { get; set; }
        ICommand SelectionChangedCommand { get; set; }
        /// <summary>
        /// Implementations keep this in step with the native selection in both directions.
        /// </summary>
        T SelectedObject { get; set; }
    }

    /// <summary>
    /// Extensions for the IBindableCollection interface. This is the actual extensions that end users should use
    /// to bind. I've defined extensions for each ABindableCollectionType I use to expose:
    /// 
    /// 1) BindSelectedItem
    /// 2) BindSelectionChangedCommand
    /// 3) BindCollection
    /// 
    /// Each of these has a Nested<T> extension method, which binds with the source an expression lambda. 
    /// This provides XCode intellisense, whereas the ones taking strings (not nested) requires the source property name to be hardcoded.
    /// This trades binding performance for maintanability as it provides intellisense, and thus property rename support
    /// to the binding.
    /// </summary>
    public static class IBindableCollectionExtensions
    {
        #region Binding Helper

        // some classes don't allow it. We'll only expose if the fields we need are still of the same type and name
        // otherwise we'll just make these same method signatures in the classes themselves.

        public static void BindSelectionChangedCommand<TCollection>(this IBindableCollection<TCollection> bindableCollection, string sourcePath, object sourceObject)
        {
            // OneWay, because a command only flows from the view model to the control.
            bindableCollection.SetBinding("SelectionChangedCommand", sourcePath, sourceObject, mode: BindingMode.OneWay);
        }

        public static void BindSelectionChangedCommand<TSource, TCollection>(this IBindableCollection<TCollection> bindableCollection, Expression<Func<TSource, object>> sourcePathGetter, object sourceObject)
        {
            // The command binding is OneWay in both overloads, because a command only flows from
            // the view model to the control.
            bindableCollection.SetNestedBinding("SelectionChangedCommand", sourcePathGetter, sourceObject, mode: BindingMode.OneWay);
        }

        public static void BindSelectedItem<TCollection>(this IBindableCollection<TCollection> bindableCollection, string sourcePath, object sourceObject, BindingMode mode, string updateSourceEventName = null)
        {
            // The caller picks the mode. TwoWay is what makes user picks flow back to the source,
            // through the PropertyChanged event of this object.
            bindableCollection.SetBinding("SelectedObject", sourcePath, sourceObject, updateSourceEventName, mode: mode);
        }

        /// <summary>
        /// With no mode given the selection is bound both ways, so a pick in the control reaches
        /// the source and a change in the source selects the item.
        /// </summary>
        public static void BindSelectedItem<TCollection>(this IBindableCollection<TCollection> bindableCollection, string sourcePath, object sourceObject)
        {
            BindSelectedItem(bindableCollection, sourcePath, sourceObject, BindingMode.TwoWay);
        }

        public static void BindSelectedItem<TSource, TCollection>(this IBindableCollection<TCollection> bindableCollection, Expression<Func<TSource, object>> sourcePathGetter, object sourceObject, BindingMode mode, string updateSourceEventName = null)
        {
            bindableCollection.SetNestedBinding("SelectedObject", sourcePathGetter, sourceObject, updateSourceEventName, mode: mode);
        }

        public static void BindCollection<TCollection>(this IBindableCollection<TCollection> bindableCollection, string sourceCollectionPath, object sourceObject, IValueConverter converter = null, object converterParameter = null)
        {
            // No mode is passed, so the binding default applies. A converter can turn a source
            // value into an IEnumerable of the item type.
            bindableCollection.SetBinding("ItemsSource", sourceCollectionPath, sourceObject, converter: converter, converterParameter: converterParameter);
        }

        public static void BindCollection<TSource, TCollection>(this IBindableCollection<TCollection> bindableCollection, Expression<Func<TSource, object>> sourceCollectionPathGetter, object sourceObject, IValueConverter converter = null, object converterParameter = null)
        {
            bindableCollection.SetNestedBinding("ItemsSource", sourceCollectionPathGetter, sourceObject, converter: converter, converterParameter: converterParameter);
        }

        // expose this function here in the interface to not allow users to use this binding with other
        // properties that don't conform to the IBindableCollection interface.

        /// <summary>
        /// Allows you to bind with the targets conforming to the INotifyPropertyChanged interface if you have hardcoded property paths.
        /// I'd recommend you use the nested binding instead as it provides intellisense and you just hardcode the target property names.
        /// 
        /// The target property name is propertyName here. You can pass in whatever property name to the native type you'd like to bind say as "Text" for a TextView, or "StringValue" for an NSTextField
        /// </summary>
        public static void SetBinding<TCollection>(this IBindableCollection<TCollection> bindableCollection, string propertyName, string path, object sourceObject, string updateSourceEventName = null, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, BindingMode mode = BindingMode.Default)
        {
            // The source is fixed on the binding itself, so it does not depend on any binding
            // context.
            var binding = new Binding(path, mode, converter: converter, converterParameter: converterParameter, stringFormat: stringFormat, source: sourceObject);
            NativeBindingHelpers.SetBinding(bindableCollection, propertyName, binding, updateSourceEventName);
        }

        /// <summary>
        /// Allows you to bind with the targets conforming to the INotifyPropertyChanged interface with intellisense in the IDE.
        /// 
        /// The target property name is propertyName here. You can pass in whatever property name to the native type you'd like to bind say as "Text" for a TextView, or "StringValue" for an NSTextField
        /// </summary>
        public static void SetNestedBinding<TSource, TCollection>(this IBindableCollection<TCollection> bindableCollection, string propertyName, Expression<Func<TSource, object>> sourcePathGetter, object sourceObject, string updateSourceEventName = null, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, BindingMode mode = BindingMode.Default)
        {
            // The path is taken from the expression. The source is set afterwards, because
            // Binding.Create gets no source here.
            var binding = Binding.Create(sourcePathGetter, mode: mode, converter: converter, converterParameter: converterParameter, stringFormat: stringFormat);
            binding.Source = sourceObject;
            // updateSourceEventName, when given, names the event on this object that pushes values
            // back to the source.
            NativeBindingHelpers.SetBinding(bindableCollection, propertyName, binding, updateSourceEventName);
        }
        #endregion
    }
}
