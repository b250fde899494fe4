namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// The title block facts of a drawing sheet.
    /// </summary>
    public interface IDrawingInfoViewModel
    {
        string DrawingNumber { get; }

        string Title { get; }

        string Discipline { get; }

        string Revision { get; }

        int? PublishVersion { get; }
    }
}
