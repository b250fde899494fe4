/*
 * Shows a view model's choice items in a four-column table, alongside a numeric sub-view, an
 * allow-custom-text checkbox and import, add, modify and delete buttons. ViewDidLoad wires every
 * one of these controls to the view model. The nested data source builds a label for each cell and
 * reorders items by drag and drop, changing the view model's ChoiceItems directly. A header click
 * reaches Sort, which runs SortCommand. The view model has to arrive through the view-model
 * constructor before the view loads, because ViewDidLoad and the data source both read it from the
 * static field.
 */
using System;
using System.Reactive.Disposables;
using System.Windows.Input;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.Model.Core.CustomColumns;
using static ValviDor.Model.Core.CustomColumns.CustomColumnDate;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns.CustomColumns;
using Foundation;
using ObjCRuntime;
using PlatformCommon;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("CustomColumnChoiceViewController")]
	public class CustomColumnChoiceViewController : NSViewController
    {
        #region static

        /// <summary>
        /// Full type name of ChoiceItem, used as the pasteboard type. WriteRows declares this type
        /// and the table registers for it, so the table takes only drops that carry it.
        /// </summary>
        private static readonly string ChoiceItemTypeName = typeof(ChoiceItem)
	        .FullName;

        #endregion

        #region Members

        /// <summary>
        /// Static so the nested data source can reach it in AcceptDrop. As a result, every instance
        /// shares it, and it holds whichever view model was passed last.
        /// </summary>
        private static CreateCustomColumnChoiceViewModel _vm;

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public CustomColumnChoiceViewController(IntPtr handle) : base(handle)
        {
			// Note: this .ctor should not contain any initialization logic.
			Initialize();
        }
        
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public CustomColumnChoiceViewController(NSCoder coder) : base(coder)
        {
			// Note: this .ctor should not contain any initialization logic.
			Initialize();
        }
        
        // Call to load from the XIB/NIB file
		public CustomColumnChoiceViewController() : base("CustomColumnChoiceView", NSBundle.MainBundle)
		{
			// Note: this .ctor should not contain any initialization logic.
			Initialize();
        }
        
        // Shared initialization code
        void Initialize()
        {
        }

        #endregion
        
        //strongly typed view accessor
        public new CustomColumnChoiceView View
        {
	        get
	        {
		        return (CustomColumnChoiceView)base.View;
	        }
        }

        /// <summary>
        /// Only this constructor sets _vm, and ViewDidLoad needs it. pViewModel has to be a
        /// CreateCustomColumnChoiceViewModel, since the as-cast gives null for any other type.
        /// </summary>
        public CustomColumnChoiceViewController(ICustomColumnViewModel pViewModel)
	        : base("CustomColumnChoiceView", NSBundle.MainBundle)
        {
	        _vm = pViewModel as CreateCustomColumnChoiceViewModel;
	        Initialize();
        }

        public override void ViewDidLoad()
        {
	        base.ViewDidLoad();

	        // The nib's first four columns get localized titles and fixed identifiers. The
	        // identifiers must match the cases in CreateViewAndBindItem below, or cells in that
	        // column stay blank.
	        var colItem = TableView.TableColumns()[0];
	        colItem.Title = Resources.StrItem;
	        colItem.Identifier = "Item";

	        var colSubject = TableView.TableColumns()[1];
	        colSubject.Title = Resources.StrSubject;
	        colSubject.Identifier = "Subject";

	        var colNumber = TableView.TableColumns()[2];
	        colNumber.Title = Resources.StrFieldNumber;
	        colNumber.Identifier = "Number";

	        var colDefault = TableView.TableColumns()[3];
	        colDefault.Title = Resources.StrDefault;
	        colDefault.Identifier = "Default";

	        AllowCustomTextCheckbox.Title = Resources.StrAllowCustomText;
	        ImportButton.Title = Resources.StrImportEllipsis;
	        AddButton.Title = Resources.StrAdd;
	        ModifyButton.Title = Resources.StrModify;
	        DeleteButton.Title = Resources.StrDelete;

			// The data source mirrors ChoiceItems into rows and keeps the table selection and
			// SelectedChoiceItem in step in both directions before it becomes the table's source.
			var dataSource = new ChoiceItemsDataSource(TableView);
			dataSource.BindCollection(nameof(_vm.ChoiceItems), _vm);
			dataSource.SetTwoWayBinding<CreateCustomColumnChoiceViewModel>(nameof(dataSource.SelectedObject), source => source.SelectedChoiceItem,
				_vm, "PropertyChanged");
			TableView.Source = dataSource;

			// The table size follows its autoresizing mask, the header and scroll view get backing
			// layers, and vertical scrolling no longer bounces past the ends.
			TableView.TranslatesAutoresizingMaskIntoConstraints = true;
			TableView.HeaderView.WantsLayer = true;
			TableView.EnclosingScrollView.WantsLayer = true;
			TableView.EnclosingScrollView.VerticalScrollElasticity = NSScrollElasticity.None;

			//numeric content view
		    var contentMap = new ElriLio.UIControls.ViewControllerMapper();
		    // Registers a CustomColumnNumericViewController factory for NumericPropertiesViewModel
		    // content, then gives NumericView the view model's NumericViewModel to show.
		    contentMap.Add(typeof(NumericPropertiesViewModel), component => new CustomColumnNumericViewController(component as NumericPropertiesViewModel));
		    NumericView.Mapper = contentMap;
		    NumericView.Content = _vm.NumericViewModel;

		    // The checkbox State and AllowCustomText stay in step through CheckBoxConverter. User
		    // changes are pushed back when the checkbox fires Activated.
		    AllowCustomTextCheckbox.SetTwoWayBinding<CreateCustomColumnChoiceViewModel>(nameof(AllowCustomTextCheckbox.State), source => source.AllowCustomText,
			    _vm, nameof(AllowCustomTextCheckbox.Activated), new Xamarin.Forms.Mac.CheckBoxConverter());

		    ImportButton.BindToCommand<CreateCustomColumnChoiceViewModel>(_vm, source => source.ImportCommand);
		    AddButton.BindToCommand<CreateCustomColumnChoiceViewModel>(_vm, source => source.AddCommand);
		    ModifyButton.BindToCommand<CreateCustomColumnChoiceViewModel>(_vm, source => source.ModifyCommand);
		    DeleteButton.BindToCommand<CreateCustomColumnChoiceViewModel>(_vm, source => source.DeleteCommand);

		    TableView.RegisterForDraggedTypes(new string[] {ChoiceItemTypeName});

		    // Routes the table's click action to Sort, which AppKit finds by the sortcc: selector
		    // exported below.
		    var selector = new Selector("sortcc:");
		    TableView.Action = selector;
		    TableView.Target = this;

		}

		[Export("sortcc:")]
		private void Sort(NSTableView tableView)
		{
			// A clicked row of -1 with a valid column means the header was clicked rather than a
			// cell. The column's localized title goes to SortCommand, so clicking the Subject
			// header sends Resources.StrSubject. Clicks on rows or outside any column are ignored.
			var selectedRow = tableView.ClickedRow;
			var selectedColumn = tableView.ClickedColumn;
			if (selectedRow == -1 && selectedColumn >= 0)
			{
				var columnName = tableView.TableColumns()[selectedColumn].Title;
				_vm.SortCommand.Execute(columnName);
			}
		}

		// Strongly typed control accessors

		#region Outlets

		[Outlet]
		private BBStyledButton AddButton { get; set; }

		[Outlet]
		private BBStyledCheckbox AllowCustomTextCheckbox { get; set; }

		[Outlet]
		private BBStyledButton DeleteButton { get; set; }

		[Outlet]
		private BBStyledButton ImportButton { get; set; }

		[Outlet]
		private BBStyledButton ModifyButton { get; set; }

		[Outlet]
		private ContentView NumericView { get; set; }

		[Outlet]
		private BBStyledTableView TableView { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears its property, so a second call finds nothing
		/// left to release.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (AddButton != null)
			{
				AddButton.Dispose();
				AddButton = null;
			}

			if (AllowCustomTextCheckbox != null)
			{
				AllowCustomTextCheckbox.Dispose();
				AllowCustomTextCheckbox = null;
			}

			if (ImportButton != null)
			{
				ImportButton.Dispose();
				ImportButton = null;
			}

			if (ModifyButton != null)
			{
				ModifyButton.Dispose();
				ModifyButton = null;
			}

			if (NumericView != null)
			{
				NumericView.Dispose();
				NumericView = null;
			}

			if (TableView != null)
			{
				TableView.Dispose();
				TableView = null;
			}

			if (DeleteButton != null)
			{
				DeleteButton.Dispose();
				DeleteButton = null;
			}
		}

		#endregion

	    #region Private Classes

	    /// <summary>
	    /// Builds one label per cell and moves items by drag and drop, reading and changing the
	    /// controller's static _vm directly.
	    /// </summary>
	    private class ChoiceItemsDataSource : ABindableTableSource<ChoiceItem>
	    {
		    public ChoiceItemsDataSource(NSTableView pTableView) : base(pTableView)
		    { }

		    protected override NSView CreateViewAndBindItem(ChoiceItem pItem, NSTableView tableView, NSTableColumn tableColumn,
				nint row)
		    {
			    var result = new BBStyledTextLabel
			    {
				    Alignment = NSTextAlignment.Left,
				    TextColor = DefaultColors.Singleton.DefaultPrimaryText
			    };
			    // Picks the content by the column identifiers set in ViewDidLoad, and an unknown
			    // identifier yields an empty label. Item, Subject and the numeric string are
			    // bound, so they follow later changes.
			    switch (tableColumn.Identifier)
			    {
				    case "Item":
					    result.SetOneWayBinding(nameof(result.StringValue), nameof(pItem.Item), pItem);
					    break;
				    case "Subject":
					    result.SetOneWayBinding(nameof(result.StringValue), nameof(pItem.Subject), pItem);
					    break;
				    case "Number":
					    // HasNumericValue is checked only when the cell is made. An item that
					    // gains a value later keeps its blank cell until the table reloads.
					    if (pItem.HasNumericValue)
					    {
						    result.SetOneWayBinding(nameof(result.StringValue), nameof(pItem.NumericValueDisplayString), pItem);
					    }
					    else
					    {
						    result.StringValue = string.Empty;
					    }
					    break;
				    case "Default":
					    // Default is read once rather than bound. The cell shows the localized
					    // true text or nothing until it is rebuilt.
					    if (pItem.Default)
					    {
						    result.StringValue = Resources.StrTrue;
					    }
					    else
					    {
						    result.StringValue = string.Empty;
					    }
					    break;
			    }

			    return result;
		    }

		    public override NSTableRowView GetRowView(NSTableView tableView, nint row)
		    {
			    return new RowView(null, null);
		    }

		    #region Drag and Drop
		    public override bool WriteRows(NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pasteBoard)
		    {
			    // The dragged row indexes are archived onto the pasteboard under
			    // ChoiceItemTypeName, and returning true lets the drag start.
			    var data = NSKeyedArchiver.ArchivedDataWithRootObject(rowIndexes);
			    pasteBoard.DeclareTypes(new string[] { ChoiceItemTypeName }, this);
			    pasteBoard.SetDataForType(data, ChoiceItemTypeName);
			    return true;
		    }

		    public override NSDragOperation ValidateDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
		    {
			    // A drop onto a row is retargeted to above that row, so items land between rows.
			    // Every drop is offered as a move.
			    tableView.SetDropRowDropOperation(row, dropOperation == NSTableViewDropOperation.On ? NSTableViewDropOperation.Above : dropOperation);
			    return NSDragOperation.Move;
		    }

		    public override bool AcceptDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
		    {
				var data = info.DraggingPasteboard.GetDataForType(ChoiceItemTypeName);
				if(data == null)
				{
					return false;
				}

				// Only the first dragged index is moved. Removing it shifts later rows up by one,
				// so a drop below the source inserts at row - 1. For example, dragging item 1
				// above row 4 removes index 1 and inserts at 3, placing it between the old rows 3
				// and 4.
				var sourceIndexSet = NSKeyedUnarchiver.UnarchiveObject(data) as NSIndexSet;
			    tableView.BeginUpdates();

				//remove
			    var item = _vm.ChoiceItems[(int)sourceIndexSet.FirstIndex];
			    _vm.ChoiceItems.RemoveAt((int)sourceIndexSet.FirstIndex);
			    if ((int)sourceIndexSet.FirstIndex < row) //rows below the source moved up by one
			    {
				    _vm.ChoiceItems.Insert((int)row - 1, item);
			    }
			    else
			    {
				    _vm.ChoiceItems.Insert((int)row, item);
			    }
			    tableView.ReloadData();
				tableView.EndUpdates();

				return true;

		    }
			#endregion
	    }
		#endregion
    }
}
