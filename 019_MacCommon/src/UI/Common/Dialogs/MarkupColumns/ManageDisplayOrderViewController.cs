/*
 * Drives the display-order tab: a three-column table of a view model's column list, where each
 * row's checkbox edits that column's visibility and the name and type cells show the item's text.
 * ViewDidLoad assigns column identifiers that the nested data source switches on, binds the table
 * to the view model's ColumnListModel and ties the Reset button to ResetCommand. Only the
 * IViewModel constructor sets the view model that ViewDidLoad reads, and this controller never
 * adjusts the window.
 */
using AppKit;
using Mirilix.Core.Localization.Properties;
using Resources = Mirilix.Core.Localization.Properties.Resources;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core;
using ValviDor.ViewModel.Core.Interfaces;
using ValviDor.ViewModel.Core.MarkupColumns;
using Foundation;
using Xamarin.Forms.Mac;
using System;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("ManageDisplayOrderViewController")]
	public class ManageDisplayOrderViewController : NSViewController
	{
        /// <summary>
        /// Per instance, unlike the static field in the custom-columns controller; null unless the
        /// IViewModel constructor received a ManageDisplayOrderViewModel.
        /// </summary>
        private ManageDisplayOrderViewModel _vm;

		#region Constructors
		
		// Called when created from unmanaged code
		public ManageDisplayOrderViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from Xcode (with Builder XIB), hooking up with the NSView
		[Export("initWithCoder:")]
		public ManageDisplayOrderViewController(NSCoder coder) : base(coder)
		{
			Initialize ();
		}
		
		// Called when created directly from code (init views based on layout)
		public ManageDisplayOrderViewController() : base("ManageDisplayOrderView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		void Initialize ()
		{
		}
	
		#endregion
	
		#region Member Properties
	
		//strongly typed view accessor
		public new ManageDisplayOrderView View
		{
			get
			{
				return (ManageDisplayOrderView)base.View;
			}
		}

        #endregion

        public ManageDisplayOrderViewController(IViewModel pViewModel)
            : base("ManageDisplayOrderView", NSBundle.MainBundle)
        {
            _vm = pViewModel as ManageDisplayOrderViewModel;
            Initialize();
        }

        #region Outlets

        [Outlet]
        BBStyledButton ResetButton { get; set; }

        [Outlet]
        BBStyledTableView TableView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (ResetButton != null)
            {
                ResetButton.Dispose();
                ResetButton = null;
            }

            if (TableView != null)
            {
                TableView.Dispose();
                TableView = null;
            }
        }

        #endregion

        #region NSViewController methods

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Needs at least three nib columns; the identifiers set here must equal the case
            // labels in ColumnListItemDataSource, which otherwise returns null cells.
            var enabledColumn = TableView.TableColumns()[0];
            enabledColumn.Identifier = "Enabled";

            var nameColumn = TableView.TableColumns()[1];
            nameColumn.Title = Resources.StrName;
            nameColumn.Identifier = "Name";
            var typeColumn = TableView.TableColumns()[2];
            typeColumn.Title = Resources.StrType;
            typeColumn.Identifier = "DisplayType";

            var columnListItemDataSource = new ColumnListItemDataSource(TableView);
            // The bound collection is the view model's ColumnListModel property itself, whereas
            // the custom-columns tab binds the CustomColumns property inside its ColumnListModel.
            columnListItemDataSource.BindCollection(nameof(_vm.ColumnListModel), _vm, null, null);
            TableView.Source = columnListItemDataSource;

            ResetButton.Title = Resources.StrReset;
            ResetButton.BindToCommand<ManageDisplayOrderViewModel>(_vm, source => source.ResetCommand);
        }
		
		#endregion

        /// <summary>
        /// Builds one cell view per column for ColumnListItem2 rows; unlike the custom-columns
        /// source it has no drag support and no view model reference.
        /// </summary>
        class ColumnListItemDataSource : ABindableTableSource<ColumnListItem2>
        {
            public ColumnListItemDataSource(NSTableView pTableView) : base(pTableView)
            {
            }

            protected override NSView CreateViewAndBindItem(ColumnListItem2 pItem, NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                NSView retVal = null;
                BBStyledCheckbox enabledCheckbox = null;

                switch (tableColumn.Identifier)
                {
                    case "Enabled":
                        enabledCheckbox = new BBStyledCheckbox();
                        enabledCheckbox.Title = string.Empty;
                        // Two-way: CheckBoxConverter maps between the checkbox State and the
                        // item's Visible flag, and each click (Activated) writes the new state
                        // back to Visible.
                        enabledCheckbox.SetTwoWayBinding<ColumnListItem2>(nameof(NSButton.State), columnListItem => columnListItem.Visible, pItem, nameof(NSButton.Activated), new CheckBoxConverter());
                        retVal = enabledCheckbox;
                        break;
                    case "Name":
                        // Text colour is fixed to white here, while the custom-columns tab uses
                        // the theme's primary text colour.
                        var textLabel = new BBStyledTextLabel { Alignment = NSTextAlignment.Left, TextColor = NSColor.White };
                        textLabel.SetOneWayBinding("StringValue", nameof(pItem.Text), pItem, null);
                        retVal = textLabel;
                        break;
                    case "DisplayType":
                        var displayTypeTextLabel = new BBStyledTextLabel { Alignment = NSTextAlignment.Left, TextColor = NSColor.White };
                        displayTypeTextLabel.SetOneWayBinding("StringValue", nameof(pItem.DisplayType), pItem, null);
                        retVal = displayTypeTextLabel;
                        break;
                }

                // Null when the column identifier matches none of the three cases.
                return retVal;
            }
        }
    }
}
