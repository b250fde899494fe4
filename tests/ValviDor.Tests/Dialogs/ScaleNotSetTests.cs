using System.Linq;
using Mirilix.Core.Utilities.GUI;
using ValviDor.Model.Core.Interfaces.ApplicationModels;
using ValviDor.ViewModel.Core.Measurements;
using PlatformCommon.Input.Measurement;
using Xunit;

namespace ValviDor.Tests.Dialogs
{
    public class ScaleNotSetTests
    {
        class PageModel : IPageModel
        {
            public int Index { get; set; }
            public Scale XScale { get; set; }
        }

        class DocumentModel : IDocumentContextModel
        {
            public PageModel[] Pages = Enumerable.Range(0, 3).Select(i => new PageModel { Index = i }).ToArray();
            public int PageCount => Pages.Length;
            public IPageModel ActivePageModel => Pages[1];
            public IPageModel GetPageModel(int pIndex) => Pages[pIndex];
        }

        [Fact]
        public void TheScaleIsSavedInTheCurrentPageOnlyWhenLimitedAndNowhereWhenLeftOutOfThePages()
        {
            var scale = new Scale("1", "10", null, null, "1", "10", null, null);
            var document = new DocumentModel();
            var limited = new ScaleNotSetViewModel(scale, document, true);
            limited.OkCommand.Execute(null);
            Assert.Equal(new Scale[] { null, scale, null }, document.Pages.Select(p => p.XScale));
            Assert.Equal(BBDialogResult.OK, limited.Result);

            var other = new DocumentModel();
            var notSaved = new ScaleNotSetViewModel(scale, other, false) { SaveScaleInPage = false };
            notSaved.OkCommand.Execute(null);
            Assert.All(other.Pages, p => Assert.Null(p.XScale));

            var calibrate = new ScaleNotSetViewModel(scale, other, false);
            calibrate.PerformCalibrate.Execute(null);
            Assert.True(calibrate.CalibrationRequested);
            Assert.Equal(BBDialogResult.Cancel, calibrate.Result);
        }
    }
}
