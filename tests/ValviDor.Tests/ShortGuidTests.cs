/*
 * Checks that ShortGuid turns a Guid into 22 characters of text and back, both through TryParse
 * and through its type converter. Text that no Guid produces is refused, and the result is then
 * the empty Guid.
 */
using System;
using System.ComponentModel;
using Mirilix.Misc;
using Xunit;

namespace ValviDor.Tests
{
    public class ShortGuidTests
    {
        [Fact]
        public void EncodesAGuidAndReadsItBack()
        {
            var guid = Guid.NewGuid();
            string text = new ShortGuid(guid);

            // The encoded text always has exactly 22 characters, whatever the Guid.
            Assert.Equal(22, text.Length);
            Assert.True(ShortGuid.TryParse(text, out Guid back));
            Assert.Equal(guid, back);
            var converted = (ShortGuid)TypeDescriptor.GetConverter(typeof(ShortGuid)).ConvertFrom(text);
            Assert.Equal(guid, converted.ToGuid());
        }

        [Theory]
        [InlineData("too-short")]
        [InlineData("AAAAAAAAAAAAAAAAAAAAAB")]
        [InlineData("")]
        public void RefusesTextThatNoGuidGives(string text)
        {
            Assert.False(ShortGuid.TryParse(text, out ShortGuid shortGuid));
            // Even a failed parse leaves a usable value, and it converts to Guid.Empty.
            Assert.Equal(Guid.Empty, shortGuid.ToGuid());
        }
    }
}
