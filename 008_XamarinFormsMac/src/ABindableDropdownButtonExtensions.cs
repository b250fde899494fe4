/*
 * Binds one view-model command to a dropdown button twice: as the collection's
 * SelectionChangedCommand, which the button runs after a selection, and through
 * NSButtonExtensions.BindToCommand as the button's own command. Both overloads do the same thing,
 * one taking a property path string and the other a lambda naming the property.
 */
using System;
using System.Linq.Expressions;

namespace Xamarin.Forms.Mac
{
    /// <summary>
    /// Binds the selection changed command of a dropdown button both as the collection's command and as the button's command.
    /// </summary>
    public static class ABindableDropdownButtonExtensions
    {
        public static void BindSelectionChangedCommand<TCollection>(this ABindableDropdownButton<TCollection> bindableCollection, string sourcePath, object sourceObject)
        {
            IBindableCollectionExtensions.BindSelectionChangedCommand<TCollection>(bindableCollection, sourcePath, sourceObject);
            NSButtonExtensions.BindToCommand(bindableCollection, sourceObject, sourcePath, null, null);
        }

        public static void BindSelectionChangedCommand<TSource, TCollection>(this ABindableDropdownButton<TCollection> bindableCollection, Expression<Func<TSource, object>> sourcePathGetter, object sourceObject)
        {
            IBindableCollectionExtensions.BindSelectionChangedCommand<TSource, TCollection>(bindableCollection, sourcePathGetter, sourceObject);
            NSButtonExtensions.BindToCommand<TSource>(bindableCollection, sourceObject, sourcePathGetter, null, null);
        }
    }
}
