using System;

namespace Mirilix.Core.Utilities.Path
{
    /// <summary>
    /// Resolves the program's paths on a platform.
    /// </summary>
    public interface IPathResolver
    {
    }
}
