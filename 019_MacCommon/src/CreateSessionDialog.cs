using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Application.API.Studio.Models;
using Mirilix.Core.Application.ViewModels;
using Mirilix.Core.Application.ViewModels.Studio;
using Foundation;
using MacUIControls;
using ObjCRuntime;

namespace Mac.Common
{
	/// <summary>
	/// This is the native UI dialog for creating a studio session.
	/// </summary>
	public class CreateSessionDialog : BBPanel
	{
		/// <summary>
		/// Identifier for the path column of the file table.
		/// </summary>
		public const string PATH_COLUMN_ID = "Path";

		/// <summary>
		/// Dialog constructor.  Setups the UI, and hooks up view-model event handlers.
		/// </summary>
		/// <param name="pViewModel"></param>
		public CreateSessionDialog(CreateSessionViewModel pViewModel) : base(Resources.StrStartStudioSession)
		{
			// Keep the view model before SetupUI runs, since the table source, the options view
			// and the initial button states all read it.
			ViewModel = pViewModel;

			// These subscriptions outlive the dialog unless DialogClosed removes them, so any
			// handler added here needs a matching removal there.
			ViewModel.PropertyChanged += HandlePropertyChanged;
			ViewModel.AddOpenFilesCommand.CanExecuteChanged += HandleAddOpenFilesCanExecuteChanged;
			ViewModel.RemoveSessionDocumentCommand.CanExecuteChanged += HandleRemoveDocumentCanExecuteChanged;

			// SetupUI creates the buttons the CanExecuteChanged handlers write to; an event raised
			// before it finishes would hit a null button.
			SetupUI();
		}

		/// <summary>
		/// The documents table view.
		/// </summary>
		public TableWithButtons DocumentsTable { get; private set; }

		/// <summary>
		/// The text field for the session name.
		/// </summary>
		public NSTextField SessionNameField { get; private set; }

		/// <summary>
		/// Button to add documents for the session.
		/// </summary>
		public NSButton AddDocumentsButton { get; private set; }

		/// <summary>
		///	 Button to add the active documents for the session.
		/// </summary>
		public NSButton AddOpenDocumentsButton { get; private set; }

		/// <summary>
		/// Button to remove a document for the session.
		/// </summary>
		public NSButton RemoveDocumentButton { get; private set; }

		/// <summary>
		/// The options view for the session.
		/// </summary>
		private CreateSessionOptionsView OptionsView { get; set; }

		/// <summary>
		/// The view model for the session.
		/// </summary>
		public CreateSessionViewModel ViewModel { get; private set; }

		/// <summary>
		/// Must have a cancel button.
		/// </summary>
		protected override bool HasCancelButton
		{
			get { return true; }
		}

		/// <summary>
		/// The width of this dialog.
		/// </summary>
		protected override int Width
		{
			get { return 540; }
		}

		/// <summary>
		/// The height of this dialog.
		/// </summary>
		protected override int Height
		{
			get { return 650; }
		}

		/// <summary>
		/// Creates of the layout of the controls.
		/// </summary>
		private void SetupUI()
		{
			////Creates labels for width calculation
			var labels = new List<string>{ Resources.StrSessionNameColon, Resources.StrDocumentsColon,
				Resources.StrOptionsColon };
			// One shared label width for all three sections, so their contents line up in one
			// column.
			var width = TextRenderingUtilities.MeasureMaximumTextWidth(labels, true);

			//Creates the space for the session name
			SessionNameField = new NSTextField
			{
				TranslatesAutoresizingMaskIntoConstraints = false
			};
			// Pushes every keystroke to the view model; nothing copies the name back from it, so
			// the field starts empty.
			SessionNameField.Changed += (sender, e) => { ViewModel.SessionName = SessionNameField.StringValue; };
			// Each section is anchored below the view passed before it, so the sections stack
			// name, then documents, then options.
			var nameBox = AddBBoxSection(SessionNameField, Resources.StrSessionNameColon + " ", TitleField, 50, null, true, true, width);

			//Creates the space for the documents
			DocumentsTable = new TableWithButtons();
			// SetUpTable creates AddOpenDocumentsButton and RemoveDocumentButton, which the end of
			// SetupUI enables; it must run first.
			SetUpTable();
			DocumentsTable.TranslatesAutoresizingMaskIntoConstraints = false;
			var docBox = AddBBoxSection(DocumentsTable, Resources.StrDocumentsColon + " ", nameBox, 300, null, false, false, width);

			//Creates the space for the option buttons
			OptionsView = new CreateSessionOptionsView(ViewModel);
			// The options section is anchored between the documents box and the button strip with
			// no fixed height, so it takes the remaining space.
			AddBBoxSection(OptionsView, Resources.StrOptionsColon + " ", docBox, 0, ButtonStrip, false, false, width);

			// The CanExecuteChanged handlers only fire on later changes, so the starting enabled
			// state is read once here.
			RemoveDocumentButton.Enabled = ViewModel.RemoveSessionDocumentCommand.CanExecute();
			AddOpenDocumentsButton.Enabled = ViewModel.AddOpenFilesCommand.CanExecute();
			// The spinner is set up last, after the layout; ActivateSpinner uses it whenever
			// IsBusy changes.
			AddSpinner();
		}

		/// <summary>
		/// Sets up the documents table view.
		/// </summary>
		private void SetUpTable()
		{
			////Creates table columns
			var filenameColumn = new NSTableColumn("Name");
			filenameColumn.HeaderCell.StringValue = Resources.StrFilename;
			// Only the name column gets a fixed width; the path column keeps the default.
			filenameColumn.Width = 150;
			// The path column's identifier is what DocumentTableSource compares against; any other
			// identifier shows the document name.
			var pathColumn = new NSTableColumn(PATH_COLUMN_ID);
			pathColumn.HeaderCell.StringValue = Resources.StrPath;

			////Adds the columns to the table
			DocumentsTable.TableView.AddColumn(filenameColumn);
			DocumentsTable.TableView.AddColumn(pathColumn);
			// The source reads AddedDocuments on each request and keeps no copy, so the table only
			// changes on ReloadData.
			DocumentsTable.TableView.Source = new DocumentTableSource(ViewModel);

			////Creates the table buttons.
			var buttons = new List<NSButton>();
			// Each selector names a method exported below with the same string; renaming one side
			// breaks the button.
			AddDocumentsButton = CreateButton(Resources.StrAdd, new Selector("Add"));
			AddOpenDocumentsButton = CreateButton(Resources.StrAddOpenFiles, new Selector("AddOpen"));
			RemoveDocumentButton = CreateButton(Resources.StrRemove, new Selector("Remove"));
			// Buttons are added in this order, not the order they were created in, so Remove sits
			// between Add and Add Open Files.
			buttons.Add(AddDocumentsButton);
			buttons.Add(RemoveDocumentButton);
			buttons.Add(AddOpenDocumentsButton);
			DocumentsTable.SetButtons(buttons);
		}

		/// <summary>
		/// Handles updating the remove document button when the view model requires it.
		/// </summary>
		/// <param name="sender">The source view model.</param>
		/// <param name="e">The event args.</param>
		private void HandleRemoveDocumentCanExecuteChanged(object sender, EventArgs e)
		{
			RemoveDocumentButton.Enabled = ViewModel.RemoveSessionDocumentCommand.CanExecute();
		}

		/// <summary>
		/// Handles enabling/disabling the open add button when the view model requires it.
		/// </summary>
		/// <param name="sender">The source view model.</param>
		/// <param name="e">The event args.</param>
		private void HandleAddOpenFilesCanExecuteChanged(object sender, EventArgs e)
		{
			AddOpenDocumentsButton.Enabled = ViewModel.AddOpenFilesCommand.CanExecute();
		}

		/// <summary>
		/// Handles updating the documents table when the view model requires it updated.
		/// </summary>
		/// <param name="sender">the view model that originated the property changed event.</param>
		/// <param name="e">The property change event for the view model.</param>
		private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Any change to the document list reloads the whole table; the source has no
				// finer-grained updates.
				case "AddedDocuments":
					DocumentsTable.TableView.ReloadData();
					break;

				case "IsBusy":
					// OK is disabled while the view model is busy, so a second create cannot start
					// during a running one.
					OKButton.Enabled = !ViewModel.IsBusy;
					ActivateSpinner();
					break;
			}
		}

		/// <summary>
		/// Activates the attached spinner object.
		/// </summary>
		private void ActivateSpinner()
		{
			if (ViewModel.IsBusy)
			{
				Spinner.StartAnimation(ContentView);
				Spinner.Hidden = false;
			}
			else
			{
				Spinner.StopAnimation(ContentView);
				Spinner.Hidden = true;
			}
		}

		/// <summary>
		/// Handles adding a document to a session.
		/// </summary>
		[Export("Add")]
		public void Add()
		{
			ViewModel.AddSessionDocumentsCommand.Execute();
		}

		/// <summary>
		/// Handles adding open documents to a session.
		/// </summary>
		[Export("AddOpen")]
		public void AddOpen()
		{
			ViewModel.AddOpenFilesCommand.Execute();
		}

		/// <summary>
		/// Handles removing a document from the session.
		/// </summary>
		[Export("Remove")]
		public void Remove()
		{
			ViewModel.RemoveSessionDocumentCommand.Execute();
		}

		/// <summary>
		/// Clears of event handlers.
		/// </summary>
		protected override void DialogClosed()
		{
			// The base close logic runs before the handlers are removed, so view model events can
			// still reach this dialog during it.
			base.DialogClosed();

			////View model events.
			ViewModel.PropertyChanged -= HandlePropertyChanged;
			ViewModel.AddOpenFilesCommand.CanExecuteChanged -= HandleAddOpenFilesCanExecuteChanged;
			ViewModel.RemoveSessionDocumentCommand.CanExecuteChanged -= HandleRemoveDocumentCanExecuteChanged;

			////Options view events.
			OptionsView.Unhook();
		}

		/// <summary>
		/// Handles the OK button being pressed.
		/// </summary>
		public override async void OkPressed()
		{
			await ViewModel.CreateSessionCommand.ExecuteAsync();

			// Closing depends on IsBusy after the create command returns; if IsBusy is false by
			// then, the dialog stays open.
			if (ViewModel.IsBusy)
			{
				base.OkPressed();
			}
		}

		/// <summary>
		/// A control for picking the session expiration date.
		/// </summary>
		private class ServerExpirationDateControl : NSView
		{
			/// <summary>
			/// The constructor.  Creates the UI for the picker.
			/// </summary>
			/// <param name="pViewModel">The view model.</param>
			public ServerExpirationDateControl(CreateSessionViewModel pViewModel)
			{
				TranslatesAutoresizingMaskIntoConstraints = false;
				ViewModel = pViewModel;
				ViewModel.PropertyChanged += ViewModel_PropertyChanged;

				//// Check box
				Checkmark = new CheckmarkLabelView(
					Resources.StrSessionExpires,
					ViewModel.SessionExpires,
					(sender, args) => { ViewModel.SessionExpires = Checkmark.State; },
					new NativeControlFactory()
					)
				{
					TranslatesAutoresizingMaskIntoConstraints = false
				};
				AddSubview(Checkmark);

				//set to current time if no expiration present
				var expirationDate = ViewModel.SessionExpirationDate;
				// DateTime.MinValue means no expiry has been set; the picker then starts at the
				// current local time.
				if (expirationDate == DateTime.MinValue)
				{
					// Only the picker's starting value changes here; the view model's date stays
					// MinValue until the picker is activated.
					expirationDate = DateTime.Now;
				}

				//// Date picker
				DatePicker = new NSDatePicker
				{
					TranslatesAutoresizingMaskIntoConstraints = false,
					Formatter = new NSDateFormatter
					{
						DateStyle = NSDateFormatterStyle.Full,
						TimeStyle = NSDateFormatterStyle.Full
					},
					DatePickerStyle = NSDatePickerStyle.TextFieldAndStepper,
					DateValue = (NSDate)expirationDate,
					Enabled = ViewModel.SessionExpires,
					Bezeled = false,
					BackgroundColor = NSColor.White,
					DrawsBackground = true,
				};

				// The view model date only updates when the picker raises Activated, not while it
				// is first set up.
				DatePicker.Activated += DatePicker_Activated;
				AddSubview(DatePicker);
				var checkConstraint = NSLayoutConstraint.Create(Checkmark,
									NSLayoutAttribute.CenterY,
									NSLayoutRelation.Equal,
									this,
									NSLayoutAttribute.CenterY,
									1, 0);
				AddConstraint(checkConstraint);
				// The picker takes this view's full height; the checkbox is only centred
				// vertically.
				ConstraintUtilities.ApplyEqualHeightConstraint(this, DatePicker, this);
				var dict = NSMutableDictionary.FromObjectsAndKeys(new NSView[] { Checkmark, DatePicker },
					new NSString[] { new NSString("Check"), new NSString("Date") });
				// Checkbox on the left edge with the picker 10 points after it; neither is pinned
				// to the right edge.
				var constraints = NSLayoutConstraint.FromVisualFormat("|[Check]-10-[Date]", 0, null, dict);
				AddConstraints(constraints);
			}

			/// <summary>
			/// The source view model that has our properties.
			/// </summary>
			public CreateSessionViewModel ViewModel { get; private set; }

			/// <summary>
			/// The checkmark view indicating if the session expires or not.
			/// </summary>
			public CheckmarkLabelView Checkmark { get; private set; }

			/// <summary>
			/// The date picker for the session expiration.
			/// </summary>
			public NSDatePicker DatePicker { get; private set; }

			/// <summary>
			/// Handles disabling/enabling the date picker if the session expires or not.
			/// </summary>
			/// <param name="sender">The view model.</param>
			/// <param name="e">The property change event data.</param>
			private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				switch (e.PropertyName)
				{
					case "SessionExpires":
						// Toggling the checkbox only enables or disables the picker; the date it
						// holds is kept either way.
						DatePicker.Enabled = ViewModel.SessionExpires;
						break;
				}
			}

			/// <summary>
			/// Handles updating the date time property when the date is changed in the view.
			/// </summary>
			/// <param name="sender">The sender.</param>
			/// <param name="e">The event arguments.</param>
			private void DatePicker_Activated(object sender, EventArgs e)
			{
				// Converting from NSDate gives the DateTime that goes to the view model.
				ViewModel.SessionExpirationDate = (DateTime)DatePicker.DateValue;
			}

			/// <summary>
			/// Unhooks event handlers.
			/// </summary>
			public void Unhook()
			{
				DatePicker.Activated -= DatePicker_Activated;
				ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
			}
		}

		/// <summary>
		/// A simple view for handling session options.
		/// </summary>
		private class CreateSessionOptionsView : NSView
		{
			/// <summary>
			/// The constructor for the options view.
			/// </summary>
			/// <param name="pViewModel">The view model.</param>
			public CreateSessionOptionsView(CreateSessionViewModel pViewModel)
			{
				ViewModel = pViewModel;
				TranslatesAutoresizingMaskIntoConstraints = false;

				//// Save As
				SaveAs = AddOption(SaveAs, this, ViewModel.CanSaveAs, SaveAsChecked,
					Resources.StrSaveAsFeature, NSLayoutAttribute.Top, 0);

				//// Print
				PrintCheck = AddOption(PrintCheck, SaveAs, ViewModel.CanPrint,
					PrintChecked, Resources.StrPrint);

				//// Markup
				Markup = AddOption(Markup, PrintCheck, ViewModel.CanMarkup,
					MarkupChecked, Resources.StrMarkup);

				//// Markup Alert
				MarkupAlert = AddOption(MarkupAlert, Markup, ViewModel.SendMarkupAlerts,
					MarkupAlertChecked, Resources.StrMarkupAlert);

				//// Add Documents
				AddDocuments = AddOption(AddDocuments, MarkupAlert, ViewModel.CanAddDocuments,
					AddDocumentsChecked, Resources.StrAddDocuments);

				//// Restrict Attendees.
				RestrictAttendees = AddOption(RestrictAttendees, AddDocuments, ViewModel.RestrictAttendees,
					RestrictAttendeesChecked, Resources.StrRestrictAttendees);

				//// Add Expiration Date/
				ExpirationDate = new ServerExpirationDateControl(ViewModel);
				// The expiry control is 10 points below the last checkbox and fixed at 22 points
				// high.
				AddSubview(ExpirationDate);
				var constraint = NSLayoutConstraint.Create(ExpirationDate, NSLayoutAttribute.Top,
					NSLayoutRelation.Equal, RestrictAttendees, NSLayoutAttribute.Bottom,
					1, 10);
				AddConstraint(constraint);
				ConstraintUtilities.ApplyEqualWidthConstraint(this, ExpirationDate, this);
				ConstraintUtilities.ApplyHeightConstraint(this, ExpirationDate, 22);
			}

			/// <summary>
			/// Checkbox for Save As.
			/// </summary>
			public CheckmarkLabelView SaveAs { get; private set; }

			/// <summary>
			/// Checkbox for Print.
			/// </summary>
			public CheckmarkLabelView PrintCheck { get; private set; }

			/// <summary>
			/// Checkbox for Markup.
			/// </summary>
			public CheckmarkLabelView Markup { get; private set; }

			/// <summary>
			/// Checkbox for Markup Alert.
			/// </summary>
			public CheckmarkLabelView MarkupAlert { get; private set; }

			/// <summary>
			/// Checkbox for Add Documents.
			/// </summary>
			public CheckmarkLabelView AddDocuments { get; private set; }

			/// <summary>
			/// Checkbox for Restrict Attendees.
			/// </summary>
			public CheckmarkLabelView RestrictAttendees { get; private set; }

			/// <summary>
			/// The control for Expiration Date.
			/// </summary>
			private ServerExpirationDateControl ExpirationDate { get; set; }

			/// <summary>
			/// The session create view model.
			/// </summary>
			public CreateSessionViewModel ViewModel { get; private set; }

			/// <summary>
			/// Adds the given option to the view.
			/// </summary>
			/// <param name="pView">The checkbox object.</param>
			/// <param name="pAboveView">The above view to apply constraints to.</param>
			/// <param name="pState">The checkbox state.</param>
			/// <param name="pHandler">Handler for the event when the checkmark is selected/deselect.</param>
			/// <param name="pTitle">The label for the checkmark.</param>
			/// <param name="pAttribute">The attribute to use for the vertical constraint.</param>
			/// <param name="pOffset">The offset to use for the vertical constraint.</param>
			/// <returns></returns>
			private CheckmarkLabelView AddOption(CheckmarkLabelView pView, NSView pAboveView, bool pState,
				EventHandler pHandler, string pTitle, NSLayoutAttribute pAttribute = NSLayoutAttribute.Bottom,
				int pOffset = 10)
			{
				var factory = new NativeControlFactory();
				// The incoming pView value is replaced, never used; callers have to assign the
				// returned view.
				pView = new CheckmarkLabelView(pTitle, pState, pHandler, factory)
				{
					TranslatesAutoresizingMaskIntoConstraints = false
				};
				AddSubview(pView);
				ConstraintUtilities.ApplyEqualWidthConstraint(this, pView, this);
				var constraint = NSLayoutConstraint.Create(pView, NSLayoutAttribute.Top, NSLayoutRelation.Equal,
					pAboveView, pAttribute, 1, pOffset);
				AddConstraint(constraint);
				return pView;
			}

			/// <summary>
			/// Unhooks event handles.
			/// </summary>
			public void Unhook()
			{
				// Only the expiry control holds a subscription here; each checkbox handler is tied
				// to its own checkbox.
				ExpirationDate.Unhook();
			}

			/// <summary>
			/// Handles clicking the Save As checkbox.
			/// </summary>
			/// <param name="sender">The view model.</param>
			/// <param name="e">The event arguments.</param>
			public void SaveAsChecked(object sender, EventArgs e)
			{
				ViewModel.CanSaveAs = SaveAs.State;
			}

			/// <summary>
			/// Handles clicking the Print checkbox.
			/// </summary>
			/// <param name="sender">The view model.</param>
			/// <param name="e">The event arguments.</param>
			public void PrintChecked(object sender, EventArgs e)
			{
				ViewModel.CanPrint = PrintCheck.State;
			}

			/// <summary>
			/// Handles clicking the Markup checkbox.
			/// </summary>
			/// <param name="sender">The view model.</param>
			/// <param name="e">The event arguments.</param>
			public void MarkupChecked(object sender, EventArgs e)
			{
				ViewModel.CanMarkup = Markup.State;
			}

			/// <summary>
			/// Handles clicking the Markup Alert checkbox.
			/// </summary>
			/// <param name="sender">The view model.</param>
			/// <param name="e">The event arguments.</param>
			public void MarkupAlertChecked(object sender, EventArgs e)
			{
				ViewModel.SendMarkupAlerts = MarkupAlert.State;
			}

			/// <summary>
			/// Handles clickin gthe Add Documents checkbox.
			/// </summary>
			/// <param name="sender">The view model.</param>
			/// <param name="e">The event arguments.</param>
			public void AddDocumentsChecked(object sender, EventArgs e)
			{
				ViewModel.CanAddDocuments = AddDocuments.State;
			}

			/// <summary>
			/// Handels clicking the Restrict Attendees checkbox.
			/// </summary>
			/// <param name="sender">The sender.</param>
			/// <param name="e">The event arguments.</param>
			public void RestrictAttendeesChecked(object sender, EventArgs e)
			{
				ViewModel.RestrictAttendees = RestrictAttendees.State;
			}
		}

		/// <summary>
		/// Source for the documents table view.
		/// </summary>
		private class DocumentTableSource : NSTableViewSource
		{
			/// <summary>
			/// Constructor for the table source object.
			/// </summary>
			/// <param name="pViewModel">The view model.</param>
			public DocumentTableSource(CreateSessionViewModel pViewModel)
			{
				ViewModel = pViewModel;
			}

			/// <summary>
			/// The source view model.
			/// </summary>
			public CreateSessionViewModel ViewModel { get; private set; }
			
			/// <summary>
			/// Gets the view for the tabled based on the given column.
			/// </summary>
			/// <param name="tableView">The table view to get data for.</param>
			/// <param name="tableColumn">The table column.</param>
			/// <param name="row">The row number.</param>
			/// <returns>A view for the given column and row.</returns>
			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				// Assumes row is inside AddedDocuments; this holds only if the table was reloaded
				// after the last change to the list.
				var record = ViewModel.AddedDocuments[(int)row];
				var identifier = tableColumn.Identifier;

				// Any column other than the path column shows the document name.
				if (identifier.Equals(PATH_COLUMN_ID))
				{
					// A new label is built for every cell request; views are never reused.
					return new BBLabel(record.FilePath);
				}

				return new BBLabel(record.Name);
			}

			/// <summary>
			/// Returns the count of rows in the table.
			/// </summary>
			/// <param name="tableView">The table view.</param>
			/// <returns>The number of rows in the table.</returns>
			public override nint GetRowCount(NSTableView tableView)
			{
				return ViewModel.AddedDocuments.Count;
			}

			/// <summary>
			/// Handles the selection changed event for the table.
			/// </summary>
			/// <param name="notification">The notification event with the source table view.</param>
			public override void SelectionDidChange(NSNotification notification)
			{
				var table = notification.Object as NSTableView;
				// SelectedRow is -1 when nothing is selected, which clears the selected document.
				ViewModel.SelectedDocument = table.SelectedRow < 0 ? null : ViewModel.AddedDocuments[(int)table.SelectedRow];
			}
		}
	}
}
