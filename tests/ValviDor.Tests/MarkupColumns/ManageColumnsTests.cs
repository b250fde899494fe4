/*
 * Checks that the manage-columns view model works on the list of columns it is given. Cancel
 * leaves each column's visibility as it was. OK writes back both the visibility edits and the
 * deletion of the custom column, which is made in the child view model at index 1.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF.Columns;
using PlatformCommon;
using ValviDor.ViewModel.Core.MarkupColumns;
using Xunit;

namespace ValviDor.Tests.MarkupColumns
{
    public class ManageColumnsTests
    {
        [Fact]
        public void OkWritesVisibilityAndDeletionsBackAndCancelLeavesTheColumns()
        {
            AMarkupColumn oDate = new CreationDateColumn("Date", "Date", 80, true);
            AMarkupColumn oCustom = CustomColumn.CreateCustomColumn(0, new BSIColumnItem { Name = "Cost" }, 80, true);
            var oColumns = new List<AMarkupColumn> { oDate, oCustom };

            var oCancelled = new ManageColumnsViewModel(oColumns);
            oCancelled.ColumnListModel[0].Visible = false;
            oCancelled.CancelCommand.Execute(null);
            Assert.True(oDate.Visible);

            var oVM = new ManageColumnsViewModel(oColumns);
            var oCustomVM = (ManageCustomColumnsViewModel)oVM.ChildViewModels[1];
            // Delete is disabled until a custom column has been selected.
            Assert.False(oCustomVM.DeleteCommand.CanExecute(null));
            oCustomVM.SelectedColumn = oCustomVM.ColumnListModel.CustomColumns.Single();
            oCustomVM.DeleteCommand.Execute(null);
            oVM.ColumnListModel[0].Visible = false;
            oVM.OkCommand.Execute(null);

            // The list passed in is changed in place: after OK only the date column is left, and
            // it is now hidden.
            Assert.Equal(new[] { oDate }, oColumns);
            Assert.False(oDate.Visible);
        }
    }
}
