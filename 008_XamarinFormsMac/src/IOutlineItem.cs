/*
 * Exposes the data object behind an outline item; covariant in T.
 */
using System.ComponentModel;

namespace Xamarin.Forms.Mac
{
    public interface IOutlineItem<out T> where T : class, INotifyPropertyChanged
    {
        T Data { get; }
    }
}
