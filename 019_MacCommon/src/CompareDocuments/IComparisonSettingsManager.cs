using System.Collections.ObjectModel;
using System.ComponentModel;
using ValviDor.Model.Core.Interfaces;

namespace Mac.Common.CompareDocuments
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
