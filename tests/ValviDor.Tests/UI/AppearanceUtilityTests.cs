using System.Linq;
using Mac.Common.Dock.Properties;
using Mirilix.IOS.Common.MarkupMode;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Annotations;
using ValviDor.Tests.PDF;
using Xunit;

namespace ValviDor.Tests.UI
{
    public class AppearanceUtilityTests
    {
        // The appearance view model selects list items by their index in AnnotationPropertyManager's
        // tables, so each list must follow its table: start items for the start, end items otherwise.
        [Fact]
        public void LineStartAndEndListsFollowTheirTables()
        {
            // The tables are built from the PDF engine's font cache, so the engine is set up first.
            PDFFactory.Create(new RenderFactory());
            var utility = new AppearanceUtility();

            var start = utility.GetLineStartEnd(AnnotationPropertyEnu.Line_Start).Items;
            var end = utility.GetLineStartEnd(AnnotationPropertyEnu.Line_End).Items;

            Assert.Equal(AnnotationPropertyManager.LINE_START_ITEMS.Select(i => i.Name), start.Select(i => i.Title));
            Assert.Equal(AnnotationPropertyManager.LINE_END_ITEMS.Select(i => i.Name), end.Select(i => i.Title));
            Assert.Equal(AnnotationPropertyManager.LINE_START_END_SCALES.Length, utility.GetLineStyleScales(AnnotationPropertyEnu.Line_End).Items.Count);
        }
    }
}
