/*
 * Checks that the histogram clouder turns each separate inked change between two 200 by 200 pages
 * at 72 dpi into one rectangle that hugs it. Ink that is the same on both pages must produce
 * nothing, and a change inside the page margin must be dropped.
 */
using Mirilix.Core.Graphics;
using ValviDor.Model.Core;
using ValviDor.ViewModel.Core.CompareDocuments;
using Xunit;

namespace ValviDor.Tests.Dialogs
{
    public class CompareDocumentsEngineTests
    {
        /// <summary>
        /// Sets every pixel of the rectangle to 255: x runs from pX to pX+pWidth-1 and y from pY to
        /// pY+pHeight-1.
        /// </summary>
        static void Ink(InkImage pImage, int pX, int pY, int pWidth, int pHeight)
        {
            for (int y = pY; y < pY + pHeight; y++)
                for (int x = pX; x < pX + pWidth; x++)
                    pImage[x, y] = 255;
        }

        [Fact]
        public void EachSeparateChangeBecomesOneAreaHuggedToItAndTheMarginIsLeftOut()
        {
            // The printed preset: 72 dpi, quarter-inch grid, a 4.5 point margin.
            var settings = ComparisonSettingsConstants.CreatePrinted(string.Empty);
            var oldPage = new InkImage(200, 200, 72);
            var newPage = new InkImage(200, 200, 72);
            Ink(oldPage, 100, 10, 20, 20);
            // The same 20 by 20 block on both pages is unchanged and must give no area.
            Ink(newPage, 100, 10, 20, 20);
            Ink(newPage, 50, 80, 10, 5);
            Ink(newPage, 150, 150, 3, 30);
            // This 3 by 3 mark at x 0 lies inside the 4.5 point margin, which is 4.5 pixels at 72
            // dpi, so it must not appear in the result.
            Ink(newPage, 0, 100, 3, 3);

            var areas = new HistogramClouder(new RightHug(), new IslandChecker()).FindChangedAreas(oldPage, newPage, settings);

            // Areas are tight to the ink. The 10 by 5 mark at (50, 80) comes back as exactly that
            // rectangle, not widened to the quarter-inch grid.
            Assert.Equal(new[] { new BBRectangleF(50, 80, 10, 5), new BBRectangleF(150, 150, 3, 30) }, areas);
        }
    }
}
