/*
 * Shared contract of the bindable controls: their item source, selected object and selection
 * command, with change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Xamarin.Forms.Mac
{
	public interface IBindableCollection<T> : INotifyPropertyChanged
	{
		ICommand SelectionChangedCommand { get; set; }

		T SelectedObject { get; set; }

		IEnumerable<T> ItemsSource { get; set; }
	}
}
