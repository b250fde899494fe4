using System;

namespace Mirilix.Core.Utilities.IO
{
    /// <summary>
    /// The well-known folders a directory source can be created for.
    /// </summary>
    public enum BBFolders
    {
        AppData,
        AppDataLocal,
        ApplicationSupport,
        Cache,
        CommonAppData,
        Desktop,
        Documents,
        Fonts,
        Library,
        LocalAppData,
        LocalLow,
        Pictures,
        ProgramData,
        Revu,
        RootDirectory
    }
}
