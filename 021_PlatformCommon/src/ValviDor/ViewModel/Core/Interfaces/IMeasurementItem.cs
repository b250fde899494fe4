using System.ComponentModel;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// One row of the measurement totals: the kind (Key), its title, and the current and total
    /// values as shown, empty while there is none.
    /// </summary>
    public interface IMeasurementItem : INotifyPropertyChanged
    {
        string Key { get; }

        string Title { get; }

        string Current { get; }

        string Total { get; }
    }
}
