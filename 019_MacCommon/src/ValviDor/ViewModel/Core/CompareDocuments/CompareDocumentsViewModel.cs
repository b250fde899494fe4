using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities.GUI;
using Mirilix.PDF;
using Mirilix.Types.Core.Enums;
using ValviDor.Model.Core;
using ValviDor.Model.Core.Interfaces;
using ValviDor.Model.PDF.Core;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.PageRange;
using Mac.Common.CompareDocuments;

namespace ValviDor.ViewModel.Core.CompareDocuments
{
	/// <summary>
	/// Compares document A (old) with document B (new) through the compare engine, with the preset
	/// in use. A document is picked among the open ones or browsed for; a browsed file joins the
	/// list. The area compared can be narrowed to a window selected on the page, and cleared again.
	/// OK compares and closes; when a document is missing, a page range is not valid or no result
	/// could be written, an alert says so and the dialog stays open.
	/// </summary>
	public class CompareDocumentsViewModel : WindowViewModel, ICompareDocumentsViewModel
	{
		private readonly CompareDocsServiceAPI _api;
		private readonly CompareDocumentsEngine _engine;
		private readonly ISelectWindowInteraction _selectWindowInteraction;
		private bool _doSplitScreen;
		private bool _useDimmer;
		private BBRectangleF? _compareWindow;

		/// <summary>
		/// The pick-points interaction is taken for aligning by points, which this dialog does not
		/// offer (its manual alignment is the compare window).
		/// </summary>
		public CompareDocumentsViewModel(CompareDocsPageRangeViewModel pDocA, CompareDocsPageRangeViewModel pDocB, ObservableCollection<string> pDocumentNames,
			CompareDocsServiceAPI pApi, CompareDocumentsEngine pEngine, IComparisonSettingsManager pSettingsManager,
			ISelectWindowInteraction pSelectWindowInteraction, IPickPointsInteraction pPickPointsInteraction)
		{
			DocA = pDocA;
			DocB = pDocB;
			DocumentNames = pDocumentNames;
			_api = pApi;
			_engine = pEngine;
			SettingsManager = pSettingsManager;
			_selectWindowInteraction = pSelectWindowInteraction;

			OutputOptions = Enum.GetValues(typeof(MarkupApplyMode)).Cast<MarkupApplyMode>()
				.Select(m => new DropDownItem<MarkupApplyMode>(m, m.ToString())).ToList();

			BrowseInputFileACommand = new RelayCommand(pArgs => BrowseInputFile(DocA));
			BrowseInputFileBCommand = new RelayCommand(pArgs => BrowseInputFile(DocB));
			BrowseOutputFolderCommand = new RelayCommand(pArgs => BrowseOutputFolder());
			SelectWindowCommand = new RelayCommand(pArgs => SelectWindow());
			ClearCommand = new RelayCommand(pArgs => CompareWindow = null);
			OkCommand = new RelayCommand(pArgs => Compare());
			CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
		}

		#region Labels
		public string LabelDocumentA => Resources.StrDocumentA;
		public string LabelDocumentB => Resources.StrDocumentB;
		public string LabelDocument => Resources.StrDocumentColon;
		public string LabelOutput => Resources.StrOutput;
		public string LabelApplyTo => Resources.StrApplyToColon;
		public string LabelManualAlign => Resources.StrManualAlign;
		public string LabelSelectWindow => Resources.StrSelectWindow;
		public string LabelClear => Resources.StrClear;
		public string LabelOtherOptions => Resources.StrOtherOptions;
		public string LabelSplitScreen => Resources.StrSplitScreen;
		public string LabelComparisonType => Resources.StrComparisonTypeColon;
		public string LabelTurnOnDim => Resources.StrTurnOnDimmer;
		#endregion

		public ObservableCollection<string> DocumentNames { get; private set; }

		public CompareDocsPageRangeViewModel DocA { get; private set; }

		public CompareDocsPageRangeViewModel DocB { get; private set; }

		/// <summary>
		/// The markup apply modes, one entry a value of the engine's enumeration.
		/// </summary>
		public IList<DropDownItem<MarkupApplyMode>> OutputOptions { get; private set; }

		public IComparisonSettingsManager SettingsManager { get; private set; }

		public bool DoSplitScreen
		{
			get { return _doSplitScreen; }
			set { SetValue(ref _doSplitScreen, value); }
		}

		public bool UseDimmer
		{
			get { return _useDimmer; }
			set { SetValue(ref _useDimmer, value); }
		}

		/// <summary>
		/// The area of the page to compare, in points; null compares the whole page.
		/// </summary>
		public BBRectangleF? CompareWindow
		{
			get { return _compareWindow; }
			private set { SetValue(ref _compareWindow, value); }
		}

		public ICommand BrowseInputFileACommand { get; private set; }
		public ICommand BrowseInputFileBCommand { get; private set; }
		public ICommand BrowseOutputFolderCommand { get; private set; }
		public ICommand SelectWindowCommand { get; private set; }
		public ICommand ClearCommand { get; private set; }
		public ICommand OkCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }

		/// <summary>
		/// Compares and closes with OK; false, after telling the user why, when it cannot.
		/// </summary>
		public bool Compare()
		{
			Document oldDocument = _api.GetDocument(DocA.FileName);
			Document newDocument = _api.GetDocument(DocB.FileName);
			if (oldDocument == null || newDocument == null || !DocA.IsValid || !DocB.IsValid
				|| _engine.Compare(oldDocument, DocA.PageIndexes, newDocument, DocB.PageIndexes, SettingsManager.Active, _compareWindow, _doSplitScreen, _useDimmer) == null)
			{
				DialogService?.ShowAlert(Mirilix.Apple.Resources.Resources.StrCompareDocuments, Resources.StrUnableToCompareDocuments, AlertButtons.OK, AlertIcons.Error);
				return false;
			}
			Close(BBDialogResult.OK);
			return true;
		}

		private void BrowseInputFile(CompareDocsPageRangeViewModel pDocument)
		{
			var filters = new[] { new FileDialogFilter(Mirilix.Apple.Resources.Resources.StrPDFFiles, new[] { ".pdf" }) };
			DialogService?.ShowOpenFile(null, null, filters, false, pResult =>
			{
				if (pResult.Result != BBDialogResult.Ok && pResult.Result != BBDialogResult.OK || pResult.Paths.Length == 0)
				{
					return;
				}
				if (!DocumentNames.Contains(pResult.Paths[0]))
				{
					DocumentNames.Add(pResult.Paths[0]);
				}
				pDocument.FileName = pResult.Paths[0];
			});
		}

		private void BrowseOutputFolder()
		{
			DialogService?.ShowOpenFolder(null, SettingsManager.Active.CustomSavePath, false, pResult =>
			{
				if ((pResult.Result == BBDialogResult.Ok || pResult.Result == BBDialogResult.OK) && pResult.Paths.Length > 0)
				{
					SettingsManager.Active.CustomSavePath = pResult.Paths[0];
				}
			});
		}

		private async void SelectWindow()
		{
			SelectWindowEventArgs selected = await _selectWindowInteraction.BeginInteraction();
			if (selected != null)
			{
				CompareWindow = selected.Rectangle;
			}
		}
	}
}
