/*
 * Presents a panel where the user builds an ordered list of PDF files to merge, picks a page
 * subset for each file and sets merge options, then hands everything to a
 * CombineDocumentsViewModel. The view model owns the document list, the per-document page map and
 * the option flags. The dialog and its CombineDocumentsTableSource both read and edit that shared
 * state, and the table is reloaded after each change. Checkbox states are copied into the view
 * model only when OK is pressed, just before CombineDocuments runs. Page subsets are edited in a
 * PageRangeDialog sheet whose result is read back when that sheet closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using SelleTro.Framework;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using Mac.Common.User;
using MacUIControls;
using ObjCRuntime;
using PlatformCommon;
using Mirilix.Core.PDF;

namespace Mac.Common
{
    public class CombineDocumentsDialog : BBPanel
    {
        /// <summary>
        /// The three column identifiers are matched by CombineDocumentsTableSource.GetViewForItem
        /// to choose each cell's content; DragID names the private pasteboard type used to reorder
        /// rows.
        /// </summary>
        public const string FILE_COLUMN_ID = "File Name";
        public const string PATH_COLUMN_ID = "Path";
        public const string PAGES_ID = "Pages";
        public const string DragID = "CombinePageDrag";
        const int OPEN_BUTTON_WIDTH = 108;
        const int NAME_COLUMN_WIDTH = 120;
        const int PATH_COLUMN_WIDTH = 200;

        public CombineDocumentsDialog(string pTitle, CombineDocumentsViewModel pViewModel) : base(pTitle)
        {
            this.ViewModel = pViewModel;
            // Must run before SetupControls, which builds the checkboxes from the view model's
            // flags.
            this.ViewModel.ReadPreferences();
            SetupControls();

            // No row is selected yet; CombineDocumentsTableSource.SelectionDidChange enables these
            // once one is.
            ModifyButton.Enabled = false;
            RemoveButton.Enabled = false;

            IncludeBookmarks.SetState(this.ViewModel.IncludeBookmarks);
            IncludeFileAttachments.SetState(this.ViewModel.IncludeFileAttachments);
            MergeDocumentProperties.SetState(this.ViewModel.MergeDocumentProperties);
            MergeLayers.SetState(this.ViewModel.MergeLayers);
            UseFileNameInPageLabel.SetState(this.ViewModel.UseFileNameInPageLabel);

            // Lets the dialog re-enable Add Open Files when the view model reports an "OpenFiles"
            // change.
            this.ViewModel.PropertyChanged += HandleViewModelPropertyChanged;

        }

        #region Read-Write Properties

        /// <summary>
        /// Created in SetupControls; the table source, drag handling and every button handler act
        /// on its TableView.
        /// </summary>
        public TableWithButtons DocumentChooser { get; set; }
        protected CheckmarkLabelView IncludeBookmarks { get; set; }
        protected CheckmarkLabelView IncludeFileAttachments { get; set; }
        protected CheckmarkLabelView MergeDocumentProperties { get; set; }
        protected CheckmarkLabelView MergeLayers { get; set; }
        protected CheckmarkLabelView UseFileNameInPageLabel { get; set; }
		/// <summary>
		/// The most recent page range sheet; PageRangeClosed reads its result and cancel flag, so
		/// it must stay set until that sheet has closed.
		/// </summary>
		protected PageRangeDialog PageDialog { get; set; }
		public NSButton AddOpenFilesButton { get; set; }
		public NSButton RemoveButton { get; set; }
        public NSButton AddButton { get; set; }
        public NSButton ModifyButton { get; set; }

        public CombineDocumentsViewModel ViewModel { get; private set; } 

        #endregion

        #region Buttons

        /// <summary>
        /// Runs a modal open panel limited to .pdf files and adds each chosen path in turn. A modal
        /// result of 1 is NSModalResponseOK; any other result, or no URLs, adds nothing. A path the
        /// view model rejects gets its own security warning while the other paths are still added,
        /// and the table reloads after each accepted file.
        /// </summary>
        [Export("Add")]
        void Add()
        {
            IBBOpenPanel panel = BBOpenPanel.OpenPanel;
            panel.AllowedFileTypes = new string[] { "pdf" };
            panel.CanChooseFiles = true;
            panel.Title = Resources.StrAddFiles;
            panel.Prompt = Resources.StrChooseFiles;
            panel.AllowsMultipleSelection = true;

            nint result = panel.RunModal();
            if (panel.Urls != null && panel.Urls.Count() > 0 && result == 1)
            {
                foreach (var url in panel.Urls)
                {
                    var docPath = url.Path;

                    if (ViewModel.AddDocument(docPath)) 
                    {
                        DocumentChooser.TableView.ReloadData();
                    }
                    else
                    {
                        ShowDocumentSecurityWarning(docPath);
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the selected row; SelectedRow is -1 when nothing is selected, so nothing
        /// happens then. Both row buttons are disabled because the removal leaves no selection for
        /// them to act on.
        /// </summary>
        [Export("Remove")]
        void Remove()
        {
            int row = (int)DocumentChooser.TableView.SelectedRow;
            if (row >= 0)
            {
                ViewModel.RemoveDocument(row);
                RemoveButton.Enabled = false;
                ModifyButton.Enabled = false;
                DocumentChooser.TableView.ReloadData();
            }
        }

        /// <summary>
        /// The view model fills restrictedDocs with the paths it could not add, and one warning is
        /// shown per path. The button is then disabled; HandleViewModelPropertyChanged turns it
        /// back on when the view model reports an "OpenFiles" change.
        /// </summary>
        [Export("AddOpenFiles")]
        void AddOpenFiles()
        {
            List<string> restrictedDocs = new List<string>();
            ViewModel.AddOpenFiles(ref restrictedDocs);
            foreach (var restrictedDoc in restrictedDocs)
            {
                ShowDocumentSecurityWarning(restrictedDoc);
            }
            AddOpenFilesButton.Enabled = false;
            DocumentChooser.TableView.ReloadData();
        }

        /// <summary>
        /// Shows the file name only, not the full path. Each % in it is doubled, so a name such as
        /// a%b.pdf goes into the alert text as a%%b.pdf.
        /// </summary>
        void ShowDocumentSecurityWarning(string pDoc)
        {
            string fileName = System.IO.Path.GetFileName(pDoc).Replace("%", "%%");
            AApplicationMac.Core.PresentAlertView(Resources.StrCombinePDFWarning, Resources.StrCouldNotAdd + " " + fileName + " " + Resources.StrDueToSecurityRestrictions, Resources.StrOk);
        }

        [Export("Modify")]
        void Modify()
        {
            int row = (int)DocumentChooser.TableView.SelectedRow;
            if (row < 0)
            {
                return;
            }
            ShowPageRangeDialog(row);
        }

        /// <summary>
        /// Builds the starting text for the sheet from the document's saved 0-based page indices.
        /// They are sorted, deduplicated and shifted to 1-based, so a saved list {2, 0, 1} is
        /// passed as pages 1, 2 and 3 in the form GetPageRangeFromList produces. With no saved
        /// entry the text stays empty, which PageRangeDialog does not treat as a custom range. The
        /// sheet is attached to this dialog's window.
        /// </summary>
        void ShowPageRangeDialog(int pRow)
        {
            Document doc = ViewModel.DocumentList[pRow];
            string pageRange = string.Empty;
            List<int> savedPages;
            ViewModel.PageRangeMap.TryGetValue(doc, out savedPages);
            if (savedPages != null && savedPages.Count > 0)
            {
                PlatformCommonUtilities.SortAndRemoveDups(ref savedPages);
                for (int i = 0; i < savedPages.Count; i++)
                {
                    savedPages[i]++; // since we expect the UI to show 1-Based index.
                }
                pageRange = PlatformCommonUtilities.GetPageRangeFromList(savedPages);
            }
            PageDialog = new PageRangeDialog(Resources.StrSelectPages, System.IO.Path.GetFileName(doc.FileName ), pageRange, doc.DocCatalog.Pages.Count);
            // PageRangeClosed runs when the sheet closes, whether by OK or by Cancel.
            PageDialog.WillClose += PageRangeClosed;
            PageDialog.BeginSheet(ContentView.Window);
        }

        /// <summary>
        /// Stores the sheet's 0-based page list for the document at the current table selection,
        /// which is read again here rather than taken from the row that opened the sheet. An empty
        /// list, or one whose length equals the page count and starts at 0, removes the entry so
        /// the table shows the whole document: for a 5-page file, {0, 1, 2, 3, 4} is dropped. Any
        /// other list replaces the stored one, and Cancel leaves the map unchanged.
        /// </summary>
        void PageRangeClosed(object sender, EventArgs e)
        {
            if (PageDialog == null || PageDialog.WasCancelled)
            {
                return;
            }

            if (PageDialog.ViewModel.PageIndexList != null)
            {
                int row = (int)DocumentChooser.TableView.SelectedRow;
				if (row < 0)
				{
					return;
				}

				Document doc = ViewModel.DocumentList[row];

				if (PageDialog.ViewModel.PageIndexList.Count == 0)
				{
					RemovePageRangeKey(doc);
				}
				else
				{
					List<int> pageRange = PageDialog.ViewModel.PageIndexList;
					if (pageRange.Count == doc.DocCatalog.Pages.Count && pageRange[0] == 0)
					{
						RemovePageRangeKey(doc);
					}
					else
					{
						ViewModel.PageRangeMap[doc] = pageRange;
					}
				}
			}
            // Both row buttons stay disabled until SelectionDidChange in the table source enables
            // them again.
            RemoveButton.Enabled = false;
            ModifyButton.Enabled = false;
            DocumentChooser.TableView.ReloadData();
        }

		void RemovePageRangeKey(Document pDoc)
		{
			if (ViewModel.PageRangeMap.ContainsKey(pDoc))
			{
				ViewModel.PageRangeMap.Remove(pDoc);
			}
		}

        /// <summary>
        /// Each button's selector names one of the [Export] methods above, so the strings must
        /// match those export names exactly. The list order, Add Open Files, Add, Modify, Remove,
        /// is the order handed to the chooser. Add Open Files starts enabled only if the view model
        /// reports open files.
        /// </summary>
        void AddButtons()
        {
            var buttons = new List<NSButton>();
			AddOpenFilesButton = CreateButton(Resources.StrAddOpenFiles, new Selector("AddOpenFiles"));
            RemoveButton = CreateButton(Resources.StrRemove, new Selector("Remove"));

            AddButton = CreateButton(Resources.StrAdd, new Selector("Add"));
            ModifyButton = CreateButton(Resources.StrModify, new Selector("Modify"));

			buttons.Add(AddOpenFilesButton);
			buttons.Add(AddButton);
            buttons.Add(ModifyButton);
            buttons.Add(RemoveButton);            

            var buttonWidthDict = new Dictionary<NSButton, int>();
			buttonWidthDict.Add(AddOpenFilesButton, OPEN_BUTTON_WIDTH);

			DocumentChooser.SetButtons(buttons);
			AddOpenFilesButton.Enabled = ViewModel.HasOpenFiles();
		}

        /// <summary>
        /// Adds the file name, folder and pages columns using the shared identifiers, then installs
        /// CombineDocumentsTableSource, which supplies rows, cells, selection handling and drag
        /// reordering from the view model's list.
        /// </summary>
        void SetUpTable()
        {
            NSTableColumn filenameColumn = new NSTableColumn(FILE_COLUMN_ID);
            filenameColumn.HeaderCell.StringValue = Resources.StrFilename;
            filenameColumn.Width = NAME_COLUMN_WIDTH;

            NSTableColumn fullPathColumn = new NSTableColumn(PATH_COLUMN_ID);
            fullPathColumn.HeaderCell.StringValue = Resources.StrPath;
            fullPathColumn.Width = PATH_COLUMN_WIDTH;

            NSTableColumn pagesColumn = new NSTableColumn(PAGES_ID);
            pagesColumn.HeaderCell.StringValue = Resources.StrPages;

            DocumentChooser.TableView.AddColumn(filenameColumn);
            DocumentChooser.TableView.AddColumn(fullPathColumn);
            DocumentChooser.TableView.AddColumn(pagesColumn);
            DocumentChooser.TableView.Source = new CombineDocumentsTableSource(this);
        }

        /// <summary>
        /// Targets this dialog, so the Objective-C action selector is dispatched to the matching
        /// [Export] method of this instance.
        /// </summary>
        protected NSButton CreateButton(string pTitle, Selector pAction)
        {
            return new NSButton { Target = this, Title = pTitle, Action = pAction };
        }

		/// <summary>
		/// Validate returns true here; a subclass can override it to block combining, and the
		/// dialog then stays open with a page range error. The order matters: UpdateViewModel
		/// copies the checkbox states and saves them as preferences before CombineDocuments reads
		/// them, and Close comes last.
		/// </summary>
		public override void OkPressed()
		{
			if (Validate())
			{
				UpdateViewModel();
				ViewModel.CombineDocuments();
				Close();
			}
			else
			{
				AApplicationMac.Core.ShowErrorAlert(Resources.StrError, Resources.StrEnterPageRange);
			}
		}
        #endregion

        #region ViewModel Events

        /// <summary>
        /// The checkboxes' change handlers do nothing, so this copy is the only point where their
        /// states reach the view model; WritePreferences then persists them.
        /// </summary>
        protected virtual void UpdateViewModel()
        {
            ViewModel.IncludeBookmarks = IncludeBookmarks.State;
            ViewModel.IncludeFileAttachments = IncludeFileAttachments.State;
            ViewModel.MergeDocumentProperties = MergeDocumentProperties.State;
            ViewModel.MergeLayers = MergeLayers.State;
            ViewModel.UseFileNameInPageLabel = UseFileNameInPageLabel.State;			
			
            ViewModel.WritePreferences();
        }


		/// <summary>
		/// Only the "OpenFiles" property is handled; other property names are ignored.
		/// </summary>
		protected virtual void HandleViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName) 
			{
				case "OpenFiles":
					AddOpenFilesButton.Enabled = ViewModel.HasOpenFiles();
					break;
			}
        }

        #endregion

        /// <summary>
        /// The base class finishes its own close handling before the view model's Cleanup runs.
        /// </summary>
        protected override void DialogClosed()
        {
            base.DialogClosed();
            ViewModel.Cleanup();
        }

        protected override int Width { get { return 480; }}
        protected override int Height { get { return 410; } }

        /// <summary>
        /// Shows a Cancel button but no Defaults button.
        /// </summary>
        protected override bool HasCancelButton {
            get {
                return true;
            }
        }

        protected override bool HasDefaultsButton {
            get {
                return false;
            }
        }


        /// <summary>
        /// Opens the page range sheet for the selected row on a double-click, the same as the
        /// Modify button; a double-click with no row selected does nothing.
        /// </summary>
        void TableDoubleClick(object pObject, EventArgs pArgs)
        {
            var tableView = pObject as NSTableView;
            if (tableView != null)
            {
                int selectedIndex = (int)tableView.SelectedRow;
                if (selectedIndex >= 0)
                {
                    ShowPageRangeDialog(selectedIndex);
                }
            }
        }

        #region Layout

        /// <summary>
        /// AddButtons needs DocumentChooser to exist, and the checkbox grid is positioned relative
        /// to the table, so the table is created first.
        /// </summary>
        void SetupControls()
        {
            DocumentChooser = new TableWithButtons();

            // Registering DragID lets the table accept the pasteboard type that
            // CombineDocumentsTableSource.WriteRows writes, which is what makes drag reordering
            // within the table work.
            DocumentChooser.TableView.RegisterForDraggedTypes(new string[] { CombineDocumentsDialog.DragID });
            DocumentChooser.TableView.DraggingDestinationFeedbackStyle = NSTableViewDraggingDestinationFeedbackStyle.SourceList;
            DocumentChooser.TableView.Target = this;
            DocumentChooser.TableView.DoubleClick += TableDoubleClick;

            AddButtons();

            DocumentChooser.TranslatesAutoresizingMaskIntoConstraints = false;
            ContentView.AddSubview(DocumentChooser);

            var pathColumnWidth = 200;
            // Layout the table
            var tableViewLeft = NSLayoutConstraint.Create(DocumentChooser, NSLayoutAttribute.Left, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Left, 1, 20);
            var tableViewRight = NSLayoutConstraint.Create(DocumentChooser, NSLayoutAttribute.Right, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Right, 1, -20);
            // With a multiplier of 0 this constraint ignores the content height and fixes the
            // table at 200 points tall; the left and right constraints inset it 20 points from
            // each side.
            var tableViewTop = NSLayoutConstraint.Create(DocumentChooser, NSLayoutAttribute.Height, NSLayoutRelation.Equal, ContentView, NSLayoutAttribute.Height, 0, pathColumnWidth);

            ContentView.AddConstraint(tableViewTop);
            ContentView.AddConstraints(new[] { tableViewLeft, tableViewRight });

            // The empty handlers mean toggling a checkbox changes nothing until OK;
            // UpdateViewModel reads the states then.
            IncludeBookmarks = AddNewCheckmarkControl(Resources.StrIncludeBookmarks, ViewModel.IncludeBookmarks, 
                (a,b)=>{
                });
            IncludeFileAttachments = AddNewCheckmarkControl(Resources.StrIncludeFileAttachments, ViewModel.IncludeFileAttachments,
                (a, b) =>
                {
                });
            MergeDocumentProperties = AddNewCheckmarkControl(Resources.StrMergeDocumentProperties, ViewModel.MergeDocumentProperties,
                (a, b) =>
                {
                });
            MergeLayers = AddNewCheckmarkControl(Resources.StrMergeLayers, ViewModel.MergeLayers,
                (a, b) =>
                {
                });
            UseFileNameInPageLabel = AddNewCheckmarkControl(Resources.StrUseFileNameInPageLabel, ViewModel.UseFileNameInPageLabel,
                (a, b) =>
                {
                });

            var topSpacing = 20;
            // Places the table 20 points below the title; the checkbox grid is then placed
            // relative to the table.
            AddBelow(DocumentChooser, TitleField, topSpacing);
            LayoutCheckmarkControls();

            SetUpTable();
        }

        /// <summary>
        /// Autoresizing masks are turned off, so the control's position comes only from the
        /// constraints LayoutCheckmarkControls adds.
        /// </summary>
        CheckmarkLabelView AddNewCheckmarkControl(string pLabel, bool pState, EventHandler pHandler)
        {
            var checkmarkLabelView = new CheckmarkLabelView(pLabel, pState, pHandler, new MacUIControls.NativeControlFactory());
            checkmarkLabelView.TranslatesAutoresizingMaskIntoConstraints = false;
            ContentView.AddSubview(checkmarkLabelView);

            return checkmarkLabelView;
        }


        /// <summary>
        /// Arranges the five checkboxes in a 3-row grid filled column by column: IncludeBookmarks,
        /// IncludeFileAttachments and UseFileNameInPageLabel form the first column,
        /// MergeDocumentProperties and MergeLayers the second. Each view is sized to its intrinsic
        /// width and 14 points high. MergeLayers, at index 4, sits 45 + 210 = 255 points from the
        /// left and 30 + 30 = 60 points below the table.
        /// </summary>
        void LayoutCheckmarkControls()
        {
            var columnWidth = 210;
            var rowHeight = 30;
            var checkboxLabelWidth = 180;
            var checkboxRadioButtonWidth = 14;
            var offsetX = 45;
            var offsetY = 30;

            var views = new List<NSView>();
            views.Add(IncludeBookmarks);
            views.Add(IncludeFileAttachments);
            views.Add(UseFileNameInPageLabel);
            views.Add(MergeDocumentProperties);
            views.Add(MergeLayers);
            var sizes = new List<BBSize>();
            for (var i = 0; i < views.Count; i++)
            {
                var checkmarkLabelView = views[i] as CheckmarkLabelView;
                sizes.Add(new BBSize((int)checkmarkLabelView.IntrinsicContentSize.Width, checkboxRadioButtonWidth));
            }

            var rowCount = 3;
            Mac.Common.Constraints.TableLayoutDesigner constraintsDesigner = new Mac.Common.Constraints.TableLayoutDesigner(ContentView,
                DocumentChooser, views, sizes, rowCount);
            constraintsDesigner.ColumnWidth = columnWidth;
            constraintsDesigner.OffsetX = offsetX;
            constraintsDesigner.OffsetY = offsetY;
            constraintsDesigner.RowHeight = rowHeight;
            constraintsDesigner.LayoutColumns();
        }

        void AddBelow(NSView pView, NSView pViewAbove, int pDistance)
        {
            NSLayoutConstraint abovePlacement = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Top, NSLayoutRelation.Equal,
                pViewAbove, NSLayoutAttribute.Bottom, 1, pDistance);
            ContentView.AddConstraint(abovePlacement);
        }

        #endregion


        /// <summary>
        /// Resets the checkboxes from values read from the view model without writing back to it;
        /// the view model only changes when OK calls UpdateViewModel.
        /// </summary>
        public override void DefaultsPressed()
        {
            IncludeBookmarks.SetState(ViewModel.IncludeBookmarksDefault);
            IncludeFileAttachments.SetState(ViewModel.IncludeFileAttachmentsDefault);
            MergeDocumentProperties.SetState(ViewModel.MergeDocumentPropertiesDefault);
            MergeLayers.SetState(ViewModel.MergeLayers);
            UseFileNameInPageLabel.SetState(ViewModel.UseFileNameInPageLabel);
        }

		/// <summary>
		/// Passes here; an override that returns false makes OkPressed show a page range error and
		/// keep the dialog open.
		/// </summary>
		public virtual bool Validate()
		{
			return true;
		}

        /// <summary>
        /// Holds the dialog only weakly, so the delegate does not keep it alive. When the window
        /// becomes key the table scrolls to its first row, and when the window closes the call is
        /// forwarded to the dialog's HandleWillClose.
        /// </summary>
        class WindowDelegate : NSWindowDelegate
        {
            System.WeakReference<CombineDocumentsDialog> m_oDialogRef;
            public CombineDocumentsDialog Dialog { get { return m_oDialogRef.GetTarget(); } }
            public WindowDelegate(CombineDocumentsDialog pDialog)
            {
                m_oDialogRef = new System.WeakReference<CombineDocumentsDialog>(pDialog);
            }

            public override void DidBecomeKey(NSNotification notification)
            {
                Dialog.DocumentChooser.TableView.ScrollRowToVisible(0);
            }

            public override void WillClose (NSNotification notification)
            {
                Dialog.HandleWillClose (null, EventArgs.Empty);
            }
        }
    }
}
