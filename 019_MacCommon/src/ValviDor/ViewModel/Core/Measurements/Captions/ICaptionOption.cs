namespace ValviDor.ViewModel.Core.Measurements.Captions
{
    /// <summary>
    /// One thing a measurement's caption can list, with whether it is listed.
    /// </summary>
    public interface ICaptionOption
    {
        string Title { get; }
        bool Enabled { get; }
        bool? Selected { get; set; }
    }
}
