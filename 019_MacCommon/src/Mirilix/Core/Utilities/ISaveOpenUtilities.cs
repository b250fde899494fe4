using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// The platform's save and open dialogs; each call blocks until the user closes the dialog.
    /// </summary>
    public interface ISaveOpenUtilities
    {
        SaveDialogResult GetSaveFileLocation(string pFileToSave, List<string> pAllowedExtensions, string pInitialDirectory, string pDialogTitle);

        SaveDialogResult GetSaveFolderLocation(string pDialogTitle);

        OpenDialogResult GetFilesToOpen(List<string> pAllowedExtensions, string pInitialDirectory, bool pMultipleSelection, string pDialogTitle = null);
    }
}
