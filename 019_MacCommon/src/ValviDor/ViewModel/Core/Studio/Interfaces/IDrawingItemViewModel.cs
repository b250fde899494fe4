namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// A drawing sheet of the drawings explorer.
    /// </summary>
    public interface IDrawingItemViewModel : IStudioItemViewModel
    {
        string DrawingNumber { get; }

        IDrawingInfoViewModel Info { get; }

        string IssuedDisplay { get; }

        string CreatedDisplay { get; }

        string BadgeIcon { get; }

        string BadgeToolTip { get; }
    }
}
