/*
 * Checks the conversion between page list text and zero-based page indexes for a six-page
 * document. The user writes one-based ranges and single pages separated by commas, and the same
 * list is written back in the same compact form. Any bad part makes the whole text parse to an
 * empty list.
 */
using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using Xunit;

namespace ValviDor.Tests.Framework
{
    public class PDFUtilTests
    {
        static Document SixPages()
        {
            var doc = new Document(null, "six.pdf");
            for (int i = 0; i < 6; i++)
                doc.DocCatalog.Pages.Add(new Page(doc, 612, 792));
            return doc;
        }

        [Fact]
        public void PageListTextParsesToPagesAndBack()
        {
            List<int> pages = PDFUtil.ParsePageRangesToList(SixPages(), "1-3,5");

            // One-based "1-3,5" becomes zero-based 0, 1, 2 and 4, and the run 0 to 2 is written
            // back as "1-3".
            Assert.Equal(new List<int> { 0, 1, 2, 4 }, pages);
            Assert.Equal("1-3,5", PDFUtil.ParsePageListToRanges(pages));
        }

        [Theory]
        [InlineData("1-x")]
        [InlineData("3-1")]
        [InlineData("0")]
        [InlineData("2,7")]
        public void ABadPageListIsRefused(string text)
        {
            // A non-number, a reversed range, page 0 and page 7 of six are each refused; with
            // "2,7" even the valid 2 is dropped, so the result is empty.
            Assert.Empty(PDFUtil.ParsePageRangesToList(SixPages(), text));
        }
    }
}
