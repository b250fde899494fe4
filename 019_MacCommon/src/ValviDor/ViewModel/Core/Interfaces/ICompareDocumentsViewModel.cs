using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Types.Core.Enums;
using ValviDor.Model.Core;
using ValviDor.ViewModel.Core.PageRange;
using Mac.Common.CompareDocuments;

namespace ValviDor.ViewModel.Core.Interfaces
{
	/// <summary>
	/// The compare-documents dialog: the old (A) and new (B) document with their pages, the
	/// preset in use and where its output goes, the area to compare, and what to turn on for
	/// viewing the result.
	/// </summary>
	public interface ICompareDocumentsViewModel : IViewModel, INotifyPropertyChanged
	{
		string LabelDocumentA { get; }
		string LabelDocumentB { get; }
		string LabelDocument { get; }
		string LabelOutput { get; }
		string LabelApplyTo { get; }
		string LabelManualAlign { get; }
		string LabelSelectWindow { get; }
		string LabelClear { get; }
		string LabelOtherOptions { get; }
		string LabelSplitScreen { get; }
		string LabelComparisonType { get; }
		string LabelTurnOnDim { get; }

		ObservableCollection<string> DocumentNames { get; }

		CompareDocsPageRangeViewModel DocA { get; }

		CompareDocsPageRangeViewModel DocB { get; }

		IList<DropDownItem<MarkupApplyMode>> OutputOptions { get; }

		IComparisonSettingsManager SettingsManager { get; }

		bool DoSplitScreen { get; set; }

		bool UseDimmer { get; set; }

		ICommand BrowseInputFileACommand { get; }
		ICommand BrowseInputFileBCommand { get; }
		ICommand BrowseOutputFolderCommand { get; }
		ICommand SelectWindowCommand { get; }
		ICommand ClearCommand { get; }
		ICommand OkCommand { get; }
		ICommand CancelCommand { get; }
	}
}
