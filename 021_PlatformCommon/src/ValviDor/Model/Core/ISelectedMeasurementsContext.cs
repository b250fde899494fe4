namespace ValviDor.Model.Core
{
    /// <summary>
    /// The measurements of the markups now selected; the application shares one instance between
    /// the measurement manager and the totals panel.
    /// </summary>
    public interface ISelectedMeasurementsContext
    {
    }
}
