/*
 * Manages the ordered list of tool sets shown in the tool chest, plus a shared lookup table that
 * maps annotation name IDs to the tool chest item and copy entry built from them. Tool sets come
 * from preference XML through LoadUserSettings or from imported .btx files. Their items are queued
 * and finished by a task running Process, which drains a priority queue before the normal one;
 * both queues and the lookup table are guarded by m_oSyncRoot. Batch and document events feed the
 * recents tool set and update stored items when matching annotations change. Selecting an item
 * either arms a drawing interaction with its annotations or switches to the annotation's
 * properties interaction.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Text;

using Mirilix.Framework;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.Util;

using SelleTro.Redline;

using Mirilix.Core.Graphics;
using Mirilix.Core.Application.EventsCore;
using Mirilix.Core.Framework.DocumentView;

using Mirilix.PDF;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Util;
using Mirilix.PDF.Sequences;
using Mirilix.PDF.Annotations;
using SelleTro.Tasks;

namespace PlatformCommon.ToolChest
{
	/// <summary>
	/// Subclasses supply the details columns, the folder holding the default .btx files, the
	/// recents tool set and how a copied file is excluded from backup. The object registers with
	/// the preference manager under TOOLSET_MANAGER, and LoadUserSettings and SaveUserSettings read
	/// and write its part of the preference XML.
	/// </summary>
	public abstract class ToolChest : IUserSettings
	{
		#region Constants

		public const string TOOLSET_MANAGER = "ToolSetManager";
		internal const string KEY_TOOLSET = "ToolSet";
		private const string KEY_PATH = "Path";
		private const string KEY_INDEX = "Index";
		private const string KEY_HIDDEN = "Hidden";
		private const string KEY_TITLE = "Title";
		private const string KEY_COLLAPSED = "Collapsed";
		private const string KEY_DETAILSMODE = "DetailsMode";
		/// <summary>
		/// Kept beside the preferences, this file holds each set's collapsed and details-mode
		/// flags, separate from the list written by SaveUserSettings.
		/// </summary>
		private const string TOOLCHEST_COLLAPSED_FILE = "ToolChestStatus.xml";
		private const string KEY_COLLAPSED_STATUS = "Status";
		private const string MYTOOLS_PATH = "My Tools.btx";
		private const string MYSIGNATURES_PATH = "My Signatures.btx";
		/// <summary>
		/// Items start at 32; the public constants describe a 32 to 64 range in steps of 8, giving
		/// the sizes 32, 40, 48, 56 and 64.
		/// </summary>
		private const int DEFAULT_ITEM_SIZE = 32;
		public const int ITEM_SIZE_INCREMENT = 8;
		public const int ITEM_SIZE_MIN = 32;
		public const int ITEM_SIZE_MAX = 64;
		public const string RECENT_TOOLS_PATH = "Recent Tools";
		/// <summary>
		/// Pasteboard format name; only its presence is checked, while the copied item itself stays
		/// in m_oClipBoardItem.
		/// </summary>
		private const string CLIPBOARD_TYPE = "Mirilix.Framework.Views.ToolChestItem";

		#endregion
		#region Static 

		public static readonly string MYTOOLS_TITLE = Mirilix.Apple.Resources.Resources.StrMyTools;
		private static readonly string MYSIGNATURES_TITLE = Mirilix.Apple.Resources.Resources.StrMySignatures;
		public static readonly string RECENT_TOOLS_TITLE = Mirilix.Apple.Resources.Resources.StrRecentTools;

		#endregion
		#region Events

		/// <summary>
		/// Handler events carry no arguments. OnToolChestLoad is raised from inside Process, which
		/// runs in a task created by the task factory.
		/// </summary>
		public event Handler OnToolChestAddItem, OnToolChestLoad, OnDetailsModeToggle, OnToolsetImported, OnToolChestDeleteItem, OnInteractionModeSet;

		#endregion
		#region Construction
				
		/// <summary>
		/// Subscribes private handlers to batch, sequence, grouping, rebuild and application
		/// events; only the application-initialize handler detaches itself after its first call.
		/// </summary>
		public ToolChest()
		{
			m_oToolSets = new List<ToolSet>();
			m_oLookupItems = new Dictionary<string, ToolChestLookupItem>();
			m_oActiveItem = null;
			m_oPreviousItem = null;
			m_bVisibleValid = false;
			m_iVisibleOffsets = null;
			m_iVisibleTotal = 0;
			m_oProcessTask = null;

			Mirilix.Framework.Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;
			Mirilix.Framework.Redline.Core.Documents.OnSequenceUpdated += Documents_OnSequenceUpdated;
			Mirilix.Framework.Redline.Core.Documents.OnSequencesUpdated += Documents_OnSequencesUpdated;
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationGroup += Documents_OnAnnotationGroup;
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationUngroup += Documents_OnAnnotationUnGroup;
			PlatformRedlineBase.Platform.OnAnnotationsRebuild += Core_OnAnnotationsRebuild;
			AApplicationBase.OnApplicationInitialize += AApplication_OnApplicationInitialize;

			// One lock object protects the lookup dictionary and both load queues.
			m_oSyncRoot = new object();
			ItemSize = DEFAULT_ITEM_SIZE;
			DefaultItemDisplayMode = ToolChestItem.ToolChestItemDisplayMode.Properties;
		}

		#endregion

		#region Abstract Methods

		public abstract List<ToolChestColumn> GetDetailsModeColumns();
		public abstract String DefaultToolSetDirectory { get; }
		protected abstract ToolSetRecents CreateRecentToolSet();
		protected abstract void SetSkipBackup(string pFile);

		#endregion


		#region Properties

		public List<ToolSet> ToolSets
		{
			get { return m_oToolSets; }
		}

		/// <summary>
		/// Size handed to every item Refresh and MainFinishLoad call.
		/// </summary>
		public int ItemSize { get; set; }
		public ToolSetRecents RecentsToolSet { get; protected set; }
		/// <summary>
		/// True only while BatchAnnotationManager_OnEndBatch is working through a batch.
		/// </summary>
		public bool Updating { get; private set; }
		public ToolChestItem.ToolChestItemDisplayMode DefaultItemDisplayMode { get; set; }

		#endregion

		#region Public Methods

		#region Load (Major one-time things)

		/// <summary>
		/// Startup sequence: clears IsLoading, registers under TOOLSET_MANAGER, seeds the
		/// preference folder with default .btx files, then appends a My Tools set that is loaded at
		/// once.
		/// </summary>
		public void RegisterForPreferences()
		{
			IsLoading = false;
			Mirilix.Framework.Redline.Core.PreferenceManager.Register(TOOLSET_MANAGER, this, false);

			CopyDefaultToolSetFiles();
			LoadMyTools();
		}

		public void LoadMyTools()
		{
			// Unlike sets read from preferences, which are queued for the background task, My
			// Tools is loaded immediately with the current ItemSize.
			var ts = CreateMyToolsToolSet();
			ts.LoadNow(ItemSize); // high priority
			m_oToolSets.Add(ts);
		}

		/// <summary>
		/// Should be overriten if there's a different way to get the tool set files or that's not
		/// backed up. 
		/// </summary>
		protected virtual void CopyDefaultToolSetFiles()
		{
			if (!Directory.Exists(PreferenceCan.PREFERENCE_LOCATION_PATH))
			{
				Directory.CreateDirectory(PreferenceCan.PREFERENCE_LOCATION_PATH);
			}

			var path = DefaultToolSetDirectory;
			// Only files missing from the preference folder are copied, so a set already copied on
			// an earlier start keeps its contents. The destination is built by plain
			// concatenation, so it relies on PREFERENCE_LOCATION_PATH ending in a directory
			// separator.
			foreach (var dir in Directory.EnumerateFiles(path, "*.btx"))
			{

				var fileName = Path.GetFileName(dir);
				var destination = PreferenceCan.PREFERENCE_LOCATION_PATH + fileName;

				if (!File.Exists(destination))
				{
					File.Copy(dir, destination, false); // overwrite = false;
					// Each newly copied file is passed to SetSkipBackup; files already present are
					// left as they are.
					SetSkipBackup(destination);
				}
			}
		}

		/// <summary>
		/// Compares the path derived from pFullPath with each set's FilePath, ignoring case. offset
		/// returns the index of the match, e.g. 2 when the third set matches, or -1 when nothing
		/// matches.
		/// </summary>
		private ToolSet FindToolSetByFullPath(string pFullPath, out int offset)
		{
			var path = ToolSetBTXFile.GetPathFromFullPath(pFullPath);
			offset = 0;
			foreach (var ts in m_oToolSets)
			{
				if (String.Compare(path, ts.FilePath, StringComparison.OrdinalIgnoreCase) == 0)
					return ts;

				offset++;
			}
			offset = -1;

			return null;
		}

		/// <summary>
		/// Compares file names only, without folder or extension and ignoring case, so
		/// "x/Tools.btx" and "Tools" both match a set whose FullPath ends in "tools.btx". The first
		/// match in list order is returned.
		/// </summary>
		public ToolSet FindToolSetByFileName(string pPath)
		{
			foreach (var ts in m_oToolSets)
			{
				if (Path.GetFileNameWithoutExtension(ts.FullPath).Equals(Path.GetFileNameWithoutExtension(pPath), StringComparison.OrdinalIgnoreCase))
					return ts;
			}

			return null;
		}

		#endregion

		#region Interaction Between Tool Chest and Redline

		#region General Operations

		public void ClipBoardCopy()
		{
			// The item is held by reference; the pasteboard receives only a marker under
			// CLIPBOARD_TYPE so that CanPerformClipboardPaste can check the format is still
			// present.
			this.m_oClipBoardItem = this.ActiveItem;

			string itemIsDummy = "Dummy";
			AApplicationBase.Core.Pasteboard.SetData(PDFUtil.StrToByte(itemIsDummy), CLIPBOARD_TYPE);
		}

		public void ClipBoardPaste(ToolSet pToolSet)
		{
			if (!this.CanPerformClipboardPaste)
			{
				return;
			}

			// AddItemFromClipboard clones the stored item, so the same copied item can be pasted
			// several times, each paste creating a separate item.
			this.AddItemFromClipboard(pToolSet, this.m_oClipBoardItem);
		}

        public bool CanPerformClipboardPaste
        {
            get
            {
                // A paste needs both a remembered item and the marker format still on the
                // pasteboard; if the pasteboard content changes to another format the stored item
                // is ignored.
                if (m_oClipBoardItem == null)
                    return false;
                String[] lTypes = { CLIPBOARD_TYPE };
                return AApplicationBase.Core.Pasteboard.Contains(lTypes);
            }
        }

		public void ClipBoardCut()
		{
			// Copy runs first so m_oClipBoardItem still refers to the item after DeleteActiveItem
			// clears the active item.
			this.ClipBoardCopy();
			this.DeleteActiveItem();

			// it no longer has an owner
			if (this.m_oClipBoardItem != null)
			{
				this.m_oClipBoardItem.ToolSetOwner = null;
			}
		}

		#endregion

		#region Delete

		/// <summary>
		/// Does nothing without an active item. Both active and previous item are cleared through
		/// the fields, not the ActiveItem setter, so no DoActiveItemChanged notification is sent.
		/// </summary>
		public void DeleteActiveItem()
		{
			if (m_oActiveItem == null)
			{
				return;
			}

			ToolSet ts = FindToolSetByItem(m_oActiveItem);
			if (ts != null)
			{
				DeleteItem(ts, m_oActiveItem);
			}

			m_oActiveItem = null;
			m_oPreviousItem = null;
		}

		public void DeleteItem(ToolSet pToolSet, ToolChestItem pItem)
		{
			// After the set drops the item, the whole lookup table is rebuilt from all sets, which
			// removes the deleted item's name IDs; interaction then returns to the default.
			pToolSet.DeleteItem(pItem);

			RegisterItems();
			AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();

			if (OnToolChestDeleteItem != null)
			{
				OnToolChestDeleteItem();
			}
		}

		public void DeleteToolSet(ToolSet ts)
		{
			// If the active item belongs to this set it is deselected first, so no interaction
			// keeps using an item from a set that is being removed.
			if (m_oActiveItem != null)
			{
				ToolSet tsActive = FindToolSetByItem(m_oActiveItem);
				if (tsActive != null && tsActive == ts)
				{
					ActiveItem = null;
					AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
				}
			}

			// make sure there's no pending deepclones still outstanding
			CancelToolSetLoad(ts);

			// now it's safe go forth and kill this toolchest
			File.Delete(ts.FullPath);
			m_oToolSets.Remove(ts);

			RegisterItems();
			SetVisibleChanged();
		}

		/// <summary>
		/// Returns null on success or a message otherwise. With three sets, offset 3 gives "Invalid
		/// Tool Set"; with one set any valid offset is refused; My Tools is never deleted here.
		/// </summary>
		public string DeleteToolSetByOffset(int offset)
		{
			if (offset < 0 || offset >= m_oToolSets.Count)
			{
				return "Invalid Tool Set";
			}
			else if (m_oToolSets.Count == 1)
			{
				return "Can't Delete the Last Tool Set";
			}
			else if (IsMyTools(m_oToolSets[offset]))
			{
				return "Can't Delete the \"My Tools\" Tool Set";
			}

			DeleteToolSet(m_oToolSets[offset]);
			return null;
		}

		#endregion

		#region Add and Compile

		/// <summary>
		/// Both values are list indices, and dest is applied after the removal. For [A, B, C],
		/// source 0 and dest 2: removing A leaves [B, C], inserting at 2 gives [B, C, A].
		/// </summary>
		public void ReorderToolSets(int source, int dest)
		{
			ToolSet ts = m_oToolSets[source];
			m_oToolSets.RemoveAt(source);
			m_oToolSets.InsertRange(dest, new ToolSet[] { ts });

			SetVisibleChanged();
		}

		public string AddBlankToolSet(String pTitle)
		{
			// Returns null on success or a localized message. The title is trimmed before use, so
			// "  Pens " creates "Pens"; null or blank titles are refused.
			if (pTitle == null || (pTitle = pTitle.Trim()).Length == 0)
			{
				return Mirilix.Apple.Resources.Resources.StrInvalidName;
			}
			String filePath;
			try
			{
				// Any exception while forming the path is reported as invalid filename characters.
				filePath = ToolSetBTXFile.GetFullPathForName(pTitle);
			}
			catch //invalid character
			{
				return Mirilix.Apple.Resources.Resources.InvalidFilenameCharactersTitle;
			}

			// Duplicates are detected by file name ignoring case, so "pens" is refused when "Pens"
			// already exists.
			if (FindToolSetByFileName(filePath) != null)
			{
				return String.Format(Mirilix.Apple.Resources.Resources.XAlreadyExists, pTitle);
			}

			string MySignatures = Path.GetFileNameWithoutExtension(MYSIGNATURES_PATH);
			// A set titled exactly like the My Signatures file name goes to index 1, directly
			// after the first set; this needs at least one set in the list. Every other title is
			// appended.
			if (pTitle == MySignatures)
			{
				m_oToolSets.InsertRange(1, new ToolSet[] { new ToolSet(pTitle, new ToolSetBTXFile(filePath)) });
			}
			else
			{
				m_oToolSets.Add(new ToolSet(pTitle, new ToolSetBTXFile(filePath)));
			}

			// The list is saved through the preference manager and the status file is rewritten,
			// so the new set appears in both stores.
			SetVisibleChanged(); // could be hidden...
			Mirilix.Framework.Redline.Core.PreferenceManager.Save();
			SaveCollapsed();

			return null;
		}

		public void RegisterItems()
		{
			// Clears and refills the whole table under the lock; each set adds the name IDs of its
			// items.
			lock (m_oSyncRoot)
			{
				m_oLookupItems.Clear();
				// itemCount sums the item counts of all sets while the table is rebuilt.
				int itemCount = 0;
				foreach (ToolSet ts in m_oToolSets)
				{
					itemCount += ts.ItemCount;
					ts.RegisterItems(m_oLookupItems);
				}
			}
		}

		/// <summary>
		/// Lookup under the lock because the background Process task writes the same dictionary.
		/// </summary>
		private bool TryGetLookupItem(string pNameID, out ToolChestLookupItem pValue)
		{
			lock (m_oSyncRoot)
			{
				return m_oLookupItems.TryGetValue(pNameID, out pValue);
			}
		}

		public void ImportBTXFile(String pBtxFile, Action pAfterImportAction = null)
		{
			int offset;
			// When no set has the same path, the file is loaded and the imported alert is shown.
			// Otherwise the user is asked to overwrite; on yes the existing set and its file are
			// deleted and the new one is loaded at the same index, keeping its place in the list.
			ToolSet ts = FindToolSetByFullPath(pBtxFile, out offset);
			if (ts == null)
			{
				LoadToolSet(pBtxFile, offset);

				if (pAfterImportAction != null)
				{
					pAfterImportAction();
				}

				DoOnToolsetImported();
				AApplicationBase.Core.PresentToolSetImportedAlert();
			}
			else
			{
				Action actionOverwrite = () =>
				{
					DeleteToolSet(ts);
					LoadToolSet(pBtxFile, offset);
					
					if(pAfterImportAction != null)
					{
						pAfterImportAction();
					}

					DoOnToolsetImported();

				};

				string message = String.Format(Mirilix.Apple.Resources.Resources.StrOverwriteFileMessage, pBtxFile);
				AApplicationBase.Core.PresentAlertViewYesNo(Mirilix.Apple.Resources.Resources.StrOverwriteToolSet, message, actionOverwrite);
			}
		}

		private void LoadToolSet(String pBtxFile, int pOffset)
		{
			// Copies the source into the tool set folder, replacing any file already there;
			// File.Delete does not fail when no file exists. Any failure shows an error alert and
			// is reported, and steps that already ran are kept.
			try
			{
				String path = ToolSetBTXFile.GetFullPathFromPath(pBtxFile);
				File.Delete(path);
				File.Copy(pBtxFile, path);
				ToolSet ts = new ToolSet(String.Empty, new ToolSetBTXFile(pBtxFile));
				// A non-negative offset from FindToolSetByFullPath reinserts the set at its old
				// position; -1 appends it.
				if (pOffset >= 0)
				{
					m_oToolSets.Insert(pOffset, ts);
				}
				else
				{
					m_oToolSets.Add(ts);
				}

				AddProcessQueueLoad(ts);

				// A new task starts only when none is running; a running Process loop picks up the
				// new items because it rechecks both queue counts on every pass.
				if (m_oProcessTask == null || !m_oProcessTask.IsRunning)
				{
					m_oProcessTask = Mirilix.Framework.Redline.Factory.TaskFactory.CreateTask(Process);
					m_oProcessTask.Start();
				}

				SetVisibleChanged(); // could be hidden...
				Mirilix.Framework.Redline.Core.PreferenceManager.Save();
				SaveCollapsed();
			}
			catch (Exception ex)
			{
				AApplicationBase.Core.ShowErrorAlert(Mirilix.Apple.Resources.Resources.StrError, Mirilix.Apple.Resources.Resources.StrErrorImportingToolset);
				PDFUtil.Report.Err(ex); 
			}
		}

		public void AddItem(String pToolSetFileName, List<Annotation> pAnnotations)
		{
			// Builds one item per top-level markup annotation; grouped children are skipped
			// because they are added together with their parent.
			pToolSetFileName = Path.GetFileNameWithoutExtension(pToolSetFileName);
			List<Annotation> lAnnotations = new List<Annotation>();

			// Tracks existing items already reported, so the error alert appears once per existing
			// item even when several annotations share its sequence.
			var sequenceItemsProcessed = new HashSet<ToolChestItem>();
			foreach (var lAnnot in pAnnotations)
			{
				AnnotationMarkup lMarkup = lAnnot as AnnotationMarkup;
				if (lMarkup != null && !lMarkup.IsGroupedChild)
				{
					BSISequenceItem annotationSequence = lMarkup.Sequence;
					if (annotationSequence != null)
					{
						ToolChestItem sequenceToolchestItem = SequenceFindToolChestItem(annotationSequence.SequenceID);
						if (sequenceToolchestItem != null)
						{
							if (!sequenceItemsProcessed.Contains(sequenceToolchestItem))
							{
								sequenceItemsProcessed.Add(sequenceToolchestItem);
								// The alert is shown on the main thread; the annotation is skipped
								// whether or not the alert was already shown.
								MainThreadInvoker.ExecuteOnMainThread(() =>
								{
									AApplicationBase.Core.PresentAlertView(Mirilix.Apple.Resources.Resources.StrError, Mirilix.Apple.Resources.Resources.StrErrorSequenceAlreadyExistsInToolchest, Mirilix.Apple.Resources.Resources.StrOk);
								}, false);
							}
							continue; // core sequence is already in toolchest. Dont add a new one
						}
					}


					lAnnotations.Clear();
					lAnnotations.Add(lMarkup);
					IReadOnlyList<AnnotationMarkup> kids = lMarkup.GroupChildren;
					// Cloud-plus text annotations bring their Cloud9Friend; other groups bring all
					// children, except count measurements, which are stored alone.
					bool isCloudPlus = AInteractionBase.DetermineCloudPlusItemType(lAnnot) != CloudPlusItemType.None;
					bool isCollection = kids != null && kids.Count > 0;
					if (isCloudPlus)
					{
						lAnnotations.Add(((lAnnot as AnnotationFreeText).Cloud9Friend));
					}
					else if (!(lMarkup is AnnotationMeasureCount) && isCollection)
					{
						foreach (var kid in kids)
						{
							lAnnotations.Add(kid);
						}
					}

					// The bounding box of all collected annotations is the control each one is
					// stored against, so positions are kept relative to the whole item.
					BBRectangleF control = Annotation.FindBoundingBoxControlPoints(lAnnotations);  //normalize coords
					BBCopyItem item = new BBCopyItem();
					foreach (var cur in lAnnotations)
					{
						item.AddItem(cur, control);
					}
					item.SortAnnotations();

					ToolChestItem itm = new ToolChestItem(item, item.PrimaryAnnotation.NameID);
					// Display mode is chosen from the original annotation and the target set name
					// without extension.
					itm.DisplayMode = this.GetItemDisplayMode(pToolSetFileName, lAnnot, isCloudPlus, isCollection);

					if (annotationSequence != null)
					{
						 itm.ImportSequence(annotationSequence);
					}

					// Resolves the set by file name, creating a blank set when none exists.
					AddItem(pToolSetFileName, itm);
				}
			}
		}

		public void AddItemFromClipboard(ToolSet pTs, ToolChestItem pItem)
		{
			// Nothing is pasted without a target set, an item or its copy data.
			if(pTs == null || pItem == null || pItem.CopyItem == null)
			{
				return;
			}

			if(pItem.Sequence != null)
			{
				// A sequence may exist only once in the whole tool chest, so a paste carrying a
				// sequence already present in any set is refused with an alert.
				if (SequenceFindToolChestItem(pItem.Sequence.ID) != null)
				{
					AApplicationBase.Core.PresentAlertView(Mirilix.Apple.Resources.Resources.StrError, Mirilix.Apple.Resources.Resources.StrErrorSequenceAlreadyExistsInToolchest, Mirilix.Apple.Resources.Resources.StrOk);
					return;
				}
			}

			// The copy data is cloned and a fresh ToolChestItem created, so the pasted item does
			// not share state with the remembered one.
			BBCopyItem item = pItem.CopyItem.Clone();
			ToolChestItem itm = new ToolChestItem(item, item.PrimaryAnnotation.NameID);
			
			if (pItem.Sequence != null)
			{
				itm.AttachSequence(new ToolChestSequence(itm, pItem.Sequence, true));
			}

			itm.DisplayMode = pItem.DisplayMode;
			this.AddItem(pTs, itm);
		}

		public void AddItem(ToolSet pTs, ToolChestItem pItem)
		{
			// pTs must not be null, since its AddItem is called directly.
			if (pItem == null)
			{
				return;
			}

			// if the item is a new item... (new == true)
			if (pTs.AddItem(pItem))
			{
				lock (m_oSyncRoot)
				{
					pItem.RegisterItems(m_oLookupItems);
				}
			}

			DoToolChestItemAdd(pItem);
		}

		public void MoveItem(ToolSet pToolset, ToolChestItem pItem, int pIndex)
		{
			if (pToolset == null || pItem == null)
			{
				return;
			}

			// will not register if it's already in the toolset
			pToolset.MoveItem(pItem, pIndex);
		}

		public void InsertItem(ToolSet pToolset, ToolChestItem pItem, int pIndex)
		{
			if (pToolset == null || pItem == null)
			{
				return;
			}

			// Unlike AddItem, registration here happens every time, before the item is inserted at
			// pIndex.
			lock (m_oSyncRoot)
			{
				pItem.RegisterItems(m_oLookupItems);
			}
			pToolset.InsertItem(pItem, pIndex);

			DoToolChestItemAdd(pItem);
		}

		private void DoToolChestItemAdd(ToolChestItem pItem)
		{
			// Invalidates the visible cache, refreshes the item at ItemSize and raises
			// OnToolChestAddItem.
			m_bVisibleValid = false;

			pItem.Refresh(ItemSize);

			if (OnToolChestAddItem != null)
			{
				OnToolChestAddItem();
			}
		}

		public void AddItem(String pToolSetName, ToolChestItem pItem)
		{
			// The lookup is repeated after creation because AddBlankToolSet returns only a
			// message, not the set.
			ToolSet tsFound = FindToolSetByFileName(pToolSetName);
			if (tsFound == null)
			{
				AddBlankToolSet(pToolSetName);
				tsFound = FindToolSetByFileName(pToolSetName);
			}
			AddItem(tsFound, pItem);
		}

		ToolChestItem.ToolChestItemDisplayMode GetItemDisplayMode(String pToolSetFileName, Annotation pAnnotation, bool isCloudPlus, bool isGroup)
		{
			// Checks run in order: zoom gives Properties; cloud-plus, groups and the My Signatures
			// set give Drawing; then Ellipse, Polygon and Stamp give Drawing, and anything else
			// gets DefaultItemDisplayMode. A grouped zoom stays Properties because zoom is tested
			// first.
			if (pAnnotation.TYPE == AnnotationTypeEnu.Zoom)
			{
				return ToolChestItem.ToolChestItemDisplayMode.Properties;
			}
			else if (isCloudPlus)
			{
				return ToolChestItem.ToolChestItemDisplayMode.Drawing;
			}
			else if (isGroup)
			{
				return ToolChestItem.ToolChestItemDisplayMode.Drawing;
			}

            else if (pToolSetFileName == Path.GetFileNameWithoutExtension(MYSIGNATURES_PATH))
            {
                return ToolChestItem.ToolChestItemDisplayMode.Drawing;
            }
			switch (pAnnotation.TYPE)
			{
				// these should also be there by default...
				case AnnotationTypeEnu.Ellipse:
				case AnnotationTypeEnu.Polygon:
				case AnnotationTypeEnu.Stamp:
					return ToolChestItem.ToolChestItemDisplayMode.Drawing;
				default:
					return this.DefaultItemDisplayMode;
			}
		}

        ToolChestItem SequenceFindToolChestItem(string pSequenceID)
        {
			// Linear search over every item of every set; returns the first item whose sequence ID
			// matches, or null.
			foreach (ToolSet toolset in m_oToolSets)
			{
				foreach (var toolchestItem in toolset)
				{
					ToolChestSequence toolchestItemSequence = toolchestItem.Sequence;
					if (toolchestItemSequence != null && toolchestItemSequence.ID == pSequenceID)
					{
						return toolchestItem;
					}
				}
			}
			return null;
        }

        #endregion

		#region Item Listener Methods

		private void BatchAnnotationManager_OnEndBatch(List<AnnEventItem> pAnnots, string pText, bool pSilent, bool pCancelled, bool pRemoteLoading)
		{
			// Silent and remote-loading batches are ignored entirely.
			if (pSilent || pRemoteLoading)
				return;

			this.Updating = true;
			// Collects each distinct item touched by Modify events, so every one is refreshed and
			// saved only once after the loop.
			Dictionary<ToolChestItem, Annotation> updatedItems = new Dictionary<ToolChestItem, Annotation>();
			try
			{
				// lGrouped lets a group reach recents once per batch. For a parent and two
				// children all in Add events, only the first member seen calls AddRecentsItem.
				List<Annotation> lGrouped = new List<Annotation>();
				foreach (AnnEventItem item in pAnnots)
				{
					AnnotationMarkup lMarkup = (item.Annotation as AnnotationMarkup);
					if (lMarkup == null)
						continue;
					// Replies outside a group are skipped; grouped replies go on as group members.
					if (lMarkup.InReplyTo != null && !lMarkup.IsGrouped)
					{//if its a reply and is NOT grouped tl dr aint no sunshine when shes in a group
						continue;
					}

					// A text markup annotation ends handling of the rest of the batch, and the
					// finally block still runs.
					if (lMarkup.IsTextMarkup)
						return;
					
					// Count measurements never reach recents, but a Modify still updates a stored
					// item that contains them.
					bool addToRecents = true;
					if (lMarkup is AnnotationMeasureCount)
					{
						addToRecents = false;
					}

					Annotation lParent = null;  // used for adding parents to recents
					if (lMarkup.IsGroupedParent)
						lParent = lMarkup;
					else if(lMarkup.IsGroupedChild)
						lParent = lMarkup.GroupParent;

					switch (item.ItemType)
					{
						case AnnEventEnum.Add:
							if(addToRecents)
							{
								if (lParent != null)
								{
									if (lGrouped.Contains(lParent))
										continue;
									lGrouped.Add(lParent);
								}
								AddRecentsItem(item.Annotation);
							}
							break;
						case AnnEventEnum.Modify:
							// A modified annotation first updates any stored item containing it;
							// only when none does is it added to recents.
							ToolChestItem tc = UpdateItem(item.Annotation);
							if (tc == null && addToRecents)
							{
								if (lParent != null && !lGrouped.Contains(lParent))
								{
									lGrouped.Add(lParent);
								}
								tc = AddRecentsItem(item.Annotation);
							}

							if (tc != null && !updatedItems.ContainsKey(tc))
								updatedItems.Add(tc, lParent);
							break;
					}
				}
				
				foreach (ToolChestItem item in updatedItems.Keys)
				{
					item.Refresh(ItemSize);
					item.SaveToFile();
				}
			}
			finally
			{
				this.Updating = false;
				// The add event is raised once per batch, passing the first updated item, and only
				// when at least one item changed.
				if (updatedItems.Keys.Count > 0)
				{
					this.DoToolChestItemAdd(updatedItems.Keys.First());
				}
			}
		}

		#endregion

		#region Document Listener Methods

		void Documents_OnAnnotationGroup(Annotation pAnnotation)
		{
			// Grouping adds the group to recents only when the recents set exists and is not
			// hidden.
			if (this.RecentsToolSet != null && !this.RecentsToolSet.Hidden)
			{
				this.AddGroupItem(pAnnotation);
			}
		}

		void Documents_OnAnnotationUnGroup(List<Annotation> pAnnotations)
		{
			if(this.RecentsToolSet != null && !this.RecentsToolSet.Hidden)
			{
				// Ungrouping removes the lookup entries for each annotation and deletes the items
				// that held them.
				this.RipOutAnnotationFromLookupTable(pAnnotations, true);
			}
		}

		#endregion

		#region Update (Item Edit)

		/// <summary>
		/// Found update item
		/// </summary>
		/// <param name="pAnnotation"></param>
		/// <returns>returns the item found</returns>
		public ToolChestItem UpdateItem(Annotation pAnnotation)
		{
			ToolChestLookupItem value;
			// The copy entry for this name ID takes the new properties; its offset is then
			// recomputed against the bounding box of the annotation's whole group, keeping a
			// member's position relative to the group. Returns null when no stored item contains
			// the annotation.
			if (TryGetLookupItem(pAnnotation.NameID, out value))
			{
				value.CopyItemItem.UpdateItem(pAnnotation);

				List<Annotation> relArray = GetRelativeAnnotations(pAnnotation);
				BBRectangleF control = Annotation.FindBoundingBoxControlPoints(relArray);
				value.CopyItemItem.UpdateOffset(pAnnotation, control);

				return value.ToolChestItem;
			}
			else
			{
				return null;
			}
		}

		private static List<Annotation> GetRelativeAnnotations(Annotation pAnnotation)
		{
			// A group parent returns itself plus its children; a child climbs to its parent and
			// returns the same set; anything else returns a one-item list.
			if (pAnnotation.IsGroupedParent)
			{
				List<Annotation> relArray = new List<Annotation>();
				relArray.Add(pAnnotation);

				AnnotationMarkup lMarkup = pAnnotation as AnnotationMarkup;
				if (lMarkup != null)
				{
					relArray.AddRange(lMarkup.GroupChildren);
				}
				return relArray;
			}
			else
			{
				AnnotationMarkup lMarkup = pAnnotation as AnnotationMarkup;
				if (lMarkup != null && lMarkup.GroupParent != null)
				{
					return GetRelativeAnnotations(lMarkup.GroupParent);
				}
			}
			return new List<Annotation>() { pAnnotation };
		}

		#endregion

		#region Serialization

		// sets toolsets for initialization
		public void LoadUserSettings(XElement pXmlNode)
		{
			// Keys are upper-case paths, so a second entry with the same path ignoring case makes
			// Add throw and is skipped by the catch below.
			Dictionary<string, string> names = new Dictionary<string, string>();
			IEnumerable<XElement> tsList = pXmlNode.Elements(KEY_TOOLSET);

			bool hasMyTools = false;
			XElement elementItemSize = pXmlNode.Element("ItemSize");

			// Without an ItemSize element the size returns to 32.
			ItemSize = (elementItemSize != null) ? int.Parse(elementItemSize.Value) : DEFAULT_ITEM_SIZE;
			m_oToolSets.Clear();
			lock (m_oSyncRoot)
			{
				m_oLookupItems.Clear();
			}

			// Each entry needs a non-empty Path and Title; any exception in one entry skips only
			// that entry.
			foreach (XElement tsNode in tsList)
			{
				try
				{
					XElement elementPath = tsNode.Element(KEY_PATH);
					string path = elementPath != null ? elementPath.Value : null;
					if (path == null)
						continue;

					path = path.Trim();
					if (path.Length == 0)
						continue;

					names.Add(path.ToUpper(), null);

					XElement elementTitle = tsNode.Element(KEY_TITLE);
					string title = elementTitle != null ? elementTitle.Value : null;
					if (title == null)
						continue;

					title = title.Trim();
					if (title.Length == 0)
						continue;

					XElement elementHidden = tsNode.Element(KEY_HIDDEN);
					bool hidden = elementHidden != null ? bool.Parse(elementHidden.Value) : false;

					String fullPath =  Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, path);

					ToolSet ts;
					// The recents and My Tools paths, matched with exact case, get their special
					// sets and ignore the stored title.
					if (path.Equals(RECENT_TOOLS_PATH))
					{
						ts = CreateRecentToolSet();
					}
					else if (path.Equals(MYTOOLS_PATH))
					{
						ts = CreateMyToolsToolSet();
					}
					else
					{
						ts = new ToolSet(title, new ToolSetBTXFile(fullPath));
					}

					// CreateRecentToolSet is supplied by the subclass and a null result adds
					// nothing.
					if (ts != null)
					{
						ts.Hidden = hidden;
						m_oToolSets.Add(ts);
						if(this.IsMyTools(ts))
						{
							hasMyTools = true;
						}
					}
				}
				catch
				{ }
			}

			// When the preferences held no My Tools set, one is placed first.
			if(!hasMyTools)
			{
				// if we didn't have "My Tools" add it at the start
				m_oToolSets.Insert(0,this.CreateMyToolsToolSet());
			}

			try
			{
				// The status file is applied after the list is built, matched by file name; a
				// missing or unreadable file leaves all sets expanded and out of details mode.
				string collapsedFile = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, TOOLCHEST_COLLAPSED_FILE);
				XmlDocument xdoc = new XmlDocument();
				xdoc.XmlResolver = null;
				if (File.Exists(collapsedFile))
				{
					xdoc.Load(collapsedFile);
					XmlNode collapsedStatus = xdoc.SelectSingleNode(KEY_COLLAPSED_STATUS);
					XmlNodeList toolSetList = collapsedStatus.SelectNodes(KEY_TOOLSET);

					foreach (XmlNode node in toolSetList)
					{
						XmlNode nodePath = node.SelectSingleNode(KEY_PATH);
						string path = nodePath != null && nodePath.FirstChild != null ? nodePath.FirstChild.Value : null;
						if (path == null)
							continue;

						path = path.Trim();
						if (path.Length == 0)
							continue;

						XmlNode nodeCollapsed = node.SelectSingleNode(KEY_COLLAPSED);
						bool collapsed = nodeCollapsed != null ? bool.Parse(nodeCollapsed.FirstChild.Value) : false;

						XmlNode nodeDetailsMode = node.SelectSingleNode(KEY_DETAILSMODE);
						bool detailsMode = nodeDetailsMode != null ? bool.Parse(nodeDetailsMode.FirstChild.Value) : false;

						ToolSet ts = FindToolSetByFileName(path);
						if (ts != null)
						{
							ts.Collapsed = collapsed;
							ts.DetailsMode = detailsMode;
						}
					}
				}
			}
			catch
			{ }

			// Two passes: the first queues sets that are neither collapsed nor hidden, the second
			// the rest, so visible items load first. hidden1 goes false then true, and the loop
			// ends when it flips back to false.
			bool hidden1 = false;
			do
			{
				foreach (ToolSet ts in m_oToolSets)
				{
					if ((ts.Collapsed || ts.Hidden) == hidden1)
					{
						AddProcessQueueLoad(ts);
					}
				}
				hidden1 = !hidden1;
			} while (hidden1);

			// Starts the loader only if no task is already running.
			if (m_oProcessTask == null || !m_oProcessTask.IsRunning)
			{
				m_oProcessTask = Mirilix.Framework.Redline.Factory.TaskFactory.CreateTask(Process);
				m_oProcessTask.Start();
			}
		}

		// opens writer for other sets of values
		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			// Writes ItemSize and one ToolSet element per set, with an Index attribute in list
			// order; collapse and details mode go to the status file instead.
			List<ToolSet> sets = ToolSets;

			pXmlTextWriter.WriteElementString("ItemSize", ItemSize.ToString());

			for (int i = 0; i < sets.Count; i++)
			{
				ToolSet ts = sets[i];

				pXmlTextWriter.WriteStartElement(KEY_TOOLSET);
				pXmlTextWriter.WriteAttributeString(KEY_INDEX, i.ToString());

				pXmlTextWriter.WriteElementString(KEY_HIDDEN, ts.Hidden.ToString());
				pXmlTextWriter.WriteElementString(KEY_PATH, ts.FilePath);
				pXmlTextWriter.WriteElementString(KEY_TITLE, ts.Title);
				pXmlTextWriter.WriteEndElement();
			}
		}

		public void SaveCollapsed()
		{
			try
			{
				// Rewrites the whole status file from the current list; any error is ignored.
				string collapsedFile = Path.Combine(PreferenceCan.PREFERENCE_LOCATION_PATH, TOOLCHEST_COLLAPSED_FILE);
				XmlTextWriter writer = new XmlTextWriter(collapsedFile, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.Indentation = 2;
				writer.WriteStartDocument();
				writer.WriteStartElement(KEY_COLLAPSED_STATUS);
				foreach (ToolSet ts in this.ToolSets)
				{
					writer.WriteStartElement(KEY_TOOLSET);
					writer.WriteElementString(KEY_PATH, ts.FilePath);
					writer.WriteElementString(KEY_COLLAPSED, ts.Collapsed.ToString());
					writer.WriteElementString(KEY_DETAILSMODE, ts.DetailsMode.ToString());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Close();
			}
			catch
			{ }
		}

		#endregion

		#region Annotation Property Accessors

		public ToolChestItem ActiveItem
		{
			get { return m_oActiveItem; }
			set
			{
				// The old value becomes the previous item. The previous item's set is always
				// notified, the new item's set only when it differs, so one set is not notified
				// twice.
				m_oPreviousItem = m_oActiveItem;
				m_oActiveItem = value;

				ToolSet tsPrev = FindToolSetByItem(m_oPreviousItem);
				ToolSet tsActive = FindToolSetByItem(m_oActiveItem);

				if (tsPrev != null) tsPrev.DoActiveItemChanged();
				if (tsPrev != tsActive && tsActive != null) tsActive.DoActiveItemChanged();
			}
		}


		public ToolChestItem PreviousItem
		{
			get { return m_oPreviousItem; }
		}

		public Annotation ActiveAnnotation
		{
			get { return ActiveItem == null ? null : ActiveItem.PrimaryAnnotation; }
		}

		private ToolSet FindToolSetByItem(ToolChestItem pItem)
		{
			// Returns the first set whose ContainsItem accepts the item, or null.
			return ToolSets.Find(pToolSet => pToolSet.ContainsItem(pItem));
		}

		#endregion

		#region Interaction

		public void SetInteraction()
		{
			SetInteraction(ActiveItem);
		}

		public void SetInteraction(ToolChestItem pItem)
		{
			// A null item restores the default interaction and clears the temporary annotation;
			// OnInteractionModeSet is raised in both branches.
			if (pItem == null)
			{
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
				Mirilix.Framework.Redline.Core.TempAnnotation = null;
			}
			else
			{
				SetAddInteraction(pItem);
			}

			if (OnInteractionModeSet != null)
			{
				OnInteractionModeSet();
			}
		}

		public bool PropertiesJustSelected { get; set; }

		private void SetAddInteraction(ToolChestItem pItem)
		{
			ToolChestItem oldActiveItem = ActiveItem; // Save off old active item, if one existed

			// Drawing items arm the "MyToolChest" interaction with the item's annotations, or just
			// its primary annotation when the item has none, as temporary annotations.
			if (pItem.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.Drawing)
			{
				// Set the Temp Annotation
				AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction("MyToolChest");
				Mirilix.Framework.Redline.Core.TempAnnotation = pItem.PrimaryAnnotation;
				Mirilix.Framework.Redline.Core.TempAnnotations = pItem.Annotations  ?? new List<Annotation> { Mirilix.Framework.Redline.Core.TempAnnotation };
			}
			else
			{
				// Properties items set this flag and make the item briefly active so
				// Handler_OnBeforeInteractionModeSwitch does not clear it during the switch; both
				// are undone at the end of the method.
				PropertiesJustSelected = true;

				Mirilix.Framework.Redline.Core.TempAnnotation = pItem.PrimaryAnnotation;
				String InteractionMode = GetInteractionMode(pItem.PrimaryAnnotation);

				// Set us as active item
				ActiveItem = pItem;

				// Call interaction, let it know we are properties.
				AApplicationBase.Core.InputManagerInterface.SetCurrentInteraction(InteractionMode);
			}

			// Restore the active item
			ActiveItem = oldActiveItem;
			PropertiesJustSelected = false;
		}

		internal String GetInteractionMode(Annotation pAnnotation)
		{
			String InteractionMode = AApplicationBase.Core.DefaultsManager.LookupInteractionModeFromAnnotation(pAnnotation);
			// "AddCloudPlusCallout" is mapped to "AddCloudPlus"; every other mode passes through
			// unchanged.
			return (InteractionMode == "AddCloudPlusCallout") ? "AddCloudPlus" : InteractionMode;
		}

		public bool IsPropertiesMode
		{
			get { return PropertiesJustSelected; }
		}

		#endregion

		#region Sequence

		void Documents_OnSequenceUpdated(BSISequenceItem pSequenceItem)
		{
			SequenceUpdateInstance(pSequenceItem);
		}

		void Documents_OnSequencesUpdated(Document pDocument, bool pStudioLoading)
		{
			// Documents without a context are ignored.
			DocumentContext dc = AApplicationBase.Core.FindDocumentContext(pDocument);
			if (dc != null)
			{
				UpdateDocument(dc);
			}
		}
		internal void SequenceUpdateInstance(BSISequenceItem pSequenceItem)
		{
			// Every item whose sequence instance ID matches is updated, not just the first.
			String sequenceInstanceId = pSequenceItem.InstanceID;
			foreach (ToolSet toolset in this.m_oToolSets)
			{
				foreach (ToolChestItem toolchestItem in toolset)
				{
					ToolChestSequence toolchestItemSequence = toolchestItem.Sequence;
					if (toolchestItemSequence != null && toolchestItemSequence.InstanceID == sequenceInstanceId)
					{
						// Match. Update.
						toolchestItemSequence.Update(pSequenceItem);
					}
				}
			}
		}

		/// <summary>
		/// Pushes the document context into the sequence of every item; a null context does
		/// nothing.
		/// </summary>
		private void UpdateDocument(IDocumentContextCore pDocumentContext)
		{
			if (pDocumentContext == null)
			{
				return;
			}

			foreach (ToolSet toolset in this.m_oToolSets)
			{
				foreach (ToolChestItem toolchestItem in toolset)
				{
					ToolChestSequence toolchestItemSequence = toolchestItem.Sequence;
					if (toolchestItemSequence != null)
					{
						toolchestItemSequence.UpdateDocument(pDocumentContext);
					}
				}
			}
		}

		void AApplication_OnApplicationInitialize()
		{
			// Detaches itself so the DocumentContextSwitch subscription is made once.
			AApplicationBase.OnApplicationInitialize -= AApplication_OnApplicationInitialize;

			PDFFactory.Worker.GetEvents().GetEvent<DocumentContextSwitch>().Subscribe(OnDocumentContextSwitch);
		}

		private void OnDocumentContextSwitch(DocumentContextSwitchEventArgs e)
		{
			UpdateDocument(e.DocumentContext);
		}

		internal void Handler_OnBeforeInteractionModeSwitch(String pOldInteraction, String pNewInteraction)
		{
			// Any interaction switch clears the active item unless SetAddInteraction is selecting
			// properties.
			if (!PropertiesJustSelected)
			{
				ActiveItem = null;
			}
		}

		public void SequenceResume(BSISequenceItem pSequence, AnnotationMarkup pAnnSequence)
		{
			// The first item whose sequence ID matches is enabled if needed, updated and selected.
			// Without a match the user is asked to add the annotation, with any group children, to
			// My Tools, after which the new item is selected.
			String sequenceID = pSequence.SequenceID;
			foreach (ToolSet toolset in this.m_oToolSets)
			{
				foreach (ToolChestItem toolchestItem in toolset)
				{
					ToolChestSequence toolchestItemSequence = toolchestItem.Sequence;
					if (toolchestItemSequence != null && toolchestItemSequence.ID == sequenceID)
					{
						if (!toolchestItemSequence.Enabled)
						{
							toolchestItemSequence.Enabled = true;
						}
						toolchestItemSequence.Update(pSequence);
						SelectItem(toolchestItem);
						return;
					}
				}
			}

			AApplicationBase.Core.PresentConfirmationAlert(Mirilix.Apple.Resources.Resources.StrErrorSequenceDoesntExistAddToMyTools, () =>
			{
				List<Annotation> annSet = new List<Annotation>();
				annSet.Add(pAnnSequence);
				if (pAnnSequence.IsGroupedParent)
				{
					annSet.AddRange(pAnnSequence.GroupChildren.ToArray());
				}

				// AddItem strips the extension, so "My Tools.btx" resolves to the My Tools set by
				// file name.
				AddItem(MYTOOLS_PATH, annSet);
				ToolSet myTools = FindToolSetByFileName(MYTOOLS_PATH);
				// Now get it back.
				foreach (var item in myTools)
				{
					ToolChestSequence toolchestItemSequence = item.Sequence;
					if (toolchestItemSequence != null && toolchestItemSequence.ID == sequenceID)
					{
						SelectItem(item);
						return;
					}
				}
			});
		}
		#endregion

		#region Other

		void Core_OnAnnotationsRebuild(Document pDocument, string pText)
		{
			UpdateDocument(AApplicationBase.Core.FindDocumentContext(pDocument));
		}

		public void SelectItem(ToolChestItem pItem)
		{
			// Interaction is set before ActiveItem because SetAddInteraction restores the previous
			// active item on exit.
			SetInteraction(pItem);
			ActiveItem = pItem;
		}

		#endregion
		#endregion

		#region UI Access

		public int VisibleToolSets
		{
			get
			{
				// Number of non-hidden sets, recounted only after SetVisibleChanged invalidates
				// the cache.
				if (!m_bVisibleValid)
					CountVisible();

				return m_iVisibleTotal;
			}
		}

		public void SetVisibleChanged()
		{
			m_bVisibleValid = false;
		}

		public ToolSet GetVisibleToolSet(int offset)
		{
			if (!m_bVisibleValid)
				CountVisible();

			// offset counts visible sets only. For [A, hidden B, C] the offsets are [0, 2], so
			// offset 1 returns C.
			return m_oToolSets[m_iVisibleOffsets[offset]];
		}

		private void CountVisible()
		{
			// The array is sized for all sets; only the first m_iVisibleTotal entries are
			// meaningful.
			m_iVisibleOffsets = new int[m_oToolSets.Count];
			m_iVisibleTotal = 0;
			for (int i = 0; i < m_oToolSets.Count; i++)
			{
				if (!m_oToolSets[i].Hidden)
				{
					m_iVisibleOffsets[m_iVisibleTotal++] = i;
				}
			}
			m_bVisibleValid = true;
		}

		/// <summary>
		/// Set true whenever items are queued and cleared by Process once both queues are empty.
		/// </summary>
		public bool IsLoading { get; set; }

		private void AddProcessQueueLoad(ToolSet pTS)
		{
			if (pTS == null)
				return;

			lock (m_oSyncRoot)
			{
				// Every item of the set is appended to the normal queue under the lock.
				foreach (ToolChestItem iter in pTS.Items)
					m_oProcessQueueLoad.Add(iter);

				IsLoading = true;
			}
		}

		public void AccelerateToolSetLoad(ToolSet pTS)
		{
			if (pTS == null)
				return;

			lock (m_oSyncRoot)
			{
				// Moves the set's items from the normal to the priority queue in their existing
				// order; i advances only when nothing was removed, so no entry is skipped.
				for (int i = 0; i < m_oProcessQueueLoad.Count;)
				{
					ToolChestItem curr = m_oProcessQueueLoad[i];
					if (curr.ToolSetOwner == pTS)
					{
						m_oProcessQueueLoad.RemoveAt(i);
						m_oProcessQueueLoadPri.Add(curr);
					}
					else
					{
						i++;
					}
				}
			}
		}

		private void CancelToolSetLoad(ToolSet pTS)
		{
			if (pTS == null)
				return;

			// Removes the set's items from both queues and marks it Deleted; an item Process has
			// already taken still finishes.
			lock (m_oSyncRoot)
			{
				for (int i = 0; i < m_oProcessQueueLoad.Count; )
				{
					ToolChestItem curr = m_oProcessQueueLoad[i];
					if (curr.ToolSetOwner == pTS)
					{
						m_oProcessQueueLoad.RemoveAt(i);
					}
					else
					{
						i++;
					}
				}

				for (int i = 0; i < m_oProcessQueueLoadPri.Count; )
				{
					ToolChestItem curr = m_oProcessQueueLoadPri[i];
					if (curr.ToolSetOwner == pTS)
					{
						m_oProcessQueueLoadPri.RemoveAt(i);
					}
					else
					{
						i++;
					}
				}

				pTS.Deleted = true;
			}
		}

		private void Process()
		{
			// The queues are drained inside an autorelease pool; the loop condition reads the
			// counts without the lock and each item is taken under it.
			using (new Foundation.NSAutoreleasePool())
			{
				try
				{
					//process the process queue for backgroup image generation and loading
					while (m_oProcessQueueLoadPri.Count > 0 || m_oProcessQueueLoad.Count > 0)
					{
						ToolChestItem curr = null;
						lock (m_oSyncRoot)
						{
							// The priority queue is always served first; TrimExcess runs once a
							// queue is found empty.
							if (m_oProcessQueueLoadPri.Count != 0)
							{
								curr = m_oProcessQueueLoadPri[0];
								m_oProcessQueueLoadPri.RemoveAt(0);
							}
							else
							{
								m_oProcessQueueLoadPri.TrimExcess();
								if (m_oProcessQueueLoad.Count != 0)
								{
									curr = m_oProcessQueueLoad[0];
									m_oProcessQueueLoad.RemoveAt(0);
								}
								else
								{
									m_oProcessQueueLoad.TrimExcess();
									IsLoading = false;
								}
							}
						}

						if (curr != null)
						{
							// Both finish steps run under the lock because MainFinishLoad writes
							// the lookup table, so other lock users wait for each item.
							lock (m_oSyncRoot)
							{
								curr.BackGroundFinishLoad();
								curr.MainFinishLoad(m_oLookupItems, ItemSize);
							}
						}
					}
					IsLoading = false;

					if (OnToolChestLoad != null)
					{
						OnToolChestLoad();
					}

				}
				catch (Exception x)
				{
					PDFUtil.Report.Err(x);
				}
			}
		}


		public bool IsMyTools(ToolSet pToolSet)
		{
			// Compared by FilePath, ignoring case, against "My Tools.btx".
			return pToolSet.FilePath.Equals(MYTOOLS_PATH, StringComparison.OrdinalIgnoreCase);
		}

        public bool IsMySignatures(ToolSet pToolSet)
        {
            return pToolSet.FilePath.Equals(MYSIGNATURES_PATH, StringComparison.OrdinalIgnoreCase);
        }

		public ToolSet CreateMyToolsToolSet()
		{
			// A new set object is returned on every call.
			return new ToolSet(MYTOOLS_TITLE, new ToolSetBTXFile(MYTOOLS_PATH));
		}

        public ToolSet CreateMySignaturesToolSet()
		{
            return new ToolSet(MYSIGNATURES_TITLE, new ToolSetBTXFile(MYSIGNATURES_PATH));
		}

		public void RefreshToolSets()
		{
			// Refreshes every item at the current ItemSize.
			foreach (var toolset in ToolSets)
			{
				foreach (var item in toolset.Items)
				{
					item.Refresh(this.ItemSize);
				}
			}
		}

		public void ToggleDetailsMode(ToolSet pToolset)
		{
			SetDetailsMode(pToolset, !pToolset.DetailsMode);
		}

		public void SetDetailsMode(ToolSet pToolset, bool pDetailsMode)
		{
			pToolset.DetailsMode = pDetailsMode;
			DoOnDetailsModeToggle();
		}

		public void DoOnDetailsModeToggle()
		{
			if (OnDetailsModeToggle != null)
			{
				OnDetailsModeToggle();
			}
			// Raising the event is followed by rewriting the status file, so the new details mode
			// persists.
			SaveCollapsed();
		}

		public void DoOnToolsetImported()
		{
			if (OnToolsetImported != null)
			{
				OnToolsetImported();
			}
		}

		#endregion
		#endregion
		#region Protected and Private Methods

		#region Recents

		// these add to the recentstoolset
		protected ToolChestItem AddRecentsItem(Annotation pAnnotation)
		{
			try
			{
				// Returns null when there is no recents set.
				if (this.RecentsToolSet == null)
				{
					return null;
				}

				// Only visible recents, non-temporary documents and markup annotations qualify.
				if (!this.RecentsToolSet.Hidden && pAnnotation != null && !pAnnotation.Document.IsTemp && pAnnotation is AnnotationMarkup)
				{
					ToolChestLookupItem lookupItem = null;
					// An annotation already stored in a Drawing item is skipped.
					if (TryGetLookupItem(pAnnotation.NameID, out lookupItem) &&
						lookupItem.ToolChestItem.DisplayMode == ToolChestItem.ToolChestItemDisplayMode.Drawing)
					{
						// if the annotation is a sticky the display mode will be changed to drawing from
						// properties and it needs to be discarded.
						return null;
					}

					// Annotations with a tool chest feature never go to recents.
					if (pAnnotation is AnnotationMarkup && (pAnnotation as AnnotationMarkup).HasToolchestFeature)
					{
						return null;
					}

					AnnotationMarkup lMarkup = pAnnotation as AnnotationMarkup;
					// Grouped members are stored as their whole group through AddGroupItem.
					if (lMarkup.IsGroupedChild)
					{
						return this.AddGroupItem(lMarkup.GroupParent);
					}
					else if (lMarkup.IsGroupedParent)
					{
						return this.AddGroupItem(lMarkup);
					}

					BBRectangleF control = Annotation.FindBoundingBoxControlPoints(new List<Annotation> { pAnnotation });
					BBCopyItem item = new BBCopyItem();
					item.AddItem(pAnnotation, control);
					item.SortAnnotations();
					// Put it in head of the recents tool chest.
					ToolChestItem itm = new ToolChestItem(item, pAnnotation.NameID);
					itm.ToolSetOwner = this.RecentsToolSet;
					this.AddItem(this.RecentsToolSet, itm);

					return itm;
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}

			return null;
		}

		private ToolChestItem AddGroupItem(Annotation pPrimary)
		{
			if (this.RecentsToolSet == null)
			{
				return null;
			}

			// The group is built from the parent and its children; if any member is text markup or
			// has a tool chest feature, nothing is added.
			if (!this.RecentsToolSet.Hidden && pPrimary != null && !pPrimary.Document.IsTemp && pPrimary is AnnotationMarkup)
			{
				List<Annotation> relArray = new List<Annotation>();
				relArray.Add(pPrimary);

				AnnotationMarkup lMarkup = pPrimary as AnnotationMarkup;
				foreach (AnnotationMarkup child in lMarkup.GroupChildren)
				{
					relArray.Add(child);
				}

				//make sure that the grouped annotations don't already have sequences - can't ever have one from grouping an instigator
				//but a sequence annotation may still exist in recents from a previous toolchest version
				foreach (Annotation lAnn in relArray)
				{
					AnnotationMarkup lTheMarkup = lAnn as AnnotationMarkup;
					if (lTheMarkup != null)
					{
						if (lTheMarkup.IsTextMarkup || lTheMarkup.HasToolchestFeature)
							return null;
					}
				}
				

				// Lookup entries and items already holding any member are removed first, so a
				// regrouped set replaces older items.
				this.RipOutAnnotationFromLookupTable(relArray, true);

				// While a batch is queueing no item is created and null is returned, although the
				// members' old entries were already removed.
				if (!Mirilix.Framework.Redline.Core.BatchAnnotationManager.AnyQueueing)
				{
					BBRectangleF control = Annotation.FindBoundingBoxControlPoints(relArray);
					BBCopyItem item = new BBCopyItem();
					List<string> idArray = new List<string>();
					for (int i = 0; i < relArray.Count; i++)
					{
						var item1 = relArray[i];
						item.AddItem(item1, control);
						idArray.Add(item1.NameID);
					}

					// The item is keyed by every member's name ID and always uses Drawing mode.
					ToolChestItem itm = new ToolChestItem(item, idArray);
					itm.DisplayMode = ToolChestItem.ToolChestItemDisplayMode.Drawing;
					// Put it in head of the recents tool chest.
					itm.ToolSetOwner = this.RecentsToolSet;
					// The recents set is resolved through its file path by file name.
					this.AddItem(this.RecentsToolSet.FilePath, itm);

					item.SortAnnotations();

					return itm;
				}
			}

			return null;
		}

		internal void RipOutAnnotationFromLookupTable(List<Annotation> pAnnotations, bool pDeleteItem)
		{
			//ripping out grouped item from toolchest by rip out single annotation
			if (pAnnotations != null)
			{
				foreach (Annotation annotation in pAnnotations)
				{
					RipOutAnnotationFromLookupTable(annotation, pDeleteItem);
				}
			}
		}

		internal void RipOutAnnotationFromLookupTable(Annotation pAnnotation, bool pDeleteItem)
		{
			ToolChestLookupItem lookupItem = null;
			// All keys pointing to the same lookup entry are removed, so every name ID of a
			// multi-annotation item goes at once.
			if (TryGetLookupItem(pAnnotation.NameID, out lookupItem))
			{
				// Rip them all out.
				lock (m_oSyncRoot)
				{
					// The keys are copied first because the dictionary cannot be modified while it
					// is enumerated.
					List<string> allIDs = new List<string>(m_oLookupItems.Keys); // Collection was modified.
					foreach (string id in allIDs)
					{
						if (m_oLookupItems[id] == lookupItem)
							m_oLookupItems.Remove(id);
					}
				}

				// Delete item
				if (pDeleteItem)
				{
					lookupItem.ToolChestItem.DeleteItem();
				}
			}
		}

		public void ClearRecents()
		{
			// ClearItems runs only if the user confirms, yet OnToolChestAddItem is raised right
			// after the prompt whatever the answer.
			AApplicationBase.Core.PresentAlertViewYesNo(Mirilix.Apple.Resources.Resources.StrToolChestClearRecents, Mirilix.Apple.Resources.Resources.StrAreYouSureYouWantToClearYourRecentTools,
				this.RecentsToolSet.ClearItems);

			if (OnToolChestAddItem != null)
				OnToolChestAddItem();
		}

		#endregion

		#region Private Methods

		public void ResetSequence()
        {
			// ActiveItem is dereferenced directly, so this needs an active item.
			ToolChestItem currentItem = this.ActiveItem;
			ToolChestSequence currentItemSequenceToolchestSequence = currentItem.Sequence;
			if (currentItemSequenceToolchestSequence != null)
			{
				currentItemSequenceToolchestSequence.Reset();
			}
        }

        /// <summary>
        /// Pairs a tool chest item with the copy entry for one annotation; several name IDs of one
        /// item can map to the same instance.
        /// </summary>
        internal class ToolChestLookupItem
		{
			private ToolChestItem m_oToolChestItem;
			private BBCopyItemItem m_oCopyItemItem;

			public ToolChestLookupItem(ToolChestItem pToolChestItem, BBCopyItemItem pCopyItemItem)
			{
				m_oToolChestItem = pToolChestItem;
				m_oCopyItemItem = pCopyItemItem;
			}

			public ToolChestItem ToolChestItem
			{
				get { return m_oToolChestItem; }
			}

			public BBCopyItemItem CopyItemItem
			{
				get { return m_oCopyItemItem; }
			}
		}

		#endregion
		#endregion

		#region Private Member Variables

		private List<ToolSet> m_oToolSets;
		/// <summary>
		/// Keyed by annotation NameID; filled by RegisterItems, AddItem, InsertItem and
		/// MainFinishLoad.
		/// </summary>
		private Dictionary<String, ToolChestLookupItem> m_oLookupItems;
		/// <summary>
		/// Items waiting for background loading; the priority list is always drained before this
		/// one.
		/// </summary>
		private List<ToolChestItem> m_oProcessQueueLoad = new List<ToolChestItem>();
		private List<ToolChestItem> m_oProcessQueueLoadPri = new List<ToolChestItem>();
		private ToolChestItem m_oActiveItem;
		private ToolChestItem m_oPreviousItem;

		/// <summary>
		/// m_bVisibleValid says whether the offsets array and total match the current list.
		/// </summary>
		private bool m_bVisibleValid;
		private int[] m_iVisibleOffsets;
		private int m_iVisibleTotal;

        private object m_oSyncRoot;

		private ITask m_oProcessTask = null;
		private ToolChestItem m_oClipBoardItem = null;

		#endregion

	}
}
