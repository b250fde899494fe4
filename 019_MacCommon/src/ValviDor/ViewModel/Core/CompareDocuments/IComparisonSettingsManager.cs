using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ValviDor.ViewModel.Core.CompareDocuments
{
	/// <summary>
	/// The compare-documents presets the user can choose from, and the one in use.
	/// </summary>
	public interface IComparisonSettingsManager : INotifyPropertyChanged
	{
		ObservableCollection<IComparisonSettingsModel> Presets { get; }

		IComparisonSettingsModel Active { get; set; }
	}
}
