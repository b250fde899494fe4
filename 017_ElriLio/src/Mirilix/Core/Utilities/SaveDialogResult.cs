using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// The outcome of a save dialog: OK when the user confirmed, and the chosen path.
    /// </summary>
    public class SaveDialogResult
    {
        public bool OK { get; set; }

        public string FileName { get; set; }
    }
}
