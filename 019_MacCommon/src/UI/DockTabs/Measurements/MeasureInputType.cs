/*
 * Distinguishes the two measurement inputs, base and target.
 */
namespace Mac.Common.UI.DockTabs.Measurements
{
    public enum MeasureInputType
    {
        Base,
        Target,
    }
}
