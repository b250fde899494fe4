/*
 * Contract for a bindable item control: source items, a selected object, a selection-changed
 * command and change notification.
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
