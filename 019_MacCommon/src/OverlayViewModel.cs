namespace Mac.Common
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading.Tasks;
	using Mirilix.Apple.PDF;
	using Mirilix.Core.Application;
	using Mirilix.Core.Graphics;
	using Mirilix.Framework.Util;
	using Mirilix.PDF;
	using static Mirilix.PDF.Documents;
	using Mirilix.PDF.OptionalContent;
	using Mirilix.PDF.Util;

	/// <summary>
	/// View model for the overlay dialog; the first layer added becomes the target and every later
	/// layer is an overlay, so list order carries meaning.
	/// </summary>
	public class OverlayViewModel : ProgressDialogViewModel
	{
		public readonly string Title;
		/// <summary>
		/// Column identifiers compared against the table column identifiers in the table delegate;
		/// they must match the identifiers set on the view's columns.
		/// </summary>
		public const string DOCUMENT = "DOCUMENT";
		public const string COLOR = "COLOR";
		public const string PAGES = "PAGES";
		public const string LAYER = "LAYER";
		private const string ALIGN_POINTS_DIALOG_NAME = "AlignPointsMessage";

		private readonly IOverlayModel _model;
		private List<PlatformCommon.DocumentLayerItem> _overlayLayers;
		private int _selectedLayerIndex;
		private readonly Action _completionAction;
		private bool _alignPointsEnabled;
		private bool _modifyDeleteEnabled;
		private bool _addOpenDocsEnabled;

		public OverlayViewModel(IOverlayModel pModel, string pTitle, Action pCompletionAction)
		{
			this._model = pModel;
			this.Title = pTitle;
			this._overlayLayers = new List<PlatformCommon.DocumentLayerItem>();
			this._completionAction = pCompletionAction;
			// The active document is added before ExamineOpenDocs runs, so the open-documents
			// button reflects the layer it just created.
			AddCurrentDocument();
			ExamineOpenDocs();
		}

		public event PresentDialogEventHandler PresentAddLayer;
		public event PresentDialogEventHandler PresentEditLayer;
		public event PresentDialogEventHandler PresentDocumentDetails;
		public event PresentProgressDialogEventHandler PresentProgressDialog;

		public event EventHandler<EventArgs> CloseForAlignPoints;
		public event EventHandler<ReopenOverlayEventArgs> ReOpenAfterAlignPoints;

		/// <summary>
		/// Collection of overlay items.
		/// </summary>
		public List<PlatformCommon.DocumentLayerItem> Layers
		{
			get
			{
				return this._overlayLayers;
			}
			private set
			{
				this._overlayLayers = value;
				this.NotifyPropertyChanged("Layers");
			}
		}

		public int SelectedLayerIndex
		{
			get
			{
				return this._selectedLayerIndex;
			}

			set
			{
				this._selectedLayerIndex = value;
				this.NotifyPropertyChanged("SelectedLayerIndex");
			}
		}

		public bool ModifyDeleteEnabled
		{
			get
			{
				return this._modifyDeleteEnabled;
			}

			set
			{
				this._modifyDeleteEnabled = value;
				this.NotifyPropertyChanged("ModifyDeleteEnabled");
			}
		}

		public bool AddOpenDocsEnabled
		{
			get
			{
				return this._addOpenDocsEnabled;
			}

			set
			{
				this._addOpenDocsEnabled = value;
				this.NotifyPropertyChanged("AddOpenDocsEnabled");
			}
		}

		public bool AlignPointsEnabled
		{
			get
			{
				// Alignment needs at least one layer; the _alignPointsEnabled field is not
				// consulted here.
				return this._overlayLayers.Count > 0;
			}
		}

		public bool ShouldPresentAddDialogOnOpen
		{
			get
			{
				// With one document or none open there is nothing else to pick from the open list,
				// so the add dialog is shown straight away.
				return Mirilix.Framework.Redline.Core.Documents.Count <= 1;
			}
		}

		public void ChangeSelection(int index)
		{
			ModifyDeleteEnabled = true;
			SelectedLayerIndex = index;
		}

		public void RemoveSelection()
		{
			ModifyDeleteEnabled = false;
		}

		public void ExamineOpenDocs()
		{
			bool showOpenDocsButton = false;

			// The button only appears when another open document is not yet a layer; with no
			// layers it stays off even if several documents are open.
			if (Mirilix.Framework.Redline.Core.Documents.Count > 1 && Layers?.Count > 0)
			{
				IEnumerable<string> existing = Layers.Select(d => d.Document.FileName);
				if (Mirilix.Framework.Redline.Core.Documents.Any(d => !existing.Contains(d.FileName)))
				{
					showOpenDocsButton = true;
				}
			}

			AddOpenDocsEnabled = showOpenDocsButton;
		}

		/// <summary>
		/// After OK clicked in the view, starts processing of the overlay pages dialog and output documents. Also performs the <see name="completionAction"/> delegate.
		/// </summary>
		public void ProcessOverlay()
		{
			// The model receives the same list instance, not a copy, so later edits to Layers are
			// seen by the model.
			_model.Layers = this.Layers;

			// The overlay runs off the main thread; both callbacks marshal back to it because
			// Increment and Finished drive the progress dialog.
			Task.Run(() => this._model.ProcessOverlay(
				pProgressCallback: pProgress =>
				{
					MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
					{
						this.Increment = pProgress;
						// Progress is a fraction from 0 to 1, matching the progress bar's 0 to 1
						// range, so reaching 1 also marks the work finished.
						if (this.Increment >= 1)
						{
							Finished = true;
						}
					});
				},

				pFinished: () =>
				{
					MainThreadInvoker.ExecuteInvokeOnMainThread(() =>
					Finished = true);
				}));
			// The progress dialog is presented and the completion action invoked right after the
			// task is queued, without waiting for the overlay to end.
			PresentProgressDialog?.Invoke(this);
			this._completionAction?.Invoke();
		}

		public void Close()
		{
			this._completionAction?.Invoke();
		}

		public string GetPagesValue(PlatformCommon.DocumentLayerItem pLayer)
		{
			switch (pLayer.PageRangeType)
			{
				case PlatformCommon.PageRangeEnum.All:
				default:
					// An empty Document falls back to the bare "All pages" text rather than a page
					// count.
					if (pLayer.Document != null)
					{
						return $"{Mirilix.Apple.Resources.Resources.StrAllPages} (1 - {pLayer.Document.DocCatalog.Pages.Count})";
					}
					else
					{
						return Mirilix.Apple.Resources.Resources.StrAllPages;
					}

				case PlatformCommon.PageRangeEnum.Current:
					if (pLayer.CurrentPageIndex > -1)
					{
						// Page indexes are zero-based internally and shown one-based, so index 4
						// is shown as 5.
						return $"{Mirilix.Apple.Resources.Resources.StrCurrent} ({pLayer.CurrentPage.Index + 1})";
					}
					else
					{
						return Mirilix.Apple.Resources.Resources.StrCurrent;
					}

				case PlatformCommon.PageRangeEnum.CustomList:
					var pagesToAdd = new List<int>();

					// Stored page numbers are zero-based; each is shifted by one before being
					// collapsed into a range string, so 0,1,2 become 1,2,3.
					for (var i = 0; i < pLayer.Pages.Count; i++)
					{
						pagesToAdd.Add(pLayer.Pages[i] + 1);
					}

					var pageRange = PlatformCommon.PlatformCommonUtilities.GetPageRangeFromList(pagesToAdd);

					return $"{pageRange} {Mirilix.Apple.Resources.Resources.StrOf} {pLayer.Document.DocCatalog.Pages.Count}";
			}
		}

		public void InvokePresentAddLayer()
		{
			PresentAddLayer?.Invoke();
		}

		public void InvokePresentEditLayer()
		{
			PresentEditLayer?.Invoke();
			// Editing clears the selection state so modify and delete stay disabled until a row is
			// selected again.
			ModifyDeleteEnabled = false;
		}

		public void InvokeAddOpenFiles()
		{
			try
			{
				foreach (var openDoc in Mirilix.Framework.Redline.Core.Documents)
				{
					if (!Layers.Select(o => o.Document.FileName).Contains(openDoc.FileName))
					{
						// Each new layer takes the next default colour by current layer count and
						// shows only the first page, index 0.
						AddLayer(openDoc, null, new List<int> { 0 }, BBColor.FromArgb(GetPreferenceLineColor(Layers.Count, PlatformCommon.DocumentLayerItem.DLIType.Close)), GetUniqueLayerName(openDoc));
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				// Raised in finally so the table refreshes with whatever layers were added even if
				// one addition threw.
				NotifyPropertyChanged("Layers");
			}
		}

		public void DeleteLayer()
		{
			// Only the upper bound is checked; the index comes from the table selection.
			if (SelectedLayerIndex <= this._overlayLayers.Count - 1)
			{
				this._overlayLayers.RemoveAt(SelectedLayerIndex);
				ModifyDeleteEnabled = false;
				this.NotifyPropertyChanged("Layers");
				ExamineOpenDocs();
			}
		}

		public void AddLayer(Document pDoc, Page pActivePage, List<int> pSelectedPages, BBColor pLayerColor, string pLayerName)
		{
			var dli = CreateLayerItem(pDoc, pActivePage, pSelectedPages, pLayerColor, pLayerName);

			this.Layers.Add(dli);
			this.NotifyPropertyChanged("Layers");
			ExamineOpenDocs();
		}

		public void AddLayer(PlatformCommon.DocumentLayerItem pLayerItem)
		{
			this.Layers.Add(pLayerItem);
			this.NotifyPropertyChanged("Layers");
			ExamineOpenDocs();
		}

		public PlatformCommon.DocumentLayerItem CreateLayerItem(Document pDoc, Page pActivePage, List<int> pSelectedPages, BBColor pLayerColor, string pLayerName)
		{
			PlatformCommon.DocumentLayerItem result = null;

			// The first layer in the list is created as the target and all others as overlays; the
			// type decides which colour column and point behaviour apply.
			if (this._overlayLayers.Count == 0)
			{
				// use pActivePage first then current page (pActivePage won't always exist or won't always be on the selected page)
				result = new PlatformCommon.DocumentLayerItem(null, pDoc, pSelectedPages, pActivePage != null ? pActivePage.Index : 0, pLayerName, pLayerColor, false, PlatformCommon.DocumentLayerItem.DLIType.Target);
			}
			else
			{
				// use pActivePage first then current page (pActivePage won't always exist or won't always be on the selected page)
				result = new PlatformCommon.DocumentLayerItem(null, pDoc, pSelectedPages, pActivePage != null ? pActivePage.Index : 0, pLayerName, pLayerColor, false, PlatformCommon.DocumentLayerItem.DLIType.Close);
			}

			return result;
		}

		/// <summary>
		/// Reopens layer documents that live in the temp folder, then gathers the align points for each layer.
		/// </summary>
		public void AlignPoints()
		{
			foreach (var dli in this._overlayLayers)
			{
				// Documents that are not open in a tab are reopened first, because point picking
				// switches to each layer's tab and stops if none is found.
				TransferDocumentFromTemp(dli);
			}

			GetManualPoints();
		}

		/// <summary>
		/// Clears the align points of every layer.
		/// </summary>
		public void ClearAlignment()
		{
			foreach (var dli in this.Layers)
			{
				dli.AlignPoints = null;
			}
		}

		private void GetManualPoints()
		{
			// Unsubscribed both on cancel and after the last document, so it must be subscribed
			// once per alignment run.
			PlatformCommon.AApplicationBase.Core.GetPointsCancelled += GetManualPointsCancelled;

			var isFirstDoc = true;
			var pageIndex = 0;
			var tempPointsList = new List<PlatformCommon.DocumentLayerItem>();
			var preExistingRotation = 0;
			List<BBPointF> preExistingPoints = null;

			foreach (var dli in this.Layers)
			{
				tempPointsList.Add(dli);
			}

			// recursively perform the getpoints for each doc, this is so that points windows dont' nuke each other
			SetUpEachDoc(tempPointsList, pageIndex, preExistingPoints, isFirstDoc, preExistingRotation);
		}

		/// <summary>
		/// If get manual points for each document is cancelled.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void GetManualPointsCancelled(object sender, EventArgs e)
		{
			ClearAlignment();
			PlatformCommon.AApplicationBase.Core.GetPointsCancelled -= GetManualPointsCancelled;
			DoReOpenAfterAlignPoints(new ReopenOverlayEventArgs(ReopenOverlayEventArgs.ReopenOverlayOptions.Cancelled));
		}

		/// <summary>
		/// Recursively perform the getpoints for each doc so that points windows don't nuke each other
		/// </summary>
		/// <param name="pDliList"></param>
		/// <param name="pIndex"></param>
		/// <param name="pPreExistingPointsList"></param>
		/// <param name="pFirstDoc"></param>
		/// <param name="pPreExistingRotation"></param>
		private void SetUpEachDoc(List<PlatformCommon.DocumentLayerItem> pDliList, int pIndex, List<BBPointF> pPreExistingPointsList, bool pFirstDoc, int pPreExistingRotation)
		{
			var currentDli = pDliList[pIndex];
			var viewManager = PlatformCommon.AApplicationBase.Core.ActiveDocumentContext;

			if (viewManager == null || viewManager.Document != currentDli.Document)
			{
				// if the document is not the active document, try switching to it for the point setting
				var tempTab = Application.AApplicationMac.Core.DocumentViewManager.ActiveViewManager.GetTab(currentDli.Document);
				if (tempTab == null)
				{
					// With no tab for this document the chain stops silently, leaving the cancel
					// handler subscribed and the dialog closed.
					return;
				}
				else
				{
					if (tempTab.ViewManager != Application.AApplicationMac.Core.DocumentViewManager.ActiveViewManager)
					{
						Application.AApplicationMac.Core.DocumentViewManager.DoActivate(tempTab.ViewManager);
					}

					tempTab.ViewManager.ActiveTab = tempTab;
				}
			}

			// Read again because activating another tab changes the active document context.
			viewManager = PlatformCommon.AApplicationBase.Core.ActiveDocumentContext;

			// set the page to the first doc's first page
			if (viewManager.ActivePageIndex != currentDli.StartPage - 1)
			{
				viewManager.ActivePageIndex = currentDli.StartPage - 1;
			}

			// SHow again for tell user to align the points
			if (pFirstDoc && Application.AApplicationMac.Core.ShowAgainManager.ShowAgain(ALIGN_POINTS_DIALOG_NAME))
			{
				var dlg = new AppKit.NSAlert();
				dlg.ShowsSuppressionButton = true;
				dlg.MessageText = Mirilix.Apple.Resources.Resources.StrAlignPointsDialog;
				dlg.RunModal();

				if (dlg != null && dlg.SuppressionButton.State == AppKit.NSCellStateValue.On)
				{
					PlatformCommon.AApplicationBase.Core.ShowAgainManager.SetShowAgain(ALIGN_POINTS_DIALOG_NAME, false);
				}
			}

			// close the overlay, initiating the AddOverlayWindow to close but not nilling the variable.
			DoCloseForAlignPoints(EventArgs.Empty);

			// initiate the part of the process that gathers the points (3), used with the Point Setting Tool
			PlatformCommon.AApplicationBase.Core.GetPoints(3, false, pPreExistingPointsList, pPreExistingRotation, currentDli.IsTarget, (points) =>
			 {
				 this.GetManualPointsCompletion(pDliList, pIndex, pPreExistingPointsList, pFirstDoc, pPreExistingRotation, points);
			 });
		}

		private void GetManualPointsCompletion(List<PlatformCommon.DocumentLayerItem> pDliList, int pIndex, List<BBPointF> pPreExistingPointsList, bool pFirstDoc, int pPreExistingRotation, BBPointF[] pPointsArray)
		{
			// when Getpoint commands are cancelled, it passes back a null pPointsArray
			if (pPointsArray == null)
			{
				// loop through and clear the align points so that we can have a
				// good reading of which docs have set align points. Basically
				// tells us that we cancelled so we need to re-enable the
				// show addOpenFiles button.
				foreach (var layer in this.Layers)
				{
					layer.AlignPoints = null;
				}

				return;
			}

			// save off the current active page
			var activePage = (PlatformCommon.AApplicationBase.Core.ActiveDocumentContext as PlatformCommon.DocumentContext).ActivePage;

			// save off the layer item based on the index
			var dli = pDliList[pIndex];

			// if we don't have preExisting points (coming from a user recreating the ovelays or otherwise).
			if (pPreExistingPointsList == null)
			{
				// get the points set, and the rotation
				pPreExistingPointsList = new List<BBPointF>(pPointsArray);
				pPreExistingRotation = activePage.Rotate;
			}

			// passing true rotates points so that we can save align points with the base rotation of the active page
			RotatePoints(activePage, ref pPointsArray, true);

			// save off the temp array using the align item
			dli.AlignPoints = pPointsArray;

			// set the page range type to current page
			// the range for aligned pages is never multi page, so set it here
			dli.ForceRangeToSinglePage(activePage.Index);

			// increment index
			pIndex++;

			// if the index is not greater than the docs we're overlaying, continue with the next doc
			if (pIndex < pDliList.Count)
			{
				// recursive, get points on next doc
				SetUpEachDoc(pDliList, pIndex++, pPreExistingPointsList, false, pPreExistingRotation);
			}
			else
			{
				// unsubscribe from the get points cancelled event
				PlatformCommon.AApplicationBase.Core.GetPointsCancelled -= GetManualPointsCancelled;
				DoReOpenAfterAlignPoints(new ReopenOverlayEventArgs(ReopenOverlayEventArgs.ReopenOverlayOptions.Successful));
			}
		}

		/// <summary>
		/// Rotates align points based on page rotation.
		/// </summary>
		/// <param name="pPage">The page the points reside on</param>
		/// <param name="pPoints">The array of points to be rotated</param>
		/// <param name="pInvert">If the Matrix should be inverted, using true here rotates the points counter-clockwise to figure
		/// out the unrotated orientation. False rotates the points clockwise to set up the current rotated orientation</param>
		private void RotatePoints(Page pPage, ref BBPointF[] pPoints, bool pInvert)
		{
			// Only rotations of 0, 90, 180 and 270 are handled; any other value is rotated without
			// a translation.
			if (pPage.Rotate != 0)
			{
				var matrix = BBMatrix.Identity;

				switch (pPage.Rotate)
				{
					case 90:
						// Translation then rotation maps the rotated page back onto positive
						// coordinates; for 90 degrees the shift is the page height less one.
						matrix.Translate(pPage.Height - 1, 0);
						break;

					case 180:
						matrix.Translate(pPage.Width, pPage.Height);
						break;

					case 270:
						matrix.Translate(0, pPage.Width - 1);
						break;
				}

				matrix.Rotate(pPage.Rotate);

				if (pInvert)
				{
					matrix.Invert();
				}

				matrix.TransformPoints(pPoints);
			}
		}

		/// <summary>
		/// Transfers the document from temp folder to a new open document
		/// </summary>
		/// <param name="pDocItem"></param>
		/// <returns></returns>
		private bool TransferDocumentFromTemp(PlatformCommon.PageRangeDocItem pDocItem)
		{
			// We're going to open it again so we can assign it to a new Document
			if (PlatformCommon.AApplicationBase.Core.FindDocumentContext(pDocItem.Document) == null)
			{
				var source = pDocItem.Document.DMSDocument;
				// The file is reopened from its path with its original DMS source so the layer
				// points at a document that has a live tab.
				var path = pDocItem.FileName;
				var result = DocumentOpenResultEnu.NotDeterminedYet;

				//call api helper
				var doc = Mirilix.Framework.Redline.Core.Documents.Open(path, false, ref result, false, source, null);

				//replace document contents
				if (!pDocItem.ReplaceDocument(doc, null, 0))
				{
					return false;
				}
			}

			return true;
		}

		private void AddCurrentDocument()
		{
			if (PlatformCommon.AApplicationBase.Core.ActiveDocument != null)
			{
				// use the current page for point pages as well as the current page for layer creation
				AddLayer(Application.AApplicationMac.Core.ActiveDocument, null, null, BBColor.FromArgb(GetPreferenceLineColor(0, PlatformCommon.DocumentLayerItem.DLIType.Target)), GetUniqueLayerName(Application.AApplicationMac.Core.ActiveDocument));
			}
		}

		/// <summary>
		/// Gets the unique layer name for list of overlay layers in this dialog
		/// </summary>
		/// <param name="pDocument">The document to get the title correct</param>
		/// <returns></returns>
		public string GetUniqueLayerName(Document pDocument)
		{
			// get the used layer number for the list of layers
			var usedLayerNumber = 0;
			var usedLayerName = Path.GetFileNameWithoutExtension(pDocument.FileName);
			var result = usedLayerName;
			var hasDupe = true;

			// Repeats until a full pass finds no clash, because a renamed candidate may collide
			// with a name checked earlier; for "plan" with layer "plan" and group "plan1" it ends
			// at "plan2".
			while (hasDupe)
			{
				hasDupe = false;
				if (OCGroupsExist(pDocument))
				{
					foreach (OCGroup item in pDocument.DocCatalog.OCProperties.GetOCGroups())
					{
						if (result == item.Name)
						{
							result = usedLayerName + (++usedLayerNumber);
							hasDupe = true;
						}
					}
				}

				foreach (var layer in this.Layers)
				{
					// Layers of the same document are skipped, so reopening a document's own layer
					// never renames it.
					if (layer.Document != pDocument && layer.LayerName == result)
					{
						result = usedLayerName + (++usedLayerNumber);
						hasDupe = true;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Determines if OCgroups Exist
		/// </summary>
		/// <param name="pDocument">the current document</param>
		/// <returns>bool if document OC Properties are not null</returns>
		private static bool OCGroupsExist(Document pDocument)
		{
			return pDocument != null && pDocument.DocCatalog != null && pDocument.DocCatalog.OCProperties != null;
		}

		/// <summary>
		/// This is used to get the color based on a color wells count (or current color order) and a type of color well
		///
		/// For instance, Target file, index 0 would return the target pick list color for target color wells (at index 0)
		///     and would return the overlay pick list color for overlay color wells (at index 0)
		///
		/// A column will be made based on the DLIType for easy tracking
		/// </summary>
		/// <param name="pIndex">Index of the color that we want for a color well at this index</param>
		/// <param name="pDLIType">DocumentLayerItemType, determines the column that we're looking at</param>
		/// <returns></returns>
		public static int GetPreferenceLineColor(int pIndex, PlatformCommon.DocumentLayerItem.DLIType pDLIType)
		{
			if (pDLIType == PlatformCommon.DocumentLayerItem.DLIType.Target || pDLIType == PlatformCommon.DocumentLayerItem.DLIType.Close)
			{
				switch (pIndex)
				{
					case 0:
						return APreferences.Keg.OverlayPagesColor1;

					case 1:
						return APreferences.Keg.OverlayPagesColor2;

					case 2:
						return APreferences.Keg.OverlayPagesColor3;

					case 3:
						return APreferences.Keg.OverlayPagesColor4;

					case 4:
						return APreferences.Keg.OverlayPagesColor5;

					case 5:
						return APreferences.Keg.OverlayPagesColor6;

					case 6:
						return APreferences.Keg.OverlayPagesColor7;

					case 7:
					default:
						return APreferences.Keg.OverlayPagesColor8;
				}
			}
			else
			{
				switch (pIndex)
				{
					case 0:
						return APreferences.Keg.LayerAddPagesColor1;

					case 1:
						return APreferences.Keg.LayerAddPagesColor2;

					case 2:
						return APreferences.Keg.LayerAddPagesColor3;

					case 3:
						return APreferences.Keg.LayerAddPagesColor4;

					case 4:
						return APreferences.Keg.LayerAddPagesColor5;

					case 5:
						return APreferences.Keg.LayerAddPagesColor6;

					case 6:
						return APreferences.Keg.LayerAddPagesColor7;

					case 7:
					default:
						return APreferences.Keg.LayerAddPagesColor8;
				}
			}
		}

		protected virtual void DoCloseForAlignPoints(EventArgs e)
		{
			CloseForAlignPoints?.Invoke(this, e);
		}

		protected virtual void DoReOpenAfterAlignPoints(ReopenOverlayEventArgs e)
		{
			ReOpenAfterAlignPoints?.Invoke(this, e);
		}

		public delegate void PresentDialogEventHandler();

		public delegate void PresentProgressDialogEventHandler(OverlayViewModel pViewModel);

		public class ReopenOverlayEventArgs : EventArgs
		{
			public ReopenOverlayEventArgs(ReopenOverlayOptions pOption)
			{
				this.Selected = pOption;
			}

			public ReopenOverlayOptions Selected { get; private set; }

			public enum ReopenOverlayOptions
			{
				Cancelled,
				Successful
			}
		}
	}
}
