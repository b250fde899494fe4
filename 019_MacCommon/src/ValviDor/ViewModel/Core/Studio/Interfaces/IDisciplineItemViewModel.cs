using System.ComponentModel;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// A discipline the drawings can be filtered by; selecting it adds it to the filter.
    /// </summary>
    public interface IDisciplineItemViewModel : INotifyPropertyChanged
    {
        string Name { get; }

        bool IsSelected { get; set; }
    }
}
