using System;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// Names and versions of the product as the platform reports them.
    /// </summary>
    public interface IProductInformation
    {
        string ProductNameShort { get; }

        string ProductNameLong { get; }

        string MajorVersion { get; }

        string LogFolderLocation { get; }
    }
}
