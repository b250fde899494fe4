using System;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// What a check of a file's access found.
    /// </summary>
    public enum BBFileAccessResult
    {
    }
}
