/*
 * Builds the cell views for the explorer's details table. For each row item and column, the column
 * identifier is parsed into a ColumnKeys value, and the item's view-model interface decides which
 * columns it fills. Document items get a name view and labels for created, checked-out,
 * downloaded, size, type and modified values. Drawing items get a number view and labels bound to
 * their info and display values. A null item or an unparsable column gives a null cell, any other
 * unhandled case an empty NSView, and every row gets a fresh styled row view.
 */
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using SelleTro.Redline;
using Xamarin.Forms;
using Xamarin.Forms.Mac;
using System;
using System.Globalization;
using AppKit;
using Foundation;
using ObjCRuntime;
using Mac.Common.UI.View.Studio.Drawings;

namespace Mac.Common.UI.View.Studio
{
    /// <summary>
    /// The details view controller sets this source's item list and selection through its
    /// ItemsSource and SelectedObjects bindings.
    /// </summary>
    public class ExplorerDetailsTableSource : ABindableTableSource<object>
    {
        #region Initialization

        public ExplorerDetailsTableSource(NSTableView tableView)
            : base(tableView)
        {
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Creates the view and binds the item.
        /// </summary>
        protected override NSView CreateViewAndBindItem(object pItem, NSTableView tableView, NSTableColumn column, nint row)
        {
            // A non-null object that is not an IStudioItemViewModel leaves item null, so the
            // switch below matches nothing and the cell gets an empty NSView.
            var item = pItem as IStudioItemViewModel;
            if (pItem == null)
            {
                return null;
            }

            // Column identifiers are made from ColumnKeys names by the details view controller, so
            // parsing gets the key back; an identifier that fails to parse gives a null cell.
            if (!Enum.TryParse(column.Identifier, out ColumnKeys key))
            {
                return null;
            }
            switch (item)
            {
                case IDocumentItemViewModel ivm:
                    // Only a file view model supplies created, checked-out, size, type and history
                    // values; a document item that is not one still gets its name view, but those
                    // columns show an empty view.
                    var fileViewModel = ivm as IFileViewModel;
                    switch (key)
                    {
                        case ColumnKeys.Name:
                            return new DocumentDetailItemView(ivm);
                        case ColumnKeys.Created:
                            // Formatted once with the current culture when the cell is made, so it
                            // is not bound.
                            return fileViewModel != null ? new BBStyledTextLabel(fileViewModel.Created.ToString(CultureInfo.CurrentCulture)) : new NSView();
                        case ColumnKeys.CheckedOutBy:
                            return fileViewModel != null ? new BBStyledTextLabel(fileViewModel.CheckedOutBy) : new NSView();
                        case ColumnKeys.DownloadedBy:
                            if (fileViewModel == null)
                            {
                                break;
                            }
                            // The DownloadedBy column shows LastCheckedInBy; the nameof parts join
                            // into the path History.Result.LastCheckedInBy, resolved against
                            // fileViewModel.
                            var label1 = new BBStyledTextLabel();
                            label1.SetBinding("StringValue", $"{nameof(fileViewModel.History)}.{nameof(fileViewModel.History.Result)}.{nameof(fileViewModel.History.Result.LastCheckedInBy)}", fileViewModel);
                            return label1;
                        case ColumnKeys.Size:
                            // A size of zero shows blank text; any other size is formatted by
                            // FileSizeFormatter.
                            return fileViewModel != null ? new BBStyledTextLabel(fileViewModel.Size == 0 ? string.Empty : FileSizeFormatter.GetFormattedFileSize(fileViewModel.Size)) : new NSView();
                        case ColumnKeys.Type:
                            // A null extension shows as empty text.
                            return fileViewModel != null ? new BBStyledTextLabel(fileViewModel.Extension ?? string.Empty) : new NSView();
                        case ColumnKeys.Modified:
                            if (fileViewModel == null)
                            {
                                break;
                            }

                            var label2 = new BBStyledTextLabel();
                            // Same pattern as the DownloadedBy label, with the path
                            // History.Result.LastModified.
                            label2.SetBinding("StringValue", $"{nameof(fileViewModel.History)}.{nameof(fileViewModel.History.Result)}.{nameof(fileViewModel.History.Result.LastModified)}", fileViewModel);
                            return label2;
                    }
                    break;
                case IDrawingItemViewModel ivm:
                    // Drawing columns need no file check: each one is bound straight to the
                    // drawing view model, and any other key falls through to an empty view.
                    switch (key)
                    {
                        case ColumnKeys.DrawNo:
                            return new DrawingDetailItemView(ivm);
                        case ColumnKeys.Disciplines:
                            var label1 = new BBStyledTextLabel();
                            label1.SetBinding("StringValue", $"{nameof(ivm.Info)}.{nameof(ivm.Info.Discipline)}", ivm);
                            return label1;
                        case ColumnKeys.Rev:
                            var label2 = new BBStyledTextLabel();
                            label2.SetBinding("StringValue", $"{nameof(ivm.Info)}.{nameof(ivm.Info.Revision)}", ivm);
                            return label2;
                        case ColumnKeys.Issued:
                            var label3 = new BBStyledTextLabel();
                            // IssuedDisplay and CreatedDisplay sit on the view model itself, not
                            // under Info.
                            label3.SetBinding("StringValue", nameof(ivm.IssuedDisplay), ivm);
                            return label3;
                        case ColumnKeys.Created:
                            var label4 = new BBStyledTextLabel();
                            label4.SetBinding("StringValue", nameof(ivm.CreatedDisplay), ivm);
                            return label4;
                        case ColumnKeys.PublishedVersion:
                            var label5 = new BBStyledTextLabel();
                            label5.SetBinding("StringValue", $"{nameof(ivm.Info)}.{nameof(ivm.Info.PublishVersion)}", ivm);
                            return label5;
                        case ColumnKeys.DrawTitle:
                            var label6 = new BBStyledTextLabel();
                            label6.SetBinding("StringValue", $"{nameof(ivm.Info)}.{nameof(ivm.Info.Title)}", ivm);
                            return label6;
                    }
                    break;
            }

            // Reached for unhandled keys, for document columns without a file view model, and for
            // items that match neither interface.
            return new NSView();
        }

        public override NSTableRowView GetRowView(NSTableView tableView, nint row)
        {
            // A new styled row view is made for each row request; none is reused here.
            return new BBStyledTableRowView();
        }

        #endregion
    }
}
