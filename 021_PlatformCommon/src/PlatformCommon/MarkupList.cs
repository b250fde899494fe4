/*
 * Keeps a markup list view model in step with the annotations of the active document. It holds the
 * column set, groups thread-root markups into sections keyed by the selected column's sort string,
 * and raises events so a view can insert, delete, update or select rows. The constructor
 * subscribes to document, page, dispatcher and batch events, and UnSubscribe detaches the same
 * handlers. A full load goes RebuildMarkupList → AddAnnotationMarkup for each page annotation →
 * Rebuild, which regroups on the main thread under _syncRoot; single edits go through
 * ProcessOnAdd, ProcessOnUpdate and ProcessOnDelete, which patch the node model in place. Filter
 * state lives per document context under the FILTERS key, while column widths, visibility, order
 * and custom columns round-trip through LoadUserSettings and SaveUserSettings.
 */
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Framework;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Util;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Columns;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Security;
using Mirilix.PDF.Util;
using ValviDor.Model.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml;

namespace PlatformCommon
{
	/// <summary>
	/// Acts as both the markup list view model and a user settings participant, so the column
	/// layout it owns is what gets persisted.
	/// </summary>
	public class MarkupList:IMarkupListViewModel, IUserSettings
	{
		/// <summary>
		/// Key under which each document context stores its MarkupFilterInfo through
		/// GetData/SetData, so filters are kept per document rather than per list.
		/// </summary>
		public const string FILTERS = "MarkupTabFilters";

		/// <summary>
		/// Thread-root markups currently shown. Rebuild assigns it from its argument, so after a
		/// search it holds only the hits, which SearchPartial relies on.
		/// </summary>
		private List<AnnotationMarkup> m_oMarkups;

		/// <summary>
		/// Sectioned row model. Both Rebuild and RebuildMarkupList replace it with a new
		/// MarkupNodes, so a view should re-read MarkupNodes after OnRebuild rather than keep an
		/// old reference.
		/// </summary>
		private IMarkupListModel m_oMarkupNodes;
		
		public event Handler OnColumnSelected;
		public event Handler OnMarkupListLoadStart;
		public event Handler OnMarkupListLoadEnd;
		public event Handler OnColumnsReordered;
		public event Handler OnRebuild;
		public event HandlerIndexPaths OnAnnotationsSelected;
		public event HandlerAnnotationInt OnReplyAdded;
		public event HandlerIndexPaths OnAnnotationsAdded;
		public event HandlerIndexPathsINode OnAnnotationsDeleted;
		public event HandlerIndexPaths OnAnnotationsUpdated;
		public event HandlerIndexPaths OnStatusOrCheckmarkChange;
		public event Handler OnBatchStart;
		public event Handler OnBatchFinish;

		public StatusColumn StatusColumn { get; private set; }

		public CommentsColumn CommentsColumn { get; private set; }

		public LockColumn LockColumn { get; private set; }

		public CheckmarkColumn CheckmarkColumn { get; private set; }

		public List<AMarkupColumn> Columns { get; private set; }

		public IMarkupListModel MarkupNodes
		{
			get { return m_oMarkupNodes; }
		}
		
		/// <summary>
		/// Column that decides both section grouping and sorting; it defaults to the Page column,
		/// which sits at index 1 after InitializeColumns.
		/// </summary>
		public AMarkupColumn SelectedColumn { get; private set; }

		public bool SortAscending { get; private set; }

		/// <summary>
		/// Serialization keys in display order. It may hold keys with no matching column (for
		/// example, from older settings); RebuildColumnOrder skips those.
		/// </summary>
		public List<string> ColumnDisplayOrder { get; private set; }

		/// <summary>
		/// Custom columns created from the document catalog's BSIColumns; each one is also in
		/// Columns, so both lists must be edited together.
		/// </summary>
		public List<AMarkupColumn> UserDefinedColumns { get; private set; }

		/// <summary>
		/// Text of the previous search, used to decide whether the next search may narrow the last
		/// result instead of scanning every page.
		/// </summary>
		private string LastSearchText { get; set; }
		
		public int ActiveColumnIndex
		{
			// IndexOf gives -1 when SelectedColumn is not in Columns; that case and index 0 both
			// yield 0, so the saved value is always a valid index.
			get
			{
				var index = Columns.IndexOf(SelectedColumn);
				return index > 0 ? index : 0;
			}
		}

		/// <summary>
		/// Lock shared by AddAnnotationMarkup, ProcessOnDelete and Rebuild so that m_oMarkups and
		/// the node model are not changed by two of them at once.
		/// </summary>
		private object _syncRoot;

		/// <summary>
		/// Replies whose parent had no node yet when they were added; RebuildMarkupList resets it
		/// per page and retries its entries after the page's other annotations.
		/// </summary>
		private List<AnnotationMarkup> _orphanMarkups = new List<AnnotationMarkup>();

		private BBEventToken _documentContextSwitchToken;

		/// <summary>
		/// When true, LoadUserSettings keeps the default widths of the Width and Height columns
		/// instead of the saved ones.
		/// </summary>
		private bool _ignoreSavedColumnWidth;
		
		public MarkupList(bool pIgnoreSavedColumnWidth)
		{
			_ignoreSavedColumnWidth = pIgnoreSavedColumnWidth;
			_syncRoot = new object();

			m_oMarkupNodes = new MarkupNodes();
			// Columns are built before any subscription, so a handler that runs early already
			// finds SelectedColumn and Columns set.
			InitializeColumns();
			SortAscending = true;

			// The token is kept because this event system unsubscribes by token, not by delegate.
			_documentContextSwitchToken = PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Subscribe(OnDocumentContextSwitch);

			AApplicationBase.Core.OnPagesChange += AApplication_OnPageChange;
			Redline.Core.OnAnnotationsLoaded += m_oRedline_OnAnnotationsLoaded;
			Dispatcher.OnAnnotationsSwitch += m_oRedline_OnAnnotationsSwitch;
			Dispatcher.OnAnnotationPrimarySwitch += HandleOnAnnotationPrimarySwitch;

			Documents m_oDocs = Redline.Core.Documents;
			m_oDocs.OnDocSaved += Documents_OnDocSaved;
			m_oDocs.OnAnnotationAdd += Documents_OnAnnotationAdd;
			m_oDocs.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
			m_oDocs.OnAnnotationDelete += Documents_OnAnnotationDelete;

			Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;
		}

		/// <summary>
		/// Removes every handler the constructor added. Until it runs, each event source holds a
		/// delegate that references this instance and keeps delivering events to it.
		/// </summary>
		public void UnSubscribe()
		{
			PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Unsubscribe(_documentContextSwitchToken);

			AApplicationBase.Core.OnPagesChange -= AApplication_OnPageChange;
			Redline.Core.OnAnnotationsLoaded -= m_oRedline_OnAnnotationsLoaded;
			Dispatcher.OnAnnotationsSwitch -= m_oRedline_OnAnnotationsSwitch;
			Dispatcher.OnAnnotationPrimarySwitch -= HandleOnAnnotationPrimarySwitch;

			Documents m_oDocs = Redline.Core.Documents;
			m_oDocs.OnDocSaved -= Documents_OnDocSaved;
			m_oDocs.OnAnnotationAdd -= Documents_OnAnnotationAdd;
			m_oDocs.OnAnnotationUpdate -= Documents_OnAnnotationUpdate;
			m_oDocs.OnAnnotationDelete -= Documents_OnAnnotationDelete;

			Redline.Core.BatchAnnotationManager.OnEndBatch -= BatchAnnotationManager_OnEndBatch;
		}

		/// <summary>
		/// Builds the fixed columns, each with a localized title, a serialization key (used by
		/// settings and display order), a default width and default visibility. Lock, Status,
		/// Checkmark and Comments are also kept in properties for direct access.
		/// </summary>
		private void InitializeColumns()
		{
			UserDefinedColumns = new List<AMarkupColumn>();

			Columns = new List<AMarkupColumn>();

			Columns.Add(new SubjectColumn(Resources.StrSubject, "Subject", 200, true));
			Columns.Add(new PageColumn(Resources.StrPage, "Page", 75, true));
			Columns.Add(new PageIndexColumn(Resources.StrPageIndex, "Page Index", 120, false));

			LockColumn = new LockColumn(Resources.StrLock, "Lock", 75, true);
			Columns.Add(LockColumn);
			StatusColumn = new StatusColumn(Resources.StrStatus, "Status", 130, true);
			Columns.Add(StatusColumn);
			CheckmarkColumn = new CheckmarkColumn(Resources.StrCheckmark, "Checkmark", 130, true);
			Columns.Add(CheckmarkColumn);
			Columns.Add(new AuthorColumn(Resources.StrAuthor, "Author", 150, true));
			Columns.Add(new DateColumn(Resources.StrDate, "Date", 150, true));
			Columns.Add(new CreationDateColumn(Resources.StrCreationDate, "Creation Date", 160, false));

			Columns.Add(new ColorColumn(Resources.StrColor, "Color", 100, true));
			Columns.Add(new XColumn(Resources.StrX, "X", 75, false));
			Columns.Add(new YColumn(Resources.StrY, "Y", 75, false));
			Columns.Add(new WidthColumn(Resources.StrDocumentWidth, "Width", 180, false));
			Columns.Add(new HeightColumn(Resources.StrDocumentHeight, "Height", 190, false));

			CommentsColumn = new CommentsColumn(Resources.StrComments, "Comments", 300, true);
			Columns.Add(CommentsColumn);
			Columns.Add(new LengthColumn(Resources.StrLength, "Length", 150, false));
			Columns.Add(new MeasurementWidthColumn(Resources.StrWidth, "Measurement Width", 80, false));
			Columns.Add(new MeasurementHeightColumn(Resources.StrHeight, "Measurement Height", 90, false));
			Columns.Add(new AreaColumn(Resources.StrFeatureArea, "Area", 150, false));
			Columns.Add(new WallAreaColumn());
			// The capture column comes from the platform factory, so each platform can supply its
			// own implementation.
			Columns.Add((Redline.Factory as IPlatformCommonFactory).CreateMarkupListCaptureColumn(Resources.StrCapture, "Capture", 100, false));
			Columns.Add(new DepthColumn());
			Columns.Add(new VolumeColumn(Resources.StrFeatureVolume, "Volume", 150, false));
			Columns.Add(new CountColumn(Resources.StrCount, "Count", 150, false));
			Columns.Add(new MeasurementColumn(Resources.StrMeasurement, "Measurement", 150, false));
			Columns.Add(new SlopeColumn(Resources.StrSlope, "Slope", 150, false));
			Columns.Add(new RiseDropColumn(Resources.StrRiseDrop, "RiseDrop", 150, false));
			Columns.Add(new LabelColumn(Resources.StrLabel, "Label", 200, false));
			Columns.Add(new SequenceColumn(Resources.StrSequence, "Sequence", 150, false));
			Columns.Add(new LayerColumn(Resources.StrLayer, "Layer", 100, false));
			Columns.Add(new SpaceColumn(Resources.StrSpace, "Space", 100, false));

			SelectedColumn = Columns[1];

			// The initial display order is the construction order; RebuildColumnOrder then applies
			// it and raises OnColumnsReordered.
			ColumnDisplayOrder = new List<string>();
			foreach(var col in Columns)
			{
				ColumnDisplayOrder.Add(col.SerializationKey);
			}
			RebuildColumnOrder();
		}
		
		private void OnDocumentContextSwitch(DocumentContextSwitchEventArgs e)
		{
			// Load end is raised before the rebuild for the new context begins.
			if(OnMarkupListLoadEnd != null) { OnMarkupListLoadEnd(); }
			RebuildMarkupList(e.DocumentContext);
		}

		private void AApplication_OnPageChange(IDocumentContext pDocumentContext, int pPageIndex, bool pChangeActivePage)
		{
			RebuildMarkupList(pDocumentContext);
		}
		
		/// <summary>
		/// May arrive off the main thread, so the work is marshalled there; only a load for the
		/// active document's own Document triggers a rebuild.
		/// </summary>
		private void m_oRedline_OnAnnotationsLoaded(Document pDocument)
		{
			MainThreadInvoker.ExecuteOnMainThread(() =>
			{
				IDocumentContext curDoc = AApplicationBase.Core.ActiveDocumentContext;

				if (curDoc != null && curDoc.Document == pDocument)
					RebuildMarkupList(curDoc);
			}, false);
		}

		/// <summary>
		/// Mirrors the application's selection into the list by turning annotations into row paths
		/// for OnAnnotationsSelected.
		/// </summary>
		private void m_oRedline_OnAnnotationsSwitch(List<Annotation> pAnnotations)
		{
			MainThreadInvoker.ExecuteOnMainThread(() =>
			{
				SelectRows(pAnnotations, MarkupNodes);
			}, false);
		}

		private void HandleOnAnnotationPrimarySwitch(Annotation pAnnotation)
		{
			MainThreadInvoker.ExecuteOnMainThread(() =>
			{
				SelectRows(AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations, MarkupNodes);
			}, false);
		}

		/// <summary>
		/// Any save triggers a full rebuild of the active context, whichever document was saved.
		/// </summary>
		private void Documents_OnDocSaved(Document pDocument)
		{
			MainThreadInvoker.ExecuteOnMainThread(() =>
			{
				RebuildMarkupList();
			}, false);
		}

		/// <summary>
		/// While the batch manager is queueing, or the annotation belongs to a temp document, the
		/// single event is dropped; batch items are replayed later through
		/// BatchAnnotationManager_OnEndBatch.
		/// </summary>
		private void Documents_OnAnnotationAdd(Annotation pAnnotation)
		{
			if(WaitForUpdate(pAnnotation)) { return; }
			ProcessOnAdd(pAnnotation);
		}

		private void Documents_OnAnnotationDelete(Annotation pAnnotation)
		{
			if(WaitForUpdate(pAnnotation)) { return; }
			ProcessOnDelete(pAnnotation);
		}

		private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
		{
			if(WaitForUpdate(pAnnotation)) { return; }
			ProcessOnUpdate(pAnnotation);
		}

		/// <summary>
		/// Silent batches and batches with no active document are ignored. A remote-loading batch
		/// forces a full rebuild; any other batch replays each item through the single-item
		/// processors between OnBatchStart and OnBatchFinish, then reapplies the selection.
		/// </summary>
		private void BatchAnnotationManager_OnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
		{
			IDocumentContext curDoc = AApplicationBase.Core.ActiveDocumentContext;

			if(pSilent || curDoc == null) { return; }

			if(pRemoteLoading)
			{
				RebuildMarkupList();
				return;
			}

			if (OnBatchStart != null) { OnBatchStart(); }
			
			var rebuild = false;
			AnnotationMarkup markup = null;

			List<Annotation> updatedAnnotations = new List<Annotation>();

			foreach(var item in pAnnots)
			{
				var ann = item.Annotation;

				updatedAnnotations.Add(ann);
				// Reads as TempCheck || (!IsTempRemote && other document): temp documents are
				// always skipped, and annotations from another document are skipped unless that
				// document is temp remote.
				if(MarkupListUtil.TempCheck(ann.Document)  || !ann.Document.IsTempRemote && curDoc.Document != ann.Document) { continue; }

				switch(item.ItemType)
				{
				case AnnEventEnum.Add:
					ProcessOnAdd(ann);
					break;
				// A multi-toggle takes the same update path as a modify.
				case AnnEventEnum.MultiToggle:
				case AnnEventEnum.Modify:
					markup = ann as AnnotationMarkup;
					ProcessOnUpdate(markup);
					break;
				case AnnEventEnum.Delete:
					ProcessOnDelete(ann);
					break;
				}
			}

			if(OnBatchFinish != null) { OnBatchFinish(); }

			if (rebuild)
			{
				Rebuild();
			}

			SelectRows(AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations, MarkupNodes);
		}

		/// <summary>
		/// Returns false only for temp documents. Otherwise it returns true, even when nothing was
		/// added because the annotation is not a markup or there is no active document.
		/// </summary>
		private bool ProcessOnAdd(Annotation pAnnotation)
		{
			IDocumentContext curDoc = AApplicationBase.Core.ActiveDocumentContext;

			if (MarkupListUtil.TempCheck(pAnnotation.Document)) { return false; }

			AnnotationMarkup annMarkup = pAnnotation as AnnotationMarkup;

			if (annMarkup != null && curDoc != null)
			{
				// The result is false only when a reply is not found in its parent's Replies
				// array.
				var rebuild = AddAnnotationMarkup(annMarkup, m_oMarkups);
				var path = new List<IndexPath>();
				path.Add(MarkupNodes.FindPath(pAnnotation, true));
				if (OnAnnotationsAdded != null) { OnAnnotationsAdded(path); }
				// When the new annotation has no row of its own (its path is null), the thread
				// root's row is reported through OnStatusOrCheckmarkChange, but only if rebuild
				// stayed true, so the root's summary cells can refresh.
				if(path.Count > 0 && path[0] == null && !rebuild && OnStatusOrCheckmarkChange != null)
				{
					path = new List<IndexPath>();
					path.Add(MarkupNodes.FindPath(annMarkup.InReplyToRoot, true));
					OnStatusOrCheckmarkChange(path);
				}
			}

			return true;
		}

		/// <summary>
		/// Accepts markups of the active document, or of a PhantomDocument whose RealDocument is
		/// the active document. Any other markup returns false without touching the list.
		/// </summary>
		private bool AddAnnotationMarkup(AnnotationMarkup pAnnMarkup, List<AnnotationMarkup> pMarkups)
		{
			Document docCtx = AApplicationBase.Core.ActiveDocumentContext.Document;
			var phantomDoc = pAnnMarkup.Document as PhantomDocument;
			var phantomDocHasDocCtx = phantomDoc != null && phantomDoc.RealDocument == docCtx;

			if (docCtx == pAnnMarkup.Document || phantomDocHasDocCtx)
				return AddAnnotationMarkup(pAnnMarkup, pMarkups, AApplicationBase.Core.ActiveDocumentContext);

			return false;
		}

		/// <summary>
		/// Rows are keyed by thread root. A reply first ensures its root is listed, then attaches a
		/// reply node under its direct parent. Filtering is decided on the root, so a reply follows
		/// its thread. Cloud items get no row, but every markup still gets its filter flag.
		/// </summary>
		private bool AddAnnotationMarkup(AnnotationMarkup pAnnMarkup, List<AnnotationMarkup> pMarkups, IDocumentContextCore pDocumentContext)
		{
			var rebuild = true;

			lock (_syncRoot)
			{
				AnnotationMarkup root = pAnnMarkup.InReplyToRoot ?? pAnnMarkup;
				bool filtered = IsFiltered(pDocumentContext, root);

				if (!filtered && AInteractionBase.DetermineCloudPlusItemType(pAnnMarkup) != CloudPlusItemType.Cloud)
				{
					// Reference comparison keeps a root from being listed twice when several
					// replies of one thread arrive.
					if (!pMarkups.Exists(a => { return a == root; }))
					{
						pMarkups.Add(root);

						var key = MarkupListUtil.GetKey(root, SelectedColumn);
						var annNode = MarkupListUtil.CreateNode(root, false);

						m_oMarkupNodes.AddAnnotation(annNode, SelectedColumn, key);
					}

					if (pAnnMarkup != root)
					{
						AnnotationMarkup inReplyTo = pAnnMarkup.InReplyTo;

                        // Grouped children and markups without a direct parent get no reply node
                        // here.
                        if (inReplyTo != null && !pAnnMarkup.IsGroupedChild)
						{
							var replies = inReplyTo.Replies;

							// The index is -1 when the parent's Replies array does not contain
							// this markup; then no node is made and the method returns false.
							int idx = Array.IndexOf(replies, pAnnMarkup);

							if (idx >= 0)
							{
                                var replyNode = (Redline.Factory as IPlatformCommonFactory).CreateReplyNode(pAnnMarkup);
								
								// If null that means this reply's parent hasn't been loaded yet.
								var parentPath = m_oMarkupNodes.FindPath(inReplyTo, true);
								if(parentPath == null)
								{
									// RebuildMarkupList retries these after the page; in other
									// callers the list is only appended to.
									_orphanMarkups.Add(pAnnMarkup);
								}
								else
								{
									var parent = m_oMarkupNodes.GetChildNode(parentPath);
									parent.Children.Add(replyNode);
								}
							}
							else
							{
								rebuild = false;
							}
						}
					}
				}

				// The filter result is stored on the annotation itself and set even for clouds and
				// filtered markups.
				MarkupListUtil.SetAnnotationFilter(pAnnMarkup, filtered);
			}

			return rebuild;
		}

		/// <summary>
		/// Validation allows replies, so deleting a reply removes its row through RemoveOnUpdate;
		/// removing it from m_oMarkups does nothing when only roots are listed there.
		/// </summary>
		private bool ProcessOnDelete(Annotation pAnnotation)
		{
			lock (_syncRoot)
			{
				if (MarkupListUtil.TempCheck(pAnnotation.Document)) { return false; }
				
				var valid = ValidateAnnotation(pAnnotation, true, false);

				if (valid)
				{
					AnnotationMarkup markup = pAnnotation as AnnotationMarkup;

					m_oMarkups.Remove(markup);
					RemoveOnUpdate(markup);
				}
			}
			return true;
		}

		/// <summary>
		/// Only top-level markups are changed. A now-filtered markup loses its row. If its section
		/// key changed, or it had no row, it is removed and re-added in the right section;
		/// otherwise the row stays. OnAnnotationsUpdated is raised in every case.
		/// </summary>
		private void ProcessOnUpdate(Annotation pAnnotation)
		{
			var annMarkup = pAnnotation as AnnotationMarkup;
			var valid = ValidateAnnotation(annMarkup, false, false);

			if (valid)
			{
				var filtered = IsFiltered(AApplicationBase.Core.ActiveDocumentContext, pAnnotation as AnnotationMarkup);

				if (filtered)
				{
					RemoveOnUpdate(annMarkup);
				}
				else if (NeedsUpdate(annMarkup))
				{
					RemoveOnUpdate(annMarkup);
					AddOnUpdate(annMarkup);
				}

				MarkupListUtil.SetAnnotationFilter(annMarkup, filtered);
			}

			List<IndexPath> indexPaths = new List<IndexPath>();
			indexPaths.Add(MarkupNodes.FindPath(pAnnotation, true));
			if(OnAnnotationsUpdated != null) { OnAnnotationsUpdated(indexPaths); }
			
			// For an annotation that failed validation (such as a reply) and has no row, the
			// thread root's row is reported instead so its status or checkmark cell can refresh.
			if(indexPaths.Count > 0 && indexPaths[0] == null && !valid && annMarkup != null && OnStatusOrCheckmarkChange != null)
			{
				indexPaths = new List<IndexPath>();
				indexPaths.Add(MarkupNodes.FindPath(annMarkup.InReplyToRoot, true));
				OnStatusOrCheckmarkChange(indexPaths);
			}
		}
		
		/// <summary>
		/// Compares the section the row sits in with the key the selected column now gives.
		/// Example: grouped by Author, author changed from "A" to "B" gives old key "A" != "B", so
		/// the row is moved. No row at all also returns true, so the row gets added.
		/// </summary>
		private bool NeedsUpdate(AnnotationMarkup pAnnMarkup)
		{
			var key = MarkupListUtil.GetKey(pAnnMarkup, SelectedColumn);

			var path = m_oMarkupNodes.FindPath(pAnnMarkup, false);

			if (path == null)
				return true;

			var section = m_oMarkupNodes.GetSection(path.Section);
			var oldKey = section.Key;

			return oldKey != key;
		}

		private void RemoveOnUpdate(AnnotationMarkup pAnnMarkup)
		{
			var path = MarkupNodes.FindPath(pAnnMarkup, true);
			var paths = new List<IndexPath> { path };

			// A grouped annotation's path is cut to section and row, so the whole group row is
			// reported as deleted rather than a nested child.
			if(pAnnMarkup.IsGrouped && path != null)
			{
				paths = new List<IndexPath> { new IndexPath(path.Section, path.Row) };
			}
			
			// The parent is looked up before RemoveAnnotation, while the path still refers to the
			// row.
			INode parent = paths[0] != null ? MarkupNodes.GetParentFromPath(paths[0]) : null;
			m_oMarkupNodes.RemoveAnnotation(pAnnMarkup);
			if(OnAnnotationsDeleted != null)
			{
				OnAnnotationsDeleted(paths, parent);
			}
		}

		/// <summary>
		/// Adds into the section for the current key and lists the markup once, then reports the
		/// row's new path through OnAnnotationsAdded.
		/// </summary>
		private void AddOnUpdate(AnnotationMarkup pAnnMarkup)
		{
			var key = MarkupListUtil.GetKey(pAnnMarkup, SelectedColumn);

			var annNode = MarkupListUtil.CreateNode(pAnnMarkup, true);

			m_oMarkupNodes.AddAnnotation(annNode, SelectedColumn, key);

			if (!m_oMarkups.Contains(pAnnMarkup))
				m_oMarkups.Add(pAnnMarkup);

			var path = new List<IndexPath>();
			path.Add(MarkupNodes.FindPath(pAnnMarkup, true));
			if(OnAnnotationsAdded != null) { OnAnnotationsAdded(path); }
		}

		/// <summary>
		/// Returns the visible columns in the current Columns order, which is the display order.
		/// </summary>
		public List<AMarkupColumn> GetVisibleColumns()
		{
			var visibleColumns = new List<AMarkupColumn>();
			foreach (var col in Columns)
			{
				if(col.Visible) { visibleColumns.Add(col); }
			}
			return visibleColumns;
		}

		public void ToggleColumnVisible(AMarkupColumn pColumn, IAlerter pAlerter)
		{
			var visibleCols = GetVisibleColumns();
			// Hiding the last visible column is refused with an alert, so at least one column
			// always stays visible.
			if (visibleCols.Count == 1 && visibleCols.Contains(pColumn))
			{
				pAlerter.ShowErrorAlert(Resources.StrError, Resources.StrAtMinimumOneColumnMustBeVisible);
				return;
			}

			pColumn.Visible = !pColumn.Visible;
			RebuildColumnOrder();
		}

		/// <summary>
		/// Orders Columns by ColumnDisplayOrder, then appends leftover columns sorted by
		/// ColumnComparer. Example: order [Page, Subject, Old] with columns Subject, Page, Lock
		/// gives Page, Subject, Lock; Lock's key is appended to the order, while "Old" stays but
		/// matches nothing.
		/// </summary>
		public void RebuildColumnOrder()
		{
			Dictionary<string, AMarkupColumn> dict = new Dictionary<string, AMarkupColumn>();
			foreach(var col in Columns)
			{
				dict[col.SerializationKey] = col;
			}

			List<AMarkupColumn> orderedCols = new List<AMarkupColumn>();
			foreach(var key in ColumnDisplayOrder)
			{
				AMarkupColumn column;
				if(dict.TryGetValue(key, out column))
				{
					orderedCols.Add(column);
					dict.Remove(key);
				}
			}

			if (dict.Count > 0)
			{
				List<AMarkupColumn> extraCols = new List<AMarkupColumn>(dict.Values);
				extraCols.Sort(MarkupListUtil.ColumnComparer);
				orderedCols.AddRange(extraCols);

				foreach (var col in extraCols)
				{
					ColumnDisplayOrder.Add(col.SerializationKey);
				}
			}

			// Columns becomes a new list, so callers holding the old list do not see the new
			// order.
			Columns = orderedCols;
			
			if(OnColumnsReordered != null) { OnColumnsReordered(); }
		}

		/// <summary>
		/// pNewVisibleIndex counts visible columns only, and each hidden column passed shifts the
		/// real index by one. Example: after removal [A hidden, B, C], visible index 1 becomes 2,
		/// giving [A, B, X, C], so X is the second visible column.
		/// </summary>
		public void MoveColumn(AMarkupColumn pColumn, int pNewVisibleIndex)
		{
			Columns.Remove(pColumn);

			var i = 0;
			foreach (var col in Columns)
			{
				if (i == pNewVisibleIndex)
				{
					Columns.Insert(pNewVisibleIndex, pColumn);
					break;
				}

				if (!col.Visible) { pNewVisibleIndex++; }
				i++;
			}

			// An index past the end appends the column.
			if (!Columns.Contains(pColumn))
				Columns.Add(pColumn);

			// The display order is rewritten from the new Columns; unlike RebuildColumnOrder, this
			// does not raise OnColumnsReordered.
			ColumnDisplayOrder.Clear();
			foreach (var col in Columns)
			{
				ColumnDisplayOrder.Add(col.SerializationKey);
			}
		}

		public void Rebuild()
		{
			Rebuild(m_oMarkups);
		}

		//This method prepares the view for an editing refresh
		public void Rebuild(List<AnnotationMarkup> pAnnotations)
		{
			// Runs on the main thread and under the lock. A null list leaves everything unchanged.
			// Markups are bucketed by the selected column's sort string, sections are ordered by
			// NodeComparer, and rows within a section are sorted only for columns that ask for
			// section sorting; descending order reverses both.
			MainThreadInvoker.ExecuteOnMainThread(() =>
			{
				lock (_syncRoot)
				{
					if (pAnnotations == null)
						return;

					// The given list becomes m_oMarkups, so Search and filter results replace what
					// later partial searches and plain Rebuild calls use.
					m_oMarkups = pAnnotations;

					var nodeDict = new Dictionary<string, List<INode>>();
					foreach (var markup in pAnnotations)
					{
						var ann = GetAnnotationOrGroupNode(markup);

						// The key is taken from a group node for grouped parents, so a group sorts
						// by its group value; a null key falls into the empty-string section.
						var key = SelectedColumn.GetStringValueForSorting(ann);
						if (key == null)
							key = string.Empty;

						List<INode> nodes = null;

						if (!nodeDict.TryGetValue(key, out nodes))
						{
							nodes = new List<INode>();
							nodeDict.Add(key, nodes);
						}

						var node = MarkupListUtil.CreateNode(markup, true);
						nodes.Add(node);
					}

					m_oMarkupNodes = new MarkupNodes();
					foreach (var prop in nodeDict.Keys)
					{
						var nodes =	nodeDict[prop];

						if (SelectedColumn.NeedsSectionSorting())
						{
							nodes.Sort(delegate(INode nodeA, INode nodeB)
							{
								return SelectedColumn.Compare(nodeA as IAnnotationNode, nodeB as IAnnotationNode);
							});

							if(!SortAscending) { nodes.Reverse(); }
						}

						ISectionNode snode = (Redline.Factory as IPlatformCommonFactory).CreateSectionNode(nodes, SelectedColumn, prop);

						m_oMarkupNodes.Add(snode);
					}
					m_oMarkupNodes.Sort(new Comparison<ISectionNode>(MarkupListUtil.NodeComparer));
					//and again here for Markupnodes.nodes
					if(!SortAscending) { m_oMarkupNodes.Reverse(); }

					// Views are told about the new model first, then the active annotations are
					// reselected in it.
					if (OnRebuild != null) { OnRebuild(); }
					if (AApplicationBase.Core.ActiveDocumentContext != null)
					{
						SelectRows(AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations, MarkupNodes);
					}
				}
			}, false);
		}

		/// <summary>
		/// Grouped parents, except count measurements, become group nodes carrying their nesting;
		/// everything else becomes a plain node. Keys, filter objects and search matches all go
		/// through this method.
		/// </summary>
		public IAnnotationNode GetAnnotationOrGroupNode(AnnotationMarkup pAnnotation)
		{
			IAnnotationNode node;

			if (pAnnotation.IsGroupedParent && !(pAnnotation is AnnotationMeasureCount))
			{
                node = (Redline.Factory as IPlatformCommonFactory).CreateGroupNode(pAnnotation, pAnnotation.GroupNesting);
			}
			else
			{
                node = (Redline.Factory as IPlatformCommonFactory).CreateAnnotationNode(pAnnotation);
			}

			return node;
		}
		
		/// <summary>
		/// This method is a hook for when the markup list needs to be rebuilt completely
		/// i.e. a new doc was loaded,column names changed
		/// </summary>
		public void RebuildMarkupList()
		{
			RebuildMarkupList(AApplicationBase.Core.ActiveDocumentContext);
		}

		/// <summary>
		/// With no context, custom columns are dropped and the list is emptied. Otherwise custom
		/// columns are synced with the catalog, each column's Filtered flag is set from the filter
		/// info, the order is rebuilt, and every page's markups are collected before Rebuild.
		/// </summary>
		public void RebuildMarkupList(IDocumentContextCore pDocumentContext)
		{
			if(pDocumentContext == null)
			{
				RemoveCustomColumns(pDocumentContext, UserDefinedColumns);
				RebuildColumnOrder();
				Rebuild(new List<AnnotationMarkup>());
				return;
			}

			MarkupFilterInfo info = GetMarkupFilterInfo(pDocumentContext);

			BSIColumns bsiColumns = null;
			if(pDocumentContext != null && pDocumentContext.Document.DocCatalog != null)
			{
				bsiColumns = pDocumentContext.Document.DocCatalog.BSIColumns;
			}
			
			m_oMarkupNodes = new MarkupNodes();

			if(bsiColumns != null)
			{
				// Custom columns are recreated only when they differ from the catalog, so
				// unchanged ones keep their widths and visibility.
				if(!MarkupListUtil.AreSameCustomColumns(bsiColumns, UserDefinedColumns))
				{
					RemoveCustomColumns(pDocumentContext, UserDefinedColumns);

					var count = bsiColumns.Count;
					for(int i = 0; i < count; ++i)
					{
						var col = bsiColumns[i];

						// Index i matches the column's position in BSIColumns; new custom columns
						// start 100 wide and visible.
						var custCol = CustomColumn.CreateCustomColumn(i, col, 100, true);
						Columns.Add(custCol);
						UserDefinedColumns.Add(custCol);
					}
				}
			}
			else if(UserDefinedColumns != null)
			{
				foreach(var col in UserDefinedColumns)
				{
					Columns.Remove(col);
				}
				UserDefinedColumns.Clear();
			}

			foreach(var col in Columns)
			{
				if(info.FilteringEnabled)
				{
					col.Filtered = info.IsColumnFiltered(col);
				}
				else
				{
					col.Filtered = false;
				}
			}
			RebuildColumnOrder();

			Document doc = pDocumentContext.Document;

			var markupsList = new List<AnnotationMarkup>();
			if(doc != null && doc.DocCatalog != null)
			{
				Pages pages = doc.DocCatalog.Pages;
				int count = pages.Count;

				for (int i = 0; i < count; i++)
				{
					// Checked for every page. A page is read only when loading is Complete;
					// otherwise OnMarkupListLoadStart fires and the page is skipped. The
					// OnAnnotationsLoaded handler rebuilds again when that event arrives for the
					// active document.
					var loadStatus = Redline.Core.AnnotationManager.LoadAnnotationsStart(doc);

					if (loadStatus == AnnotationManager.LoadStatus.Complete)
					{
						if(this.OnMarkupListLoadEnd != null) { OnMarkupListLoadEnd(); }
						Page page = pages[i];
						page.Annotations.Load(load: false, includeRemote: true);
						// Reset per page, so orphans from an earlier page are not retried here.
						_orphanMarkups = new List<AnnotationMarkup>();

						foreach (Annotation ann in page.Annotations.AnnotationsWithRemote)
						{
							AnnotationMarkup markup = ann as AnnotationMarkup;

							if (markup != null)
							{
								AddAnnotationMarkup(markup, markupsList, pDocumentContext);
							}
						}

						if(_orphanMarkups.Count > 0)
						{
							//Sort by the creation date of the parent.
							foreach (AnnotationMarkup markup in _orphanMarkups.OrderBy(markup => { return markup.CreationDate; }))
							{
								// Second pass: parents added in the first pass now have nodes. A
								// reply whose parent still has none is queued again but not
								// retried.
								AddAnnotationMarkup(markup, markupsList, pDocumentContext);
							}
						}
					}
					else if (this.OnMarkupListLoadStart != null)
					{
						OnMarkupListLoadStart();
					}
				}			}

			// Roots from pages whose loading was not complete are absent from this list.
			Rebuild(markupsList);
		}

		/// <summary>
		/// Clears the active and input annotation, flips the context's filter info through
		/// ToggleMarkups, then rebuilds and refreshes the canvas.
		/// </summary>
		public void ToggleMarkups()
		{
			IDocumentContext docCtx = AApplicationBase.Core.ActiveDocumentContext;

			if (docCtx != null)
			{
				docCtx.ActiveAnnotation = null;
				AApplicationBase.Core.InputManagerInterface.CurrentInputAnnotation = null;

				var info = GetMarkupFilterInfo(docCtx);
				info.ToggleMarkups();

				RebuildMarkupList();

				var canvas = AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;
				canvas.Refresh();
			}
		}

		/// <summary>
		/// Returns false with no active document. With the document check, the annotation must
		/// belong to the active document or a temp remote one. It must be a markup, and replies
		/// pass only when pAllowReplyTo is true.
		/// </summary>
		public bool ValidateAnnotation(Annotation pAnnotation, bool pAllowReplyTo, bool pDoDocumentCheck)
		{
			var docCtx = AApplicationBase.Core.ActiveDocumentContext;
			if (docCtx == null) { return false; }

			if (pDoDocumentCheck)
			{
				var allowedDocument = pAnnotation.Document == docCtx.Document || pAnnotation.Document.IsTempRemote;
				if (!allowedDocument) { return false; }
			}

			var markup = pAnnotation as AnnotationMarkup;
			if (markup == null) { return false; }

			if (markup.InReplyTo == null || pAllowReplyTo) { return true; }

			return false;
		}

		/// <summary>
		/// Gives the same result as GetVisibleColumns.
		/// </summary>
		public List<AMarkupColumn> CalcVisibleColumns()
		{
			var cols = new List<AMarkupColumn>();
			foreach (var col in Columns)
			{
				if (col.Visible) { cols.Add(col); }
			}
			return cols;
		}

		/// <summary>
		/// A new column resets to ascending and regroups through Rebuild. Clicking the selected
		/// column again only flips the order: sections are reversed, and rows within each section
		/// are reversed for columns that use section sorting, without regrouping. OnColumnSelected
		/// fires either way.
		/// </summary>
		public void ColumnSelected(AMarkupColumn pColumn)
		{
			if (SelectedColumn != pColumn)
			{
				//this is the first time pColumn has been clicked
				SelectedColumn = pColumn;
				SortAscending = true;

				Rebuild();
			}
			else
			{
				//it was in fact clicked when it was the selected column, so reverse the sort
				SortAscending = !SortAscending;
				m_oMarkupNodes.Reverse();

				if (pColumn.NeedsSectionSorting())
				{
					foreach (var section in m_oMarkupNodes.GetNodes())
					{
						section.Children.Reverse();
					}
				}
			}

			if (OnColumnSelected != null) { OnColumnSelected(); }
		}
		
		/// <summary>
		/// Creates and stores a MarkupFilterInfo on first use, sized to the column count at that
		/// moment; a null context gives null.
		/// </summary>
		public MarkupFilterInfo GetMarkupFilterInfo(IDocumentContextCore pDocumentContext)
		{
			if (pDocumentContext == null)
				return null;

			MarkupFilterInfo info = pDocumentContext.GetData(FILTERS) as MarkupFilterInfo;

			if (info == null)
			{
				info = new MarkupFilterInfo(Columns.Count);
				pDocumentContext.SetData(FILTERS, info);
			}

			return info;
		}

		public bool IsFiltered(IDocumentContextCore pDocumentContext, AnnotationMarkup pAnnMarkup)
		{
			return IsFiltered(pDocumentContext, pAnnMarkup, null);
		}

		/// <summary>
		/// FilterAll hides everything before FilteringEnabled is checked. Otherwise a markup is
		/// hidden when any filtered column other than pIgnoreColumn rejects its filter object.
		/// </summary>
		public bool IsFiltered(IDocumentContextCore pDocumentContext, AnnotationMarkup pAnnMarkup, AMarkupColumn pIgnoreColumn)
		{
			var info = GetMarkupFilterInfo(pDocumentContext);

			if (info.FilterAll)
				return true;

			if (!info.FilteringEnabled)
				return false;

			foreach (var col in Columns)
			{
				if (pIgnoreColumn != col && info.IsColumnFiltered(col))
				{
					var filter = info.GetFilter(col);
					var ret = filter.Filter(col.GetFilterObject(GetAnnotationOrGroupNode(pAnnMarkup)));
					if (ret)
						return true;
				}
			}

			return false;
		}

		public void ClearFilters()
		{
			IDocumentContext docCtx = AApplicationBase.Core.ActiveDocumentContext;

			if (docCtx != null)
			{
				var info = GetMarkupFilterInfo(docCtx);
				info.Clear();

				RebuildMarkupList(docCtx);

				// The canvas refresh is posted to the main thread after the synchronous rebuild.
				MainThreadInvoker.ExecuteOnMainThread(() =>
				{
					var canvas = AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;
					canvas.Refresh();
				}, false);
			}
		}

		/// <summary>
		/// Replaces the context's whole filter info with pInfo, then rebuilds and refreshes that
		/// context's canvas.
		/// </summary>
		public void ApplyFilters(IDocumentContext pDocContext, MarkupFilterInfo pInfo)
		{
			if (pDocContext != null)
			{
				pDocContext.SetData(FILTERS, pInfo);

				RebuildMarkupList(pDocContext);

				MainThreadInvoker.ExecuteOnMainThread(() =>
							{
								var canvas = pDocContext.DocumentCanvas as IDocumentCanvas;
								canvas.Refresh();
							}, false);
			}
		}

		/// <summary>
		/// Returns one representative markup per distinct sort string of pColumn, scanning all
		/// pages including remote ones. Replies, null keys and markups hidden by other columns'
		/// filters are left out. Example: authors A, A, B give two entries.
		/// </summary>
		public List<AnnotationMarkup> GetFilterAnnotations(AMarkupColumn pColumn)
		{
			var dict = new Dictionary<string, AnnotationMarkup>();

			var pages = AApplicationBase.Core.ActiveDocumentContext.Document.DocCatalog.Pages;
			var count = pages.Count;

			for (var i = 0; i < count; i++)
			{
				var page = pages[i];
				foreach (Annotation ann in page.Annotations.AnnotationsWithRemote)
				{
					var valid = ValidateAnnotation(ann, false, false);

					if (valid)
					{
						AnnotationMarkup markup = ann as AnnotationMarkup;

						var key = pColumn.GetStringValueForSorting(GetAnnotationOrGroupNode(markup));
						if (key != null && !dict.ContainsKey(key) && !IsFiltered(AApplicationBase.Core.ActiveDocumentContext, markup, pColumn))
						{
							dict.Add(key, markup);
						}
					}
				}
			}

			return dict.Values.ToList();
		}

		/// <summary>
		/// Builds a filter from the clicked annotation's filter object and switches filtering on
		/// for that column.
		/// </summary>
		public void AnnotationFilterSelected(AMarkupColumn pColumn, AnnotationMarkup pAnnotation)
		{
			IAnnotationNode node = GetAnnotationOrGroupNode(pAnnotation);
			var filterObj = pColumn.GetFilterObject(node);
			var filter = new MarkupFilter(filterObj);

			FilterSelected(pColumn, filter, true);
		}

		/// <summary>
		/// Clears the column's filter by storing null with the filtered flag off.
		/// </summary>
		public void AllFilterItemSelected(AMarkupColumn pColumn)
		{
			FilterSelected(pColumn, null, false);
		}

		public List<IndexPath> IndexPathsForSelectedAnnotations()
		{
			if (AApplicationBase.Core.ActiveDocumentContext != null)
			{
				return MarkupListUtil.FindIndexPaths(AApplicationBase.Core.ActiveDocumentContext.ActiveAnnotations, MarkupNodes);
			}
			else
			{
				return new List<IndexPath>();
			}
		}
		
		public bool CanEditAnnotation(AMarkupColumn pColumn, IAnnotationNode pAnnotation)
		{
			return pColumn.CanEditColumn(pAnnotation);
		}

		public void ToggleCheckBox(AMarkupColumn pColumn, IAnnotationNode pAnnotation)
		{
			// Editing is checked first. Checkbox columns flip their checked state; custom
			// checkmark columns toggle themselves.
			if (CanEditAnnotation(pColumn, pAnnotation))
			{
				var checkboxCol = pColumn as CheckBoxColumn;

				if (checkboxCol != null)
				{
					checkboxCol.EditColumnValue(pAnnotation, !checkboxCol.IsChecked(pAnnotation.Annotation));
				}

				var customCheckCol = pColumn as CustomColumnCheckmark;

				if(customCheckCol != null)
				{
					customCheckCol.ToggleCheckmark(pAnnotation);
				}
			}
		}
		
		/// <summary>
		/// Adds a reply, resets any in-group selection and selects the reply. OnReplyAdded gets the
		/// Comments column's visible index (-1 if hidden) so the view can start editing there.
		/// </summary>
		public void AddReply(AnnotationMarkup pAnnotation)
		{
			var ann = pAnnotation.AddReplyTo();

			var anns = new List<Annotation>();
			anns.Add(ann);

			AApplicationBase.Core.ActiveDocumentContext.SelectedInGroupAnnotations = new SelectedInGroupAnnotations();
			AApplicationBase.Core.ActiveDocumentContext.SelectAnnotations(anns);
			var visibleCols = GetVisibleColumns();
			var focusedColIdx = visibleCols.IndexOf(CommentsColumn);
			if(OnReplyAdded != null) { OnReplyAdded(ann, focusedColIdx); }
		}

		public void Search(string pText)
		{
			var docCtx = AApplicationBase.Core.ActiveDocumentContext;

			if(docCtx == null) { return; }

			var filterinfo = GetMarkupFilterInfo(docCtx);

			// Active filters are cleared and disabled, and the list is rebuilt, so the search sees
			// every markup rather than a filtered subset.
			if (filterinfo.FilteringEnabled || filterinfo.FilterAll)
			{
				//this resets the filtered flag so that the following filter3 calls work
				if (filterinfo.FilterAll)
				{
					filterinfo.ToggleMarkups();
				}

				filterinfo.Clear();

				filterinfo.FilteringEnabled = false;
				RebuildMarkupList(docCtx);
			}
			
			var markups = new List<AnnotationMarkup>();

			// When the new text extends the previous one, only the last hits are searched.
			// Example: "wa" then "wal" is partial, while "wal" then "wa" scans every page again.
			if(!string.IsNullOrEmpty(LastSearchText) && pText.StartsWith(LastSearchText))
			{
				SearchPartial(pText, markups);
			}
			else
			{
				SearchAll(pText, markups);
			}

			LastSearchText = pText;

			// Rebuild makes the hits the new m_oMarkups, which the next partial search depends on.
			Rebuild(markups);
		}

		/// <summary>
		/// Importing needs comment permission on the active document. Without it an error is shown;
		/// with it the import runs only after the user confirms.
		/// </summary>
		public void ProcessCustomColumnsFile(XElement pHeader)
		{
			var doc = AApplicationBase.Core.ActiveDocumentContext;

			if(doc == null) { return; }

			var document = doc.Document;

			var secFlags = document.DocSecurityFlags;

			if (!secFlags.CanComment)
			{
				AApplicationBase.Core.ShowErrorAlert(Resources.CustomColumnImportNoPermissionTitle, Resources.CustomColumnImportNoPermissionMessage);
			}
			else
			{
				// Prompt to overwrite custom columns
				AApplicationBase.Core.PresentConfirmationAlert(Resources.StrImportingCustomColumnsWillOverwriteWarning, () =>
				{
					ImportCustomColumns(document, pHeader);
				});
			}
		}

		/// <summary>
		/// The catalog change runs inside a document transaction that is ended in finally even if
		/// loading throws. The exception still propagates, and then the rebuild is skipped. After
		/// success, the rebuild recreates the custom columns because the catalog now differs.
		/// </summary>
		public void ImportCustomColumns(Document pDoc, XElement pHeader)
		{
			try
			{
				pDoc.TransactionStart(Resources.StrImportCustomColumns, DocTransRebuildEnum.EmbeddedFiles);

				var columns = pDoc.DocCatalog.BSIColumns;

				if (columns == null)
				{
					// add a new one if no preexisting
					columns = pDoc.DocCatalog.CreateBSIColumns();
				}

				// load
				columns.LoadFromXml(pHeader);
			}
			finally
			{
				pDoc.TransactionEnd();
			}

			RebuildMarkupList();
		}

		public void ImportCustomColumnFile(string pFullPath)
		{
			XElement headerElem = null;
			try
			{
				var doc = XDocument.Load(pFullPath, LoadOptions.PreserveWhitespace);
				// The root element must be MirilixUserDefinedColumns; any other file is reported as
				// invalid.
				headerElem = doc.Element("MirilixUserDefinedColumns");
			}
			catch (XmlException)
			{
				// Malformed XML is treated like a wrong root element; other exceptions, such as
				// file access errors, propagate.
				headerElem = null;
			}

			if(headerElem != null)
				ProcessCustomColumnsFile(headerElem);

			// Any invalid file gets an alert showing only its file name.
			if (headerElem == null)
			{
				AApplicationBase.Core.PresentAlertView(Resources.InvalidFile, string.Format(Resources.StrXNotValidCustomColumnXMLFile, Path.GetFileName(pFullPath)), Resources.StrOk);
			}
		}
		#region private methods

		/// <summary>
		/// Stores the column's flag and filter in the active context's info, then rebuilds and
		/// refreshes the canvas synchronously.
		/// </summary>
		private void FilterSelected(AMarkupColumn pColumn, MarkupFilter pFilter, bool pFiltered)
		{
			var filterInfo = GetMarkupFilterInfo(AApplicationBase.Core.ActiveDocumentContext);
			filterInfo.ColumnsFiltered[pColumn] = pFiltered;
			filterInfo.SetFilter(pColumn, pFilter);

			RebuildMarkupList();

			var canvas = AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas as IDocumentCanvas;
			canvas.Refresh();
		}

		// returns true if it DOES NOT belong
		private bool ProcessSearch(AnnotationMarkup pAnnotation, string pText)
		{
			// Only visible columns are searched, and the first column that matches ends the loop.
			// The result is stored with SetAnnotationFilter, the same flag that filtering uses.
			var visibleCols = GetVisibleColumns();

			var foundtext = true;
			foreach (var col in visibleCols)
			{
				var text = col.ContainsText(GetAnnotationOrGroupNode(pAnnotation), pText);
				if (text)
				{
					foundtext = false;
					break;
				}
			}

			MarkupListUtil.SetAnnotationFilter(pAnnotation, foundtext);
			return foundtext;
		}

		/// <summary>
		/// Removes custom columns from Columns and from the filter info, which is null when the
		/// context is null. Every call in this class passes UserDefinedColumns, so the field is
		/// iterated and that same list is cleared.
		/// </summary>
		private void RemoveCustomColumns(IDocumentContextCore pDocumentContext, List<AMarkupColumn> pUserDefinedColumns)
		{
			var info = GetMarkupFilterInfo(pDocumentContext);

			foreach (var col in UserDefinedColumns)
			{
				Columns.Remove(col);

				if(info != null)
				{
					info.Remove(col);
				}
			}

			pUserDefinedColumns.Clear();
		}

		private void SearchAll(string pText, List<AnnotationMarkup> pMarkups)
		{
			var docCtx = AApplicationBase.Core.ActiveDocumentContext;

			if (docCtx == null)
				return;

			//fetch all annotations in document that match search criteria
			//this currently searches remote markups
			Pages pages = docCtx.Document.DocCatalog.Pages;
			int count = pages.Count;

			for (int i = 0; i < count; i++)
			{
				Page page = pages[i];
				foreach (Annotation ann in page.Annotations.AnnotationsWithRemote)
				{
					var markup = ann as AnnotationMarkup;

					// Replies fail validation here, so only top-level markups can match.
					if (ValidateAnnotation(markup, false, false) && !ProcessSearch(markup, pText))
					{
						pMarkups.Add(markup);
					}
				}
			}
		}

		private void SearchPartial(string pText, List<AnnotationMarkup> pMarkups)
		{
			//fetch all annotations that previously matched search criteria
			foreach (var ann in m_oMarkups)
			{
				if (!ProcessSearch(ann, pText))
				{
					pMarkups.Add(ann);
				}
			}
		}

		private void SelectRows(List<Annotation> pAnnotations, IMarkupListModel pMarkupNodes)
		{
			// Annotations with no row produce no path, so selection only covers rows present in
			// the model.
			var paths = MarkupListUtil.FindIndexPaths(pAnnotations, pMarkupNodes);
			if(OnAnnotationsSelected != null) { OnAnnotationsSelected(paths); }
		}

		private bool WaitForUpdate(Annotation pAnnotation)
		{
			// True while batching queues events or for temp documents; the single-event handlers
			// then drop the event.
			return Redline.Core.BatchAnnotationManager.AnyQueueing || MarkupListUtil.TempCheck(pAnnotation.Document);
		}

		// Recursively builds group nesting
		private void BuildGroupNode(IAnnotationNode pNode, List<GroupNestingNode> pChildNodes)
		{
			if(pChildNodes == null) { return; }

			foreach(var child in pChildNodes)
			{
				IAnnotationNode toAdd;

				// A nesting node with no markup of its own takes the group parent of pNode.
				var annToAdd = child.Markup ?? MarkupListUtil.GetGroupParent(pNode);

				// Nodes with children become sub-group nodes and recurse. Leaves become annotation
				// nodes with their reply nodes attached, and a leaf with no markup at all is
				// skipped.
				if(child.HasChildren)
				{
					toAdd = (Redline.Factory as IPlatformCommonFactory).CreateSubGroupNode(annToAdd, child);
					pNode.Children.Add(toAdd);
					BuildGroupNode(toAdd, child.ChildNodes);
				}
				else if(annToAdd != null)
				{
					toAdd = (Redline.Factory as IPlatformCommonFactory).CreateAnnotationNode(annToAdd);
					pNode.Children.Add(toAdd);
					MarkupListUtil.CreateReplyNodes(toAdd);
				}
			}
		}

		#endregion
		#region - IUserSettings methods
		public void LoadUserSettings(XElement pXmlNode)
		{
			if (pXmlNode == null) return;

			XElement el = pXmlNode.Element("ActiveColumn");
			// A missing ActiveColumn selects index 1; an index at or past the end falls back to
			// the first column.
			int selectedCol = el != null ? int.Parse(el.Value) : 1;
			if (selectedCol >= Columns.Count)
			{
				SelectedColumn = Columns[0];
			}
			else
			{
				SelectedColumn = Columns[selectedCol];
			}
			
			el = pXmlNode.Element("Columns");
			//don't clobber the default settings in the code
			if(el != null)
			{
				var dict = new Dictionary<string, AMarkupColumn>();
				foreach(var col in Columns)
				{
					dict[col.SerializationKey] = col;
				}

				var cols = el.Elements("Column");
				foreach(var col in cols)
				{
					// Each saved column needs a Key attribute and a Width element, while Visible
					// defaults to true. Keys that match no column are ignored.
					var key = col.Attribute("Key").Value;
					el = col.Element("Width");
					var width = int.Parse(el.Value);

					el = col.Element("Visible");
					var visible = el != null ? bool.Parse(el.Value) : true;

					AMarkupColumn column = null;
					if(dict.TryGetValue(key, out column))
					{
						// We want to preserve the default width for the Width and Height columns
						if (!(_ignoreSavedColumnWidth && (column.SerializationKey == "Width" || column.SerializationKey == "Height")))
						{
							column.Width = width;
						}
						column.Visible = visible;
					}
				}
			}

			el = pXmlNode.Element("DisplayOrder");
			if(el != null)
			{
				// The saved order replaces the current one; it is applied by RebuildColumnOrder
				// inside the final RebuildMarkupList.
				ColumnDisplayOrder.Clear();

				var cols = el.Elements("Column");
				foreach(var col in cols)
				{
					var key = col.Attribute("Key").Value;
					//eventually used to rebuild column order.
					ColumnDisplayOrder.Add(key);
				}
			}

			el = pXmlNode.Element("CustomColumns");
			if(el != null)
			{
				// Custom columns load into the temp document's catalog, and only when that catalog
				// already has BSIColumns.
				BSIColumns csols = Redline.Core.TempDocument.DocCatalog.BSIColumns;
				if(csols != null)
				{
					csols.LoadFromXml(el);
				}
			}

			// A final full rebuild applies the order, widths and visibility to the list.
			RebuildMarkupList(AApplicationBase.Core.ActiveDocumentContext);
		}

		/// <summary>
		/// Writes ActiveColumn, each column's width and visibility in current order, the display
		/// order, and the temp document's custom columns. Any exception is reported and swallowed,
		/// so the writer may be left with partial output.
		/// </summary>
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			try
			{
				pXmlTextWriter.WriteElementString("ActiveColumn", ActiveColumnIndex.ToString());

				var dict = new Dictionary<string, AMarkupColumn>();
				foreach(var col in Columns)
				{
					dict[col.SerializationKey] = col;
				}

				pXmlTextWriter.WriteStartElement("Columns");
				foreach(var col in Columns)
				{
					var key = col.SerializationKey;
					var width = col != null ? col.Width : 100;
					var visible = col != null ? col.Visible : true;

					pXmlTextWriter.WriteStartElement("Column");
					pXmlTextWriter.WriteAttributeString("Key", key);
					pXmlTextWriter.WriteElementString("Width", width.ToString());
					pXmlTextWriter.WriteElementString("Visible", visible.ToString());
					pXmlTextWriter.WriteEndElement(); //Column
				}
				pXmlTextWriter.WriteEndElement(); //Columns

				pXmlTextWriter.WriteStartElement("DisplayOrder");
				foreach(var name in ColumnDisplayOrder)
				{
					pXmlTextWriter.WriteStartElement("Column");
					pXmlTextWriter.WriteAttributeString("Key", name);
					pXmlTextWriter.WriteEndElement();
				}
				pXmlTextWriter.WriteEndElement(); //DisplayOrder

				BSIColumns cols = Redline.Core.TempDocument.DocCatalog.BSIColumns;
				if(cols != null)
				{
					pXmlTextWriter.WriteStartElement("CustomColumns");
					cols.SaveToXml(pXmlTextWriter);
					pXmlTextWriter.WriteEndElement();
				} 

			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}
		#endregion
	}
}
