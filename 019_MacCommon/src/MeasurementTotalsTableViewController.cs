/*
 * Shows measurement totals in a three-column table with Type, Current and Total headers.
 * Initialize loads the nib that connects the TableView outlet, then restyles and titles the header
 * cells. It also installs a data source bound to the view model's MeasurementItemList. For each
 * row and column, the nested data source creates a white, centred label bound one way to the item
 * property whose name matches the column identifier.
 */
using System;
using System.ComponentModel;
using Foundation;
using AppKit;
using CoreGraphics;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Interfaces;
using Xamarin.Forms.Mac;

namespace Mac.Common
{
	[Register("MeasurementTotalsTableViewController")]
	public class MeasurementTotalsTableViewController : NSViewController
	{
        private readonly IMeasurementTotalsViewModel _measurementTotalsViewModel;

	    public MeasurementTotalsTableViewController(IntPtr handle) : base(handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public MeasurementTotalsTableViewController(NSCoder coder) : base(coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Only this constructor supplies a view model for the binding set up in Initialize.
		/// </summary>
		public MeasurementTotalsTableViewController(IMeasurementTotalsViewModel pMeasurementTotalsViewModel) : base("MeasurementTotalsTableView", NSBundle.MainBundle)
		{
		    _measurementTotalsViewModel = pMeasurementTotalsViewModel;
			Initialize();
		}

		private void Initialize()
		{
			NSArray pObjects;
			// Loading with this controller as owner fills the TableView outlet, which every
			// following step reads.
			NSBundle.MainBundle.LoadNibNamed("MeasurementTotalsTableView", this, out pObjects);

			TableView.HeaderView.WantsLayer = true;
			TableView.HeaderView.Layer.BackgroundColor = Constants.DARK_GREY.CGColor;

			// Header cells are replaced here, before the titles are set, because the underlining
			// below reads attributes from whichever cell is in place at that time.
			SetColumnHeaderStyling ();

            TableView.ColumnAutoresizingStyle = NSTableViewColumnAutoresizingStyle.Uniform;

			// NOTE: the columns themselves should be defined in the main window's nib and created via Interlib Builder, but we
			// cannot bind data to controls on the main window. 

			// Title
			NSTableColumn pTitleColumn = TableView.TableColumns ()[0];
			pTitleColumn.Title = Mirilix.Apple.Resources.Resources.StrType;
			UnderlineHeaderCellText (pTitleColumn.HeaderCell);
			pTitleColumn.Identifier = "Title";

			// Current
			NSTableColumn pCurrentColumn = TableView.TableColumns () [1];
			pCurrentColumn.Title = Mirilix.Apple.Resources.Resources.StrCurrent;
			UnderlineHeaderCellText(pCurrentColumn.HeaderCell);
			pCurrentColumn.Identifier = "Current";

			// Total
			NSTableColumn pTotalColumn = TableView.TableColumns ()[2];
			pTotalColumn.Title = Mirilix.Apple.Resources.Resources.StrTotal;
			UnderlineHeaderCellText(pTotalColumn.HeaderCell);
			pTotalColumn.Identifier = "Total";

		    var dataSource = new MeasurementTotalsDataSource(TableView);
		    // Binding goes through the MeasurementItemList property name, so the data source
		    // follows that collection on the view model.
		    dataSource.BindCollection(nameof(IMeasurementTotalsViewModel.MeasurementItemList), _measurementTotalsViewModel);
            TableView.Source = dataSource;
		}

		public new MeasurementTotalsTableView View
		{
			get { return (MeasurementTotalsTableView) base.View; }
		}

		private void SetColumnHeaderStyling ()
		{
			var pUIState = new UIState ();
			pUIState.TextColor = () => NSColor.White;

			// Every column gets its own header cell, and all of them share one UIState whose text
			// colour is white.
			foreach (NSTableColumn tableColumn in TableView.TableColumns ())
			{
				var styledCell = new BBStyledTextFieldCell
				{
					Alignment = NSTextAlignment.Center,
					UIState = pUIState,
					TextColor = pUIState.TextColor ()
				};

				tableColumn.HeaderCell = styledCell;
			}
		}

		private void UnderlineHeaderCellText (NSCell pTableColumnHeaderCell)
		{
			// Get the attributed string
			NSRange pRange;
			// Copies the attributes found at index 0 of the current header text, adds a single
			// underline, and rebuilds the string from the cell's Title with those attributes.
			var pAttributes = new NSMutableDictionary (pTableColumnHeaderCell.AttributedStringValue.GetAttributes (0, out pRange));

			// Add the underline style
			pAttributes.SetValueForKey (NSNumber.FromInt32 (1) /* 1 is NSUnderlineStyleSingle */, NSStringAttributeKey.UnderlineStyle);

			pTableColumnHeaderCell.AttributedStringValue = new NSAttributedString (pTableColumnHeaderCell.Title, pAttributes);
		}

        #region Designer items

        [Outlet]
		NSTableView TableView { get; set; }

		#endregion

		/// <summary>
		/// Disposes the outlet view and clears the reference, so later access sees null.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (TableView != null) {
				TableView.Dispose ();
				TableView = null;
			}
		}

        private class MeasurementTotalsDataSource : ABindableTableSource<IMeasurementItem>
        {
            public MeasurementTotalsDataSource(NSTableView pTableView) : base(pTableView)
            {
            }

            /// <summary>
            /// A column whose identifier matches no case gets an unbound, empty label.
            /// </summary>
            protected override NSView CreateViewAndBindItem(IMeasurementItem pItem, NSTableView tableView, NSTableColumn tableColumn,
                nint row)
            {
                var returnView = new BBStyledTextLabel()
                {
                    TextColor = NSColor.White,
                    Alignment = NSTextAlignment.Center
                };

                var titleBindingProp = "Title";
                var currentBindingProp = "Current";
                var totalBindingProp = "Total";

                switch (tableColumn.Identifier)
                {
                    case "Title":
                        returnView.SetOneWayBinding(nameof(BBStyledTextLabel.StringValue), titleBindingProp, pItem);
                        break;
                    case "Current":
                        returnView.SetOneWayBinding(nameof(BBStyledTextLabel.StringValue), currentBindingProp, pItem);
                        break;
                    case "Total":
                        returnView.SetOneWayBinding(nameof(BBStyledTextLabel.StringValue), totalBindingProp, pItem);
                        break;
                }
                return returnView;
            }

        }
    }
}
