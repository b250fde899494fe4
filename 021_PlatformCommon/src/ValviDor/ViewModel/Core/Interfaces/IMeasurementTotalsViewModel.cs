using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ValviDor.ViewModel.Core.Interfaces
{
    /// <summary>
    /// The measurement totals panel: one item per kind of measurement, and the commands that
    /// clear the current values, the totals, or both.
    /// </summary>
    public interface IMeasurementTotalsViewModel : IViewModel
    {
        ObservableCollection<IMeasurementItem> MeasurementItemList { get; }

        /// <summary>
        /// The totals in short, for the button that shows them.
        /// </summary>
        string HeaderText { get; }

        ICommand ClearCurrentsCommand { get; }

        ICommand ResetTotalsCommand { get; }

        /// <summary>
        /// Empties the table: current values and totals.
        /// </summary>
        ICommand ClearTotalsCommand { get; }

        /// <summary>
        /// Whether the totals are shown detached from the properties toolbar.
        /// </summary>
        bool IsDetached { get; }

        ICommand DetachReattachCommand { get; }
    }
}
