/*
 * Checks the link helpers in WebUtil. A mailto link gives its address and a dictionary of decoded
 * fields keyed by lowercase names, and any other link or null gives false. URL decoding turns
 * percent escapes into characters but keeps plus signs.
 */
using Mirilix.PDF.Util;
using Xunit;

namespace ValviDor.Tests.Framework
{
    public class WebUtilTests
    {
        [Fact]
        public void MailtoLinkGivesItsAddressesAndDecodedFields()
        {
            // The Subject key is written in capitals but is read back as "subject", and %20
            // becomes a space.
            Assert.True(WebUtil.TryParseMailtoLink("mailto:a@b.example?Subject=Hello%20there&body=Line&cc=c@d.example", out string to, out var fields));

            Assert.Equal("a@b.example", to);
            Assert.Equal("Hello there", fields["subject"]);
            Assert.Equal("Line", fields["body"]);
            Assert.Equal("c@d.example", fields["cc"]);
        }

        [Fact]
        public void MailtoLinkWithoutParametersHasNoFields()
        {
            // The scheme check ignores case, and the address itself is percent-decoded, so %40
            // becomes @.
            Assert.True(WebUtil.TryParseMailtoLink("MAILTO:x%40y.example", out string to, out var fields));

            Assert.Equal("x@y.example", to);
            Assert.Empty(fields);
        }

        [Fact]
        public void OtherLinksAreNoMailtoLinks()
        {
            Assert.False(WebUtil.TryParseMailtoLink("http://example.com/?subject=x", out string to, out var fields));
            Assert.Null(to);
            // On a non-mailto link the address is null, but the fields come back empty rather than
            // null.
            Assert.Empty(fields);
            Assert.False(WebUtil.TryParseMailtoLink(null, out _, out _));
        }

        [Fact]
        public void UrlDecodeKeepsPlusSigns()
        {
            // Only %20 turns into a space; the + is kept, unlike form decoding where it would mean
            // a space.
            Assert.Equal("/a b+c/", WebUtil.BBUrlDecode("/a%20b+c/"));
        }
    }
}
