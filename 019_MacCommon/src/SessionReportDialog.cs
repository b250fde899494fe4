/*
 * Builds a fixed-size settings panel for a session report and keeps its controls and a
 * SessionReportViewModel in sync in both directions. The constructor calls SetupUI, which creates
 * the controls, then gives the check and radio cells titles and actions and copies the model's
 * current values into them, and last lays the controls out with constraints. From then on, each
 * control's action selector or Changed event writes the user's choice straight back to the view
 * model. The page size and orientation popups map their selected item index to an enum through
 * lists filled in the same order as the popup items. ExitedWithOkay becomes true only when Ok is
 * pressed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

using Mirilix.Apple.PDF;
using Mirilix.Core.Application;
using Mirilix.Core.Application.StudioRemote.Reporting;
using Mirilix.Core.Application.ViewModels;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using MacUIControls;

namespace Mac.Common
{
	public partial class SessionReportDialog : BBPanel
	{
		private const int HEIGHT_VALUE = 620;
		private const int WIDTH_VALUE = 450;
		private const int BUTTON_SIZE = 100;
		/// <summary>
		/// Cell and item indexes for the controls. The COLUMN and OPTIONS values are row indexes
		/// into their matrices, and the PAGE values follow the order in which SetupElements adds
		/// the page size popup items, Letter at 0 through A3 at 5.
		/// </summary>
		internal static class Pick
		{
			public const int TYPE_SUMMARY    = 0;
			public const int TYPE_PDFPACKAGES= 1;
			public const int TYPE_COMBINE    = 1;

			public const int OPTIONS_ATTENDEES = 0;
			public const int OPTIONS_DOCUMENTS = 1;
			public const int OPTIONS_FILTERED = 2;

			public const int COLUMN_DATE = 0;
			public const int COLUMN_TIME = 1;
			public const int COLUMN_DOCUMENT = 2;
			public const int COLUMN_PAGE = 3;

			public const int PAGE_LETTER = 0;
			public const int PAGE_TABLOID = 1;
			public const int PAGE_LEGAL = 2;
			public const int PAGE_EXEC = 3;
			public const int PAGE_A4 = 4;
			public const int PAGE_A3 = 5;
		}

		private SessionReportViewModel _viewModel;
		/// <summary>
		/// Read by position in the action handlers: entry i is the enum for popup item i.
		/// </summary>
		private List<PageOrientationEnum> _orientationList = new List<PageOrientationEnum>();
		private List<PageSizeEnum> _pageSizeList = new List<PageSizeEnum>();

		// ============================== Constructors ==============================

		public SessionReportDialog(SessionReportViewModel pViewModel) : base(Mirilix.Apple.Resources.Resources.StrReportSettings)
		{
			// Initialization
            this._viewModel = pViewModel;

			// Set virtual record id in case we only just prepared this
            _viewModel.Options.SavedSessionID = _viewModel.SessionID;

			// Following Revu's code by default the dialog will not be exited with Ok unless the user needs to select
			// a file name but decides to cancel out of save then it is bumped back in but cancel the entire task
            this.ExitedWithOkay = false;

			// Builds the controls only after the view model is stored, because setup reads
			// SessionName, Title and the other settings from it.
			this.SetupUI();
		}

		// ============================== Properties ==============================

		public NSMatrix TypeButtons
		{
			get;
			private set;
		}

		public NSMatrix OptionsButtons
		{
			get;
			private set;
		}

		public NSMatrix ColumnsButtons
		{
			get;
			private set;
		}

		public NSPopUpButton PageSizeButton
		{
			get;
			private set;
		}

		public NSPopUpButton OrientationButton
		{
			get;
			private set;
		}

		public NSTextField ReportTitleField
		{
			get;
			private set;
		}

		public NSTextField NoteField
		{
			get;
			private set;
		}

		/// <summary>
		/// The constructor sets this to false, and only OkPressed sets it to true, so it separates
		/// Ok from every other way the panel ends.
		/// </summary>
		public bool ExitedWithOkay
		{
			get;
			private set;
		}

		protected override int Height
		{
			get
			{
				return HEIGHT_VALUE;
			}
		}

		protected override int Width
		{
			get
			{
				return WIDTH_VALUE;
			}
		}

		protected override bool HasCancelButton
		{
			get
			{
				return true;
			}
		}

		// ============================== Methods ==============================
		public override void OkPressed()
		{
			// Set before the base call runs, so the flag is already true by the time the base
			// class handles Ok.
			this.ExitedWithOkay = true;
			base.OkPressed();
		}

		// ============================== UI ==============================
		private void SetupUI()
		{
			// Setup the content view
			this.SetupElements();
			// Must follow SetupElements because it writes titles, actions and states into cells
			// and popups that exist only after that call; SetupConstraints then lays out those
			// same controls.
			this.SetupDefaultValues();
			this.SetupConstraints();

		}

		private void SetupDefaultValues()
		{
			this.InitializeLists();
			// Cell titles and actions are assigned before LoadSettings sets their on and off
			// states from the model.
			this.SetupType();
			this.SetupOptions();
			this.SetupColumns();

			this.LoadSettings();
		}

		private void InitializeLists()
		{
			this._orientationList.Add(PageOrientationEnum.Landscape);
			this._orientationList.Add(PageOrientationEnum.Portrait);

			this._pageSizeList.Add(PageSizeEnum.Letter);
			this._pageSizeList.Add(PageSizeEnum.Tabloid);
			this._pageSizeList.Add(PageSizeEnum.Legal);
			this._pageSizeList.Add(PageSizeEnum.Executive);
			this._pageSizeList.Add(PageSizeEnum.A4);
			this._pageSizeList.Add(PageSizeEnum.A3);
		}

		private void SetupElements()
		{
			// With WIDTH_VALUE 450, each matrix cell is 410 by 16 points, leaving 40 points of the
			// panel width for margins.
			SizeF cCellSize = new SizeF(this.Width - 40, 16);
			RectangleF cButtonsRect = new RectangleF(0, 0, this.Width - 40, 100);

			NSButtonCell cRadioButtonCell = new NSButtonCell();
			cRadioButtonCell.SetButtonType(NSButtonType.Radio);

			NSButtonCell cCheckButtonCell = new NSButtonCell();
			cCheckButtonCell.SetButtonType(NSButtonType.Switch);

			// Instatiate the matrix
			this.TypeButtons = new NSMatrix(cButtonsRect, NSMatrixMode.Radio, cRadioButtonCell, 2, 1);
			this.TypeButtons.CellSize = cCellSize;
			this.TypeButtons.IntercellSpacing = new SizeF(10, 10);
			this.TypeButtons.AllowsEmptySelection = false;
			this.TypeButtons.TranslatesAutoresizingMaskIntoConstraints = false;

			// Instatiate the matrix
			this.OptionsButtons = new NSMatrix(cButtonsRect, NSMatrixMode.Tracking, cCheckButtonCell, 3, 1);
			this.OptionsButtons.CellSize = cCellSize;
			this.OptionsButtons.IntercellSpacing = new SizeF(10, 10);
			this.OptionsButtons.AllowsEmptySelection = false;
			this.OptionsButtons.TranslatesAutoresizingMaskIntoConstraints = false;

			// Instatiate the matrix
			this.ColumnsButtons = new NSMatrix(cButtonsRect, NSMatrixMode.Tracking, cCheckButtonCell, 4, 1);
			this.ColumnsButtons.CellSize = cCellSize;
			this.ColumnsButtons.TranslatesAutoresizingMaskIntoConstraints = false;
			this.ColumnsButtons.IntercellSpacing = new SizeF(10, 10);
			this.ColumnsButtons.AllowsEmptySelection = false;

			// Instantiate the dropdown
			this.PageSizeButton = new NSPopUpButton();

			// Items are added in the order the Pick.PAGE_* indexes assume; each call also appends
			// the matching enum so that the selected index can be turned back into a PageSizeEnum.
			this.AddPageSizeItem(Mirilix.Apple.Resources.Resources.StrLetter, PageSizeEnum.Letter);
			this.AddPageSizeItem(Mirilix.Apple.Resources.Resources.StrTabloid, PageSizeEnum.Tabloid);
			this.AddPageSizeItem(Mirilix.Apple.Resources.Resources.StrLegal, PageSizeEnum.Legal);
			this.AddPageSizeItem(Mirilix.Apple.Resources.Resources.StrExecutive, PageSizeEnum.Executive);
			this.AddPageSizeItem("A4", PageSizeEnum.A4);
			this.AddPageSizeItem("A3", PageSizeEnum.A3);

			// The selector name matches the Export("PageSize") handler below, which reads the new
			// selection.
			this.PageSizeButton.Action = new Selector("PageSize");
			this.PageSizeButton.TranslatesAutoresizingMaskIntoConstraints = false;

			// Instantiate the dropdown
			this.OrientationButton = new NSPopUpButton();
			// Portrait is added first, so it is item 0 and Landscape is item 1. LoadSettings and
			// OrientationAction both depend on this order.
			this.AddOrientationItem(Mirilix.Apple.Resources.Resources.StrPortrait, PageOrientationEnum.Portrait);
			this.AddOrientationItem(Mirilix.Apple.Resources.Resources.StrLandscape, PageOrientationEnum.Landscape);
			this.OrientationButton.Action = new Selector("Orientation");
			this.OrientationButton.TranslatesAutoresizingMaskIntoConstraints = false;

			// Instantiate the text fields
			this.ReportTitleField = new NSTextField();
			this.ReportTitleField.TranslatesAutoresizingMaskIntoConstraints = false;
			this.ReportTitleField.Cell.Wraps = false;
			this.ReportTitleField.Cell.Scrollable = true;
			// A first value only; LoadSettings replaces it with the model's Title when that is not
			// empty.
			this.ReportTitleField.StringValue = this._viewModel.SessionName;
			// Pushes every edit into the view model as it happens, so the model holds the typed
			// title without a separate read at Ok.
			this.ReportTitleField.Changed += delegate(object sender, EventArgs e)
			{
				this._viewModel.Title = this.ReportTitleField.StringValue;
			};

			// Instantiate the text fields
			this.NoteField = new NSTextField();
			this.NoteField.TranslatesAutoresizingMaskIntoConstraints = false;
			// As with the title, note edits go straight to NotesBody.
			this.NoteField.Changed += delegate(object sender, EventArgs e)
			{
				this._viewModel.NotesBody = this.NoteField.StringValue;
			};

		}

		private void SetupConstraints()
		{
			// WARNING: Requires creation of "List _labelNameList" with size names in the same order as constraint names below
			List<string> labelNameList = new List<string> ();
			labelNameList.Add(Mirilix.Apple.Resources.Resources.StrTypeColon);
			labelNameList.Add(Mirilix.Apple.Resources.Resources.StrOptionsColon );
			labelNameList.Add(Mirilix.Apple.Resources.Resources.StrColumnsColon );
			labelNameList.Add(Mirilix.Apple.Resources.Resources.StrPageSizeColon );
			labelNameList.Add(Mirilix.Apple.Resources.Resources.StrOrientationColon );
			labelNameList.Add(Mirilix.Apple.Resources.Resources.StrReportTitleColon );
			labelNameList.Add(Mirilix.Apple.Resources.Resources.StrFeatureNoteColon );
			// The widest of the seven label strings sets one shared label width, so every
			// section's control starts at the same horizontal position whatever the localized
			// text.
			int maximumLabelWidth = TextRenderingUtilities.MeasureMaximumTextWidth (labelNameList, true);

			// Each section is passed the one created before it (TitleField for the first), so the
			// seven sections form a chain. The numeric arguments differ per section: 75, 80, 110,
			// 30, 30, 30, 130.
			BBox typeBoxView = this.AddBBoxSection(this.TypeButtons, Mirilix.Apple.Resources.Resources.StrTypeColon, this.TitleField, 75, null, true, false, maximumLabelWidth, true, false);
			BBox optionsBoxView = this.AddBBoxSection(this.OptionsButtons, Mirilix.Apple.Resources.Resources.StrOptionsColon, typeBoxView, 80, null, false, false, maximumLabelWidth, true, false);
			BBox columnsBoxView = this.AddBBoxSection(this.ColumnsButtons, Mirilix.Apple.Resources.Resources.StrColumnsColon, optionsBoxView, 110, null, false, false, maximumLabelWidth, true, false);
			BBox pageSizeBoxView = this.AddBBoxSection(this.PageSizeButton, Mirilix.Apple.Resources.Resources.StrPageSizeColon, columnsBoxView, 30, null, false, false, maximumLabelWidth, true, false);
			BBox orientationBoxView = this.AddBBoxSection(this.OrientationButton, Mirilix.Apple.Resources.Resources.StrOrientationColon, pageSizeBoxView, 30, null, false, false, maximumLabelWidth, true, false);
			BBox titleBoxView = this.AddBBoxSection(this.ReportTitleField, Mirilix.Apple.Resources.Resources.StrReportTitleColon, orientationBoxView, 30, null, false, false, maximumLabelWidth, true, false);
			BBox noteBoxView = this.AddBBoxSection(this.NoteField, Mirilix.Apple.Resources.Resources.StrFeatureNoteColon, titleBoxView, 130, null, false, false, maximumLabelWidth, true, false);

			// Keys are the names used in the visual format strings below. They are bound to each
			// section's BoxView, not to the popup or text field itself.
			NSMutableDictionary dict = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] {pageSizeBoxView.BoxView, orientationBoxView.BoxView, titleBoxView.BoxView, noteBoxView.BoxView},
				new NSObject[] { new NSString("PageSizeButton"), new NSString("OrientationButton"), new NSString("ReportTitleTextField"), new NSString("NoteTextField") });

			// With BUTTON_SIZE 100 this yields "H:[PageSizeButton(==100)]", which pins that box to
			// exactly 100 points wide.
			var PageSizeButtonFormat = string.Format("H:[PageSizeButton(=={0})]", BUTTON_SIZE);
			var OrientationButtonFormat = string.Format("H:[OrientationButton(=={0})]", BUTTON_SIZE);
			var textMargins = 20;
			// Yields "H:[ReportTitleTextField]-20-|", which keeps the title box 20 points in from
			// the right edge of its superview.
			var textFormat = string.Format("H:[ReportTitleTextField]-{0}-|", textMargins);
			var noteFormat = string.Format("H:[NoteTextField]-{0}-|", textMargins);

			NSLayoutConstraint[] pageSizeButtonHorizontalConstraints = NSLayoutConstraint.FromVisualFormat(PageSizeButtonFormat, NSLayoutFormatOptions.AlignAllTop, new NSDictionary(), dict);
			NSLayoutConstraint[] orientationButtonHorizontalConstraints = NSLayoutConstraint.FromVisualFormat(OrientationButtonFormat, NSLayoutFormatOptions.AlignAllTop, new NSDictionary(), dict);
			NSLayoutConstraint[] titleTextHorizontalConstraints = NSLayoutConstraint.FromVisualFormat(textFormat, NSLayoutFormatOptions.AlignAllTop, new NSDictionary(), dict);
			NSLayoutConstraint[] noteTextHorizontalConstraints = NSLayoutConstraint.FromVisualFormat(noteFormat, NSLayoutFormatOptions.AlignAllTop, new NSDictionary(), dict);

			// The constraints are added to ContentView, so the named boxes must be inside
			// ContentView or layout fails when they are added.
			this.ContentView.AddConstraints(pageSizeButtonHorizontalConstraints);
			this.ContentView.AddConstraints(orientationButtonHorizontalConstraints);
			this.ContentView.AddConstraints(titleTextHorizontalConstraints);
			this.ContentView.AddConstraints(noteTextHorizontalConstraints);
		}

		//
		// Drop down menu models.
		//

		private void AddOrientationItem(string pTitle, PageOrientationEnum pEnum)
		{
			// Appends the popup item and its enum together, so popup index i and list index i
			// refer to the same choice.
			this.OrientationButton.AddItem(pTitle);
			_orientationList.Add(pEnum);
		}
		private void AddPageSizeItem(string pTitle, PageSizeEnum pEnum)
		{
			// Same pairing as AddOrientationItem: the sixth call puts A3 at popup index 5 and at
			// list index 5.
			this.PageSizeButton.AddItem(pTitle);
			_pageSizeList.Add(pEnum);
		}

		//
		// Models.
		//

		private void SetupType()
		{
			// Each Action selector string matches an Export name further down, which is how a
			// click on a cell reaches its handler.
			this.TypeButtons.Cells[Pick.TYPE_SUMMARY].Title = Mirilix.Apple.Resources.Resources.StrRecordSummary;
			this.TypeButtons.Cells[Pick.TYPE_SUMMARY].Action = new Selector("Summary");

			this.TypeButtons.Cells[Pick.TYPE_COMBINE].Title = Mirilix.Apple.Resources.Resources.StrCombineFileReport;
			this.TypeButtons.Cells[Pick.TYPE_COMBINE].Action = new Selector("Combine");
		}

		private void SetupOptions()
		{
			this.OptionsButtons.Cells[Pick.OPTIONS_ATTENDEES].Title = Mirilix.Apple.Resources.Resources.StrIncludeAttendeesList;
			this.OptionsButtons.Cells[Pick.OPTIONS_ATTENDEES].Action = new Selector("Attendees");

			this.OptionsButtons.Cells[Pick.OPTIONS_DOCUMENTS].Title = Mirilix.Apple.Resources.Resources.StrIncludeDocumentList;
			this.OptionsButtons.Cells[Pick.OPTIONS_DOCUMENTS].Action = new Selector("Documents");

			this.OptionsButtons.Cells[Pick.OPTIONS_FILTERED].Title = Mirilix.Apple.Resources.Resources.StrIncludeFilteredRecordItems;
			this.OptionsButtons.Cells[Pick.OPTIONS_FILTERED].Action = new Selector("Filtered");
		}

		private void SetupColumns()
		{
			this.ColumnsButtons.Cells[Pick.COLUMN_DATE].Title = Mirilix.Apple.Resources.Resources.StrDate;
			this.ColumnsButtons.Cells[Pick.COLUMN_DATE].Action = new Selector("Date");

			this.ColumnsButtons.Cells[Pick.COLUMN_TIME].Title = Mirilix.Apple.Resources.Resources.StrTime;
			this.ColumnsButtons.Cells[Pick.COLUMN_TIME].Action = new Selector("Time");

			this.ColumnsButtons.Cells[Pick.COLUMN_DOCUMENT].Title = Mirilix.Apple.Resources.Resources.StrDocument;
			this.ColumnsButtons.Cells[Pick.COLUMN_DOCUMENT].Action = new Selector("Document");

			this.ColumnsButtons.Cells[Pick.COLUMN_PAGE].Title = Mirilix.Apple.Resources.Resources.StrPage;
			this.ColumnsButtons.Cells[Pick.COLUMN_PAGE].Action = new Selector("Page");
		}

		//
		// Settings.
		//

		private void LoadSettings()
		{
			// Reads the view model into the controls; runs after the cells have their titles and
			// actions.
			this.LoadType();

			// Title loading.
			var title = string.IsNullOrEmpty(this._viewModel.Title) ? this._viewModel.SessionName : this._viewModel.Title;
			this.ReportTitleField.StringValue = title;
			// Written back so the model holds the fallback title even if the user never edits the
			// field; for example, an empty Title with SessionName "Weekly" leaves both the field
			// and Title as "Weekly".
			this._viewModel.Title = title;

			// Note loading with default.
			this._viewModel.NotesHeading = Mirilix.Apple.Resources.Resources.StrFeatureNote;
			this.NoteField.StringValue = this._viewModel.NotesBody;

			this.LoadPageSize();

			// Index 0 is Portrait and 1 is Landscape, the order AddOrientationItem created; any
			// orientation other than Portrait selects Landscape.
			this.OrientationButton.SelectItem(this._viewModel.PageOrientation == PageOrientationEnum.Portrait ? 0 : 1);

			// Checkbox states mirror the model's booleans one to one; the handlers below write
			// them back when clicked.
			this.OptionsButtons.Cells[Pick.OPTIONS_ATTENDEES].State = this._viewModel.IncludeAttendeesList ? NSCellStateValue.On : NSCellStateValue.Off;
			this.OptionsButtons.Cells[Pick.OPTIONS_DOCUMENTS].State = this._viewModel.IncludeDocumentsList ? NSCellStateValue.On : NSCellStateValue.Off;
			this.OptionsButtons.Cells[Pick.OPTIONS_FILTERED].State = this._viewModel.IncludeFilteredRecordItems ? NSCellStateValue.On : NSCellStateValue.Off;

			this.ColumnsButtons.Cells[Pick.COLUMN_DATE].State = this._viewModel.IncludeDateColumn ? NSCellStateValue.On : NSCellStateValue.Off;
			this.ColumnsButtons.Cells[Pick.COLUMN_TIME].State = this._viewModel.IncludeTimeColumn ? NSCellStateValue.On : NSCellStateValue.Off;
			this.ColumnsButtons.Cells[Pick.COLUMN_DOCUMENT].State = this._viewModel.IncludeDocumentColumn ? NSCellStateValue.On : NSCellStateValue.Off;
			this.ColumnsButtons.Cells[Pick.COLUMN_PAGE].State = this._viewModel.IncludePageColumn ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		private void LoadType()
		{
			// Both cells are set explicitly for each handled case. A ReportType other than Summary
			// or Combine leaves both cells as they are.
			switch (this._viewModel.ReportType)
			{
				case ReportTypeEnum.Summary:
					this.TypeButtons.Cells[Pick.TYPE_SUMMARY].State = NSCellStateValue.On;
					this.TypeButtons.Cells[Pick.TYPE_COMBINE].State = NSCellStateValue.Off;
					break;
				case ReportTypeEnum.Combine:
					this.TypeButtons.Cells[Pick.TYPE_COMBINE].State = NSCellStateValue.On;
					this.TypeButtons.Cells[Pick.TYPE_SUMMARY].State = NSCellStateValue.Off;
					break;
			}
		}

		private void LoadPageSize()
		{
			// Turns the enum into the popup index given by Pick. A value outside these six cases
			// leaves the popup's current selection unchanged.
			switch (this._viewModel.PageSize)
			{
				case PageSizeEnum.Letter:
					this.PageSizeButton.SelectItem(Pick.PAGE_LETTER);
					break;
				case PageSizeEnum.Tabloid:
					this.PageSizeButton.SelectItem(Pick.PAGE_TABLOID);
					break;
				case PageSizeEnum.Legal:
					this.PageSizeButton.SelectItem(Pick.PAGE_LEGAL);
					break;
				case PageSizeEnum.Executive:
					this.PageSizeButton.SelectItem(Pick.PAGE_EXEC);
					break;
				case PageSizeEnum.A4:
					this.PageSizeButton.SelectItem(Pick.PAGE_A4);
					break;
				case PageSizeEnum.A3:
					this.PageSizeButton.SelectItem(Pick.PAGE_A3);
					break;
			}
		}

		//
		// Control Actions.
		//

		[Export("Summary")]
		private void SummaryAction()
		{
			// Runs on a click in the type matrix and writes to the model only when this cell is
			// now the selected one.
			if (this.TypeButtons.Cells[Pick.TYPE_SUMMARY].State == NSCellStateValue.On)
			{
				this._viewModel.ReportType = ReportTypeEnum.Summary;
			}
		}

		[Export("Package")]
		private void PackageAction()
		{
			if (this.TypeButtons.Cells[Pick.TYPE_PDFPACKAGES].State == NSCellStateValue.On)
			{
				this._viewModel.ReportType = ReportTypeEnum.PdfPackage;
			}
		}

		[Export("Combine")]
		private void CombineAction()
		{
			// Same pattern as SummaryAction, for the cell at Pick.TYPE_COMBINE.
			if (this.TypeButtons.Cells[Pick.TYPE_COMBINE].State == NSCellStateValue.On)
			{
				this._viewModel.ReportType = ReportTypeEnum.Combine;
			}
		}

		[Export("Attendees")]
		private void AttendeesAction()
		{
			// Copies the cell's new on/off state into the model after each click;
			// NSCellStateValue.On becomes true and any other state false.
			this._viewModel.IncludeAttendeesList = this.OptionsButtons.Cells[Pick.OPTIONS_ATTENDEES].State == NSCellStateValue.On ? true : false;
		}

		[Export("Documents")]
		private void DocumentsAction()
		{
			// Same state-to-boolean copy for the document list option.
			this._viewModel.IncludeDocumentsList = this.OptionsButtons.Cells[Pick.OPTIONS_DOCUMENTS].State == NSCellStateValue.On ? true : false;
		}

		[Export("Filtered")]
		private void FilteredAction()
		{
			// Same state-to-boolean copy for the filtered record items option.
			this._viewModel.IncludeFilteredRecordItems = this.OptionsButtons.Cells[Pick.OPTIONS_FILTERED].State == NSCellStateValue.On ? true : false;
		}

		[Export("Date")]
		private void DateColumnAction()
		{
			// Each column checkbox maps to one Include*Column flag in the model; this one sets the
			// date column.
			this._viewModel.IncludeDateColumn = this.ColumnsButtons.Cells[Pick.COLUMN_DATE].State == NSCellStateValue.On ? true : false;
		}

		[Export("Time")]
		private void TimeColumnAction()
		{
			// Same state-to-boolean copy for the time column.
			this._viewModel.IncludeTimeColumn = this.ColumnsButtons.Cells[Pick.COLUMN_TIME].State == NSCellStateValue.On ? true : false;
		}

		[Export("Document")]
		private void DocumentColumnAction()
		{
			// Same state-to-boolean copy for the document column.
			this._viewModel.IncludeDocumentColumn = this.ColumnsButtons.Cells[Pick.COLUMN_DOCUMENT].State == NSCellStateValue.On ? true : false;
		}

		[Export("Page")]
		private void PageColumnAction()
		{
			// Same state-to-boolean copy for the page column.
			this._viewModel.IncludePageColumn = this.ColumnsButtons.Cells[Pick.COLUMN_PAGE].State == NSCellStateValue.On ? true : false;
		}

		[Export("PageSize")]
		private void PageSizeAction()
		{
			// The popup index picks the enum at that position; choosing "A4" (item 4) stores
			// _pageSizeList[4], which AddPageSizeItem filled with PageSizeEnum.A4.
			this._viewModel.PageSize = _pageSizeList[(int)this.PageSizeButton.IndexOfSelectedItem];
		}

		[Export("Orientation")]
		private void OrientationAction()
		{
			// Choosing item 1 ("Landscape") stores _orientationList[1], which AddOrientationItem
			// filled with PageOrientationEnum.Landscape.
			this._viewModel.PageOrientation =  _orientationList[(int)this.OrientationButton.IndexOfSelectedItem];
		}
	} 
}
