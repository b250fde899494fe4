/*
 * Checks that MeasureUnitManager reads typed lengths together with their units: 5 feet 6 inches
 * becomes 5.5 and one and a half metres becomes 1.5. The feet value formats back to the same text
 * it was read from, and an unknown unit is refused.
 */
using PlatformCommon.Input.Measurement;
using Xunit;

namespace ValviDor.Tests.PlatformCommon
{
    public class MeasureUnitManagerTests
    {
        [Fact]
        public void TypedMeasurementsReadWithTheirUnitsAndAnUnknownUnitIsRefused()
        {
            var manager = new MeasureUnitManager();

            Assert.True(manager.TryParseMeasureText(true, "5' 6\"", out float feet, out var feetUnit));
            Assert.Equal(5.5f, feet, 3);
            Assert.True(manager.TryFormatFeetAndInches(feet, feetUnit, out string shown));
            Assert.Equal("5' 6\"", shown);

            Assert.True(manager.TryParseMeasureText(true, "1 1/2 m", out float meters, out var meterUnit));
            Assert.Equal(1.5f, meters, 3);
            Assert.Same(manager.LookupTarget("m"), meterUnit);

            Assert.False(manager.TryParseMeasureText(true, "3 furlongs", out _, out _));
            // With the first argument false, even a known unit such as ft is refused.
            Assert.False(manager.TryParseMeasureText(false, "2 ft", out _, out _));
        }
    }
}
