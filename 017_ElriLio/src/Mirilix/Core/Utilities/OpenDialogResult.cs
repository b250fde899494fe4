using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// The outcome of an open dialog: OK when the user confirmed, and the chosen paths.
    /// </summary>
    public class OpenDialogResult
    {
        public bool OK { get; set; }

        public List<string> FilePaths { get; set; }
    }
}
