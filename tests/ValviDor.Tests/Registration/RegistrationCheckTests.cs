using ElriLio.Registration;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities.GUI;
using Xunit;

namespace ValviDor.Tests.Registration
{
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
        }
    }
}
