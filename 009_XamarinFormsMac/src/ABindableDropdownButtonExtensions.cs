/*
 * Gives the dropdown button its own SelectionChangedCommand binding methods, each of which sets
 * the shared OneWay binding and then calls BindToCommand with the same source. Because the
 * receiver type here is more specific, C# overload resolution picks these over the interface
 * versions for dropdown instances.
 */
using System;
using System.Linq.Expressions;

namespace Xamarin.Forms.Mac
{
	public static class ABindableDropdownButtonExtensions
	{
		public static void BindSelectionChangedCommand<TCollection>(this ABindableDropdownButton<TCollection> bindableCollection, string sourcePath, object sourceObject)
		{
			IBindableCollectionExtensions.BindSelectionChangedCommand<TCollection>(bindableCollection, sourcePath, sourceObject);
			bindableCollection.BindToCommand(sourceObject, sourcePath);
		}

		public static void BindSelectionChangedCommand<TSource, TCollection>(this ABindableDropdownButton<TCollection> bindableCollection, Expression<Func<TSource, object>> sourcePathGetter, object sourceObject)
		{
			IBindableCollectionExtensions.BindSelectionChangedCommand<TSource, TCollection>(bindableCollection, sourcePathGetter, sourceObject);
			bindableCollection.BindToCommand(sourceObject, sourcePathGetter);
		}
	}
}
