/*
 * Builds a 500 by 600 panel for finishing a session, with three sections stacked in order: an
 * attendee table for choosing whose markups to include, save options, and report options. Each
 * control writes its choice straight into the FinalizeSessionViewModel. The dialog listens to the
 * view model's PropertyChanged to reload the table or to add and select entries in the two path
 * popups. The radio cells and the Settings button send Objective-C selectors that reach the
 * exported methods, which enable or disable dependent controls and set SaveOption. ExitedWithOkay
 * tells the caller whether the panel was left with OK.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Framework;
using Mirilix.Studio.Client.SDK.Sessions;
using CoreGraphics;
using Foundation;
using MacUIControls;
using ObjCRuntime;
using Console = System.Diagnostics.Debug;

namespace Mac.Common
{
    public class FinishSessionDialog : BBPanel
    {
        #region Members
        /// <summary>
        /// Attendee table. Its data source is an AttendeeListTableSource bound to the view model,
        /// so changed rows show only after ReloadData.
        /// </summary>
        private TableControl _userList;
        /// <summary>
        /// Three-row, one-column radio matrix for the save mode: row 0 overwrite, row 1 do not
        /// save, row 2 save in folder, matching the selectors set on its cells.
        /// </summary>
        private NSMatrix _radioView;
        private NSView _saveOptionsView;
        private NSView _reportOptionsView;
        /// <summary>
        /// Session subfolder checkbox. It is enabled only in save-in-folder mode.
        /// </summary>
        private CheckmarkLabelView _session;
        /// <summary>
        /// Folder popup. Item 0 is the Documents folder, inserted paths go at index 1, and a
        /// separator and an Other item follow. The Other item runs the folder chooser command.
        /// </summary>
        private NSPopUpButton _directoryPath;
        /// <summary>
        /// Report path popup, with the same item layout as the folder popup.
        /// </summary>
        private NSPopUpButton _reportPath;
        /// <summary>
        /// Close-after-finish checkbox. The save-mode handlers disable it only for do-not-save.
        /// </summary>
        private CheckmarkLabelView _closeAfterFinish;
        #endregion

        #region Constructors
        /// <summary>
        /// ViewModel must be assigned before SetupUI, because building the table, the popups and
        /// the radio cells reads from it. The PropertyChanged subscription comes after, so no
        /// handler runs against controls that are not yet built.
        /// </summary>
        public FinishSessionDialog(FinalizeSessionViewModel pViewModel) : base(Resources.StrFinishSession)
        {
            ViewModel = pViewModel;
            SetupUI();
            ViewModel.PropertyChanged += HandlePropertyChanged;
            // Starts false and is set to true only in OkPressed, so any other way of leaving the
            // panel keeps it false.
            ExitedWithOkay = false;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Maps view-model property names to UI updates, and ignores any name not listed.
        /// "ReportPath" and "OutputFolder" reselect item 0 of their popup, while the "Changed"
        /// names insert the current path as a new item at index 1 and select it.
        /// </summary>
        void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Attendees":
                    _userList.TableView.ReloadData();
                    break;
                case "ReportPath":
                    _reportPath.SelectItem(0);
                    break;
                case "ReportPathChanged":
                    // Report entries show the last two path segments, e.g. /Users/x/Reports
                    // becomes /x/Reports.
                    AddMenuItem(_reportPath, ViewModel.ReportPath, 2, HandleReportCellActivation);
                    break;
                case "OutputFolder":
                    _directoryPath.SelectItem(0);
                    break;
                case "OutputFolderChanged":
                    // Folder entries show only the last segment, e.g. /Users/x/Out becomes /Out.
                    AddMenuItem(_directoryPath, ViewModel.SpecifiedFolderPath, 1, HandleDirectoryCellActivation);
                    break;
                case "SessionSubfolderEnabled":
                    break;
                case "CloseFiles":
                    break; // No properties need to update these values in the UI
            }
        }
        #endregion

        #region Implementation
        public FinalizeSessionViewModel ViewModel { get; private set; }
        public bool ExitedWithOkay { get; private set; }
        public override void OkPressed()
        {
            ExitedWithOkay = true;
            base.OkPressed();
        }
        protected override bool HasCancelButton
        {
            get { return true; }
        }
        /// <summary>
        /// Each AddSection call takes the value returned by the call before it (TitleField for the
        /// first), so the order of these calls fixes the order of the sections. Each Create method
        /// must run before its AddSection, because it builds the view that is passed in.
        /// </summary>
        void SetupUI()
        {
            _userList = new TableControl();
            CreateTable();
            var listSection = AddSection(_userList, Resources.StrIncludeUserMarkups, TitleField, 250);
            CreateSaveOptions();
            var saveSection = AddSection(_saveOptionsView, Resources.StrSaveOptions, listSection, 200);
            CreateReportOptions();
            AddSection(_reportOptionsView, Resources.StrReportOptions, saveSection, 50, null, false);
        }
        protected override int Height
        {
            get { return 600; }
        }
        protected override int Width
        {
            get { return 500; }
        }
        /// <summary>
        /// Attached to the Other item of the report popup. Choosing the path is left entirely to
        /// the view model's command.
        /// </summary>
        private async void OpenReportPathSelector(object sender, EventArgs e)
        {
            ViewModel.SelectReportPath.Execute(null);
        }
        private async void OpenFolderPathSelector(object sender, EventArgs e)
        {
            ViewModel.SelectOutputFolder.Execute(null);
        }
        /// <summary>
        /// Attached to item 0 of the folder popup. It writes the Documents folder into
        /// SpecifiedFolderPath.
        /// </summary>
        private void SetReportToMyDocuments(object sender, EventArgs e)
        {
            ViewModel.SpecifiedFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }
        /// <summary>
        /// Attached to item 0 of the report popup. It writes the Documents folder into ReportPath.
        /// </summary>
        private async void SetOutputToMyDocuments(object sender, EventArgs e)
        {
            ViewModel.ReportPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }
        /// <summary>
        /// Finds the clicked item's position by its title and uses that position as an index into
        /// DirectoryPathList, so popup positions and list order must line up. A title that is not
        /// found gives -1, and the list indexer then throws.
        /// </summary>
        private async void HandleDirectoryCellActivation(object sender, EventArgs e)
        {
            var index = _directoryPath.IndexOfItem((sender as NSMenuItem).Title);
            ViewModel.SpecifiedFolderPath = ViewModel.DirectoryPathList[(int)index];
        }
        /// <summary>
        /// Same lookup as the folder handler, but against ReportPathList, which must line up with
        /// the report popup's item positions.
        /// </summary>
        private async void HandleReportCellActivation(object sender, EventArgs e)
        {
            var index = _reportPath.IndexOfItem((sender as NSMenuItem).Title);
            ViewModel.ReportPath = ViewModel.ReportPathList[(int)index];
        }
        /// <summary>
        /// AppKit controls must be changed on the main thread, so the insert is posted with
        /// BeginInvokeOnMainThread. The new item goes at index 1, below item 0 and above the
        /// separator, and is selected. It also gets pHandler, so picking it later writes its path
        /// back to the view model. pIndex is the segment count passed to GetDirectoryName.
        /// </summary>
        private void AddMenuItem(NSPopUpButton pMenu, string pPath, int pIndex, EventHandler pHandler)
        {
            BeginInvokeOnMainThread(() => 
            {
                pMenu.InsertItem(GetDirectoryName(pPath, pIndex), 1);
                pMenu.SelectItem(1);
                pMenu.ItemAtIndex(1).Activated += pHandler;
            });
        }
        /// <summary>
        /// Builds one row holding the generate-report checkbox, the report path popup and a
        /// Settings button.
        /// </summary>
        private void CreateReportOptions()
        {
            _reportOptionsView = new NSView();
            // The callback flips ReportEnabled on every click rather than reading the checkbox, so
            // the two agree only while the view model's starting value matches the initial checked
            // state.
            var checkbox = new CheckmarkLabelView(Resources.StrGenerateReport, true, (pO, pI) => ViewModel.ReportEnabled = !ViewModel.ReportEnabled, new NativeControlFactory());
            checkbox.TranslatesAutoresizingMaskIntoConstraints = false;
            _reportPath = new NSPopUpButton();
            _reportPath.AddItem(GetDirectoryName(ViewModel.ReportPath, 2));
            _reportPath.Menu.AddItem(NSMenuItem.SeparatorItem);
            _reportPath.AddItem(String.Format("{0}...", Resources.StrOther));
            _reportPath.ItemAtIndex(0).Activated += SetOutputToMyDocuments;
            _reportPath.LastItem.Activated += OpenReportPathSelector;
            _reportPath.TranslatesAutoresizingMaskIntoConstraints = false;
            var reportSettings = new NSButton();
            reportSettings.Title = Resources.StrSettingsEllipsis;
            // The selector names the exported Settings method below. No target is set, so AppKit
            // looks for a handler along the responder chain.
            reportSettings.Action = new ObjCRuntime.Selector("Settings");
            reportSettings.BezelStyle = NSBezelStyle.Rounded;
            reportSettings.TranslatesAutoresizingMaskIntoConstraints = false;
            _reportOptionsView.AddSubview(reportSettings);
            // The keys in this dictionary are the view names used in the visual-format string
            // below.
            NSMutableDictionary dictionary = NSMutableDictionary.FromObjectsAndKeys(
                new NSView[] { _reportPath, checkbox, reportSettings },
                new NSString[] { new NSString("path"), new NSString("checkboxwithLabel"), new NSString("settings") });
            _reportOptionsView.AddSubview(checkbox);
            _reportOptionsView.AddSubview(_reportPath);
            ConstraintUtilities.ApplyHeightConstraint(_reportOptionsView, checkbox, 14);
            // Sets fixed widths of 120 and 150 with a 10-point gap before Settings. AlignAllBottom
            // lines up the bottom edges of all three views.
            var constraints = NSLayoutConstraint.FromVisualFormat("H:|[checkboxwithLabel(==120)][path(==150)]-10-[settings]|", NSLayoutFormatOptions.AlignAllBottom, null, dictionary);
            _reportOptionsView.AddConstraints(constraints);
        }
        /// <summary>
        /// Receives the Settings button's selector. The Export name must equal the Selector string.
        /// </summary>
        [Export("Settings")]
        void Settings()
        {
            ViewModel.ShowReportSettingsOptions.Execute(null);
        }
        /// <summary>
        /// In overwrite mode, the folder popup and the subfolder checkbox are disabled, while
        /// close-after-finish stays enabled.
        /// </summary>
        [Export("Overwrite")]
        void OverwriteExisting()
        {
            _directoryPath.Enabled = false;
            _session.Enabled = false;
            _closeAfterFinish.Enabled = true;
            ViewModel.SaveOption = SaveOption.OverwriteOriginals;
        }

        /// <summary>
        /// In do-not-save mode, all three dependent controls are disabled, including
        /// close-after-finish.
        /// </summary>
        [Export("NoSave")]
        void DoNotSave()
        {
            _directoryPath.Enabled = false;
            _session.Enabled = false;
            _closeAfterFinish.Enabled = false;
            ViewModel.SaveOption = SaveOption.DoNotSave;
        }

        /// <summary>
        /// Only this mode enables the folder popup and the subfolder checkbox. CreateSaveOptions
        /// calls it once so the controls match the default selection.
        /// </summary>
        [Export("SaveIn")]
        void SaveInFolder()
        {
            _directoryPath.Enabled = true;
            _session.Enabled = true;
            _closeAfterFinish.Enabled = true;
            ViewModel.SaveOption = SaveOption.SaveInFolder;
        }
        /// <summary>
        /// Returns true when the session has no documents or when every document's UploaderID
        /// equals the session's UserID. Any document from another uploader makes it false, which
        /// disables the overwrite cell.
        /// </summary>
        bool DocsAddedByOthers()
        {
            if (!ViewModel.Session.Documents.Any())
            {
                return true;
            }
            return ViewModel.Session.Documents.All(doc => doc.Info.data.UploaderID == ViewModel.Session.UserID);
        }
        /// <summary>
        /// Builds two stacked views. topView holds the radio matrix and the folder popup, and
        /// bottomView holds the two checkboxes. topViewHeight serves both as the spacing between
        /// radio rows and as the gap between the two views. radioViewBottom is the bottom margin.
        /// </summary>
        void CreateSaveOptions()
        {
            int topViewHeight = 15;
            int radioViewBottom = 5;
            _saveOptionsView = new NSView();
            NSView topView = new NSView(); // Contains the save option radio buttons and directory path for saving files
            NSView bottomView = new NSView(); // Contains checkmark fields for session and closing a file
            _session = new CheckmarkLabelView(Resources.StrCreateSessionSub, false, (pO, pI) => ViewModel.SessionSubfolderEnabled = !ViewModel.SessionSubfolderEnabled, new NativeControlFactory());
            // Starts disabled. The SaveInFolder call at the end enables it.
            _session.Enabled = false;
            _session.TranslatesAutoresizingMaskIntoConstraints = false;
            bottomView.AddSubview(_session);
            _closeAfterFinish = new CheckmarkLabelView(Resources.StrCloseFilesAfter, false, (pO, pI) => ViewModel.CloseFiles = !ViewModel.CloseFiles, new NativeControlFactory());
            _closeAfterFinish.TranslatesAutoresizingMaskIntoConstraints = false;
            bottomView.AddSubview(_closeAfterFinish);
            var cell = new NSButtonCell();
            cell.SetButtonType(NSButtonType.Radio);
            bottomView.TranslatesAutoresizingMaskIntoConstraints = false;
            _saveOptionsView.AddSubview(bottomView);
            // Three rows by one column, copied from the radio prototype cell. Radio mode keeps
            // exactly one cell selected.
            _radioView = new NSMatrix(new CGRect(0, 0, 119, 200), NSMatrixMode.Radio, cell, 3, 1);
            _radioView.AutoRecalculatesCellSize = true;
            // Save and overwrite options
            _radioView.Cells[0].Title =  Resources.StrSaveandOverwrite;
            _radioView.Cells[0].Action = new Selector("Overwrite");
            // Overwrite can be chosen only when DocsAddedByOthers returns true.
            _radioView.Cells[0].Enabled = DocsAddedByOthers();
            // Do not save options
            _radioView.Cells[1].Title = Resources.StrDoNotSave;
            _radioView.Cells[1].Action = new Selector("NoSave");
            // Save in folder options
            _radioView.Cells[2].Title = Resources.StrSaveInFolder;
            _radioView.Cells[2].Action = new Selector("SaveIn");
            _radioView.IntercellSpacing = new CGSize(1, topViewHeight);
            _radioView.TranslatesAutoresizingMaskIntoConstraints = false;
            _directoryPath = new NSPopUpButton();
            _directoryPath.Enabled = false;
            _directoryPath.AddItem(GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), 1));
            _directoryPath.Menu.AddItem(NSMenuItem.SeparatorItem);
            _directoryPath.AddItem(Resources.StrOtherEllipsis);
            // Item 0 runs SetReportToMyDocuments, which sets SpecifiedFolderPath.
            _directoryPath.ItemAtIndex(0).Activated += SetReportToMyDocuments;
            _directoryPath.LastItem.Activated += OpenFolderPathSelector;
            _directoryPath.TranslatesAutoresizingMaskIntoConstraints = false;
            topView.AddSubview(_radioView);
            topView.AddSubview(_directoryPath, NSWindowOrderingMode.Above, _radioView);
            NSMutableDictionary dictionary = NSMutableDictionary.FromObjectsAndKeys(
                new NSView[] { _closeAfterFinish, _session, topView, _radioView, _directoryPath, bottomView },
                new NSString[] { new NSString("closeAfterFinish"),
                    new NSString("createSessionSubfolder"),
                    new NSString("topView"),
                    new NSString("RadioView"),
                    new NSString("path"),
                    new NSString("insert") });
            topView.TranslatesAutoresizingMaskIntoConstraints = false;
            _saveOptionsView.AddSubview(topView);
            // Pins the matrix 5 points below topView's top and to its bottom, so the matrix height
            // sets topView's height.
            NSLayoutConstraint[] topViewConstraints = NSLayoutConstraint.FromVisualFormat("V:|-5-[RadioView]|", 0, null, dictionary);
            // Put session folders above close on finish
            NSLayoutConstraint[] sessionSubfolderConstraints = NSLayoutConstraint.FromVisualFormat("H:|-20-[createSessionSubfolder]", NSLayoutFormatOptions.AlignAllBottom, null, dictionary);
            // Places closeAfterFinish 14 points under the subfolder checkbox, which is pinned to
            // the top of bottomView.
            NSLayoutConstraint[] closeAfterFinishConstraints = NSLayoutConstraint.FromVisualFormat("V:|[createSessionSubfolder]-14-[closeAfterFinish]", 0, null, dictionary);
            // The width of cell 1 becomes the popup's left inset, so the popup starts past the
            // radio text. For example, a width of 110 gives "H:|-110-[path(==150)]".
            var radioSizeWidth = _radioView.Cells[1].CellSize.Width;
            NSLayoutConstraint[] pathConstraints = NSLayoutConstraint.FromVisualFormat(String.Format("H:|-{0}-[path(==150)]", radioSizeWidth), 0, null, dictionary);
            bottomView.AddConstraints(sessionSubfolderConstraints);
            bottomView.AddConstraints(closeAfterFinishConstraints);
            topView.AddConstraints(pathConstraints);
            topView.AddConstraints(topViewConstraints);
            ConstraintUtilities.ApplyHorizontalFillConstraint(_saveOptionsView, topView);
            ConstraintUtilities.ApplyHorizontalFillConstraint(_saveOptionsView, bottomView);
            // topView sits at the top, bottomView 15 points below it, and bottomView 5 points
            // above the bottom.
            ConstraintUtilities.SetPositionFromTop(_saveOptionsView, topView, 0);
            ConstraintUtilities.SetPositionBelowReference(_saveOptionsView, topView, bottomView, topViewHeight);
            ConstraintUtilities.SetPositionFromBottom(_saveOptionsView, bottomView, radioViewBottom);
            _saveOptionsView.TranslatesAutoresizingMaskIntoConstraints = false;
            // Makes save-in-folder the default, then calls SaveInFolder directly so the enabled
            // states and SaveOption match this selection.
            _radioView.SelectCell(_radioView.Cells[2]);
            SaveInFolder();
        }
        /// <summary>
        /// The column identifiers "Name" and "Email" are what GetViewForItem compares against to
        /// pick each cell's view.
        /// </summary>
        void CreateTable()
        {
            var nameColumn = new NSTableColumn("Name");
            nameColumn.HeaderCell.StringValue = Resources.Name;
            nameColumn.Width = 150;
            var emailColumn = new NSTableColumn("Email");
            emailColumn.HeaderCell.StringValue =Resources.StrEmail;
            _userList.TableView.AddColumn(nameColumn);
            _userList.TableView.AddColumn(emailColumn);
            _userList.TableView.Source = new AttendeeListTableSource(ViewModel);
        }
        /// <summary>
        /// Keeps the last pIndex segments of a slash-separated path, each prefixed with "/". For
        /// example, "/Users/x/Documents" splits into "", Users, x, Documents; pIndex 2 gives
        /// "/x/Documents" and pIndex 1 gives "/Documents". A pIndex of 0 or less returns an empty
        /// string. A path with fewer segments than pIndex makes the index negative and throws.
        /// </summary>
        string GetDirectoryName(string pPath, int pIndex)
        {
            var split = pPath.Split('/');
            string directoryPath = string.Empty;
            for (; pIndex > 0; pIndex--)
            {
                directoryPath += "/" + split[split.Length - pIndex];
            }
            return directoryPath;
        }
        #endregion

        #region Private classes
        /// <summary>
        /// Table data source that reads rows from AttendeeList and keeps UserIds in step with each
        /// row's Checked flag.
        /// </summary>
        private class AttendeeListTableSource : NSTableViewSource
        {
            #region Constructors
            public AttendeeListTableSource(FinalizeSessionViewModel pViewModel)
            {
                TableViewModel = pViewModel;
            }
            #endregion

            #region Implementation
            public FinalizeSessionViewModel TableViewModel { get; private set; }

            public override nint GetRowCount(NSTableView tableView)
            {
                return TableViewModel.AttendeeList.Count;
            }

            /// <summary>
            /// Flips the row's flag, then adds or removes its UserID string to match. Remove drops
            /// only one matching entry.
            /// </summary>
            void UpdateUserIDs(FinalizeSessionViewModel.SessionAttendeeRow pAttendeeRow)
            {
                pAttendeeRow.Checked = !pAttendeeRow.Checked;
                if (pAttendeeRow.Checked)
                {
                    TableViewModel.UserIds.Add(pAttendeeRow.SessionAttendee.UserID.ToString());
                }
                else
                {
                    TableViewModel.UserIds.Remove(pAttendeeRow.SessionAttendee.UserID.ToString());
                }
            }

            /// <summary>
            /// The Name column gets a checkbox cell and any other column gets a label with the
            /// email. The toggle callback captures this row's object, so a click updates that
            /// attendee.
            /// </summary>
            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                var user = TableViewModel.AttendeeList[(int)row];
                if (tableColumn.Identifier.Equals("Name"))
                {
                    // Each row is created from its Checked state. The ID is added only for a
                    // checked row that is not already listed, so rebuilding a row adds no duplicates.
                    if (user.Checked && !TableViewModel.UserIds.Contains(user.SessionAttendee.UserID.ToString()))
                    {
                        TableViewModel.UserIds.Add(user.SessionAttendee.UserID.ToString());
                    }
                    var checkmarkView = new CheckmarkTableCellView(user.SessionAttendee.Name, user.Checked, (sender, e) =>
                    {
                        UpdateUserIDs(user);
                    });
                    return checkmarkView;

                }
                return new BBLabel(user.SessionAttendee.Email);
            }
            #endregion
        }
        #endregion
    }
}
