namespace Mirilix.Core.Application.Helpers
{
    /// <summary>
    /// The answer of a save or choose-folder panel: whether the user confirmed, and the path.
    /// </summary>
    public class SaveFileDialogResult
    {
        public bool OK { get; set; }

        public string FileName { get; set; }
    }
}
