using System;

namespace Mirilix.Core.Utilities.Stamp
{
    /// <summary>
    /// Converts a BRX stamp to PDF, where the platform supports it.
    /// </summary>
    public abstract class ABrxToPdfConverter
    {
    }
}
