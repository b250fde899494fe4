/*
 * Checks the scale-not-set dialog on a three-page document. Limited to the current page, OK stores
 * the scale only there. With SaveScaleInPage off, OK stores it on no page. Calibrate requests
 * calibration and closes with Cancel.
 */
using System.Linq;
using Mirilix.Core.Utilities.GUI;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using ValviDor.ViewModel.Core.Measurements;
using PlatformCommon.Input.Measurement;
using ValviDor.Tests.Measurements;
using Xunit;

namespace ValviDor.Tests.Dialogs
{
    public class ScaleNotSetTests
    {
        [Fact]
        public void TheScaleIsSavedInTheCurrentPageOnlyWhenLimitedAndNowhereWhenLeftOutOfThePages()
        {
            var scale = new Scale("1", "10", null, null, "1", "10", null, null);
            var document = new ThreePageDocumentModel();
            var limited = new ScaleNotSetViewModel(scale, document, true);
            limited.OkCommand.Execute(null);
            // Only the middle page, index 1, gets the scale.
            Assert.Equal(new Scale[] { null, scale, null }, document.Pages.Select(p => p.XScale));
            Assert.Equal(BBDialogResult.OK, limited.Result);

            var other = new ThreePageDocumentModel();
            var notSaved = new ScaleNotSetViewModel(scale, other, false) { SaveScaleInPage = false };
            notSaved.OkCommand.Execute(null);
            Assert.All(other.Pages, p => Assert.Null(p.XScale));

            // Reuses the second document, which holds no scale.
            var calibrate = new ScaleNotSetViewModel(scale, other, false);
            calibrate.PerformCalibrate.Execute(null);
            Assert.True(calibrate.CalibrationRequested);
            Assert.Equal(BBDialogResult.Cancel, calibrate.Result);
        }
    }
}
