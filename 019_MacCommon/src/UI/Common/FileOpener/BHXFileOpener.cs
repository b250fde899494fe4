/*
 * Opens a file by passing it as a one-item list to the hatch set importer, whose outcome is
 * reported through the notify callbacks; Open itself returns Success.
 */
using Mac.Common.Application;
using Mirilix.Framework.User;
using System.Collections.Generic;

namespace Mac.Common.UI.Common.FileOpener
{
    public class BHXFileOpener : IFileOpener
    {
        public FileOpenResult Open(string file)
        {
            AApplicationMac.Core.HatchSetManager.Importer.Import(new List<string>() { file }, HatchSetImporter.NotifySuccess, HatchSetImporter.NotifyFailure);
            return FileOpenResult.Success;
        }
    }
}
