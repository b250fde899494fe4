namespace Mirilix.PDF.Util
{
    /// <summary>
    /// How closely GraphicUtil.FlattenCurve follows a curve: Optimal keeps within a tenth of a unit,
    /// BestPerformance within one unit with fewer points.
    /// </summary>
    public enum CurveToleranceQuality
    {
        Optimal,
        BestPerformance
    }
}
