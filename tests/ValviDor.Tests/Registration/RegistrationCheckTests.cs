using System.Collections.Generic;
using AppKit;
using ElriLio.Registration;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities.GUI;
using ValviDor.Tests.Jobs;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Registration
{
    [Collection("Launched")]
    public class RegistrationCheckTests
    {
        [Fact]
        public void AnUnlicensedStateIsRefusedAndSentBackToSerialEntry()
        {
            int[] codes = { 807 };
            var model = RegistrationModel.Create();
            var license = new DataLicense(807, "Product", "1");

            // The finish screen refuses a licence that is not registered and sends it back.
            var finish = new FinishRegistrationDialog().ShowModal(new WindowMac(), true, true, license, model);
            Assert.Equal(BBDialogResult.ActivationScreen, finish);
            Assert.Equal(DataLicenseScreens.SerialNumberScreen, license.CurrentScreen);

            // So does the authorization screen, and the engine's check reports no licence.
            Assert.Equal(BBDialogResult.Again, new AuthorizationDialog().ShowModal(new WindowMac(), true, license, model));
            Assert.Equal(DataLicenseScreens.eRegistration, license.CurrentScreen);
            Assert.False(model.ProcessIsRegistered(codes));

            // The serial entry screen, the registration dialog: its first field takes the keys as it is shown;
            // the serial typed into it (its first digit, missed, put in after Up, its last after Down), then Tab, which
            // moves the typing to the second, the product key (its text replaced); the computer name, clicked at its place,
            // typed on; then Cancel
            Launched.Start();
            string[] typed = null;
            NSApplication.QueueModalAnswer(w =>
            {
                var dialog = (RegistrationDialogMac)w;
                KeyboardShortcutJobTests.Type("23456\uF7001\uF7017\tABCDE-FGHIJKL");
                KeyboardShortcutJobTests.ClickIn(dialog.ComputerNameField.TextField);
                KeyboardShortcutJobTests.Type("-2");
                typed = new[] { dialog.SerialNumberField.StringValue, dialog.ProductKeyField.StringValue, dialog.ComputerNameField.StringValue };
                BookmarkJobTests.Find<NSButton>(w.ContentView, b => b.Title == Mirilix.Apple.Resources.Resources.StrCancel).PerformClick(null);
            });
            Assert.Equal(BBDialogResult.Cancel, Launched.OnMain(() => new RegistrationDialogMac().ShowModal(new WindowMac(), true, true, 0, new List<IDataLicense> { license }, model)));
            Assert.Equal(new[] { "1234567", "ABCDE-FGHIJKL", System.Environment.MachineName + "-2" }, typed);
        }
    }
}
