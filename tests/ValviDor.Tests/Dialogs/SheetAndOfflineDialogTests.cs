/*
 * Checks validation in two dialogs. The sheet editor accepts its given date or no date, but not a
 * day the month lacks. A required offline PIN needs four digits and offers no way to cancel.
 */
using System;
using Mirilix.Core.Application.ViewModels.Studio;
using ValviDor.ViewModel.Core.Studio.Dialogs;
using Xunit;

namespace ValviDor.Tests.Dialogs
{
    public class SheetAndOfflineDialogTests
    {
        [Fact]
        public void ASheetTakesNoDateOrARealOneButNotThirtyFirstOfApril()
        {
            var sheet = new DialogEditSingleSheetViewModel("A-101", "Plan", new[] { "Architectural" }, "Architectural", new DateTimeOffset(new DateTime(2020, 4, 30)), "B");
            Assert.True(sheet.OkCommand.CanExecute(null));

            // Changing 30 April 2020 to day 31 gives no real date, so IssuedDate becomes null and
            // OK is disabled.
            sheet.SelectedDay = "31";
            Assert.Null(sheet.IssuedDate);
            Assert.False(sheet.OkCommand.CanExecute(null));

            // Clearing the date makes the sheet valid again, because no date at all is allowed.
            sheet.ClearDateCommand.Execute(null);
            Assert.True(sheet.OkCommand.CanExecute(null));
        }

        [Fact]
        public void ARequiredOfflinePinNeedsFourDigitsAndCannotBeSkipped()
        {
            // true makes the PIN required, which is why Cancel stays disabled.
            var access = new OfflineAccessViewModel(true);
            access.PinDigit1 = "1";
            access.PinDigit2 = "2";
            access.PinDigit3 = "3";
            access.PinDigit4 = "x";
            Assert.False(access.OkCommand.CanExecute(null));
            Assert.False(access.CancelCommand.CanExecute(null));

            access.PinDigit4 = "4";
            // The four digit fields join into the PIN in order.
            Assert.Equal("1234", access.Pin);
            Assert.True(access.OkCommand.CanExecute(null));
        }
    }
}
