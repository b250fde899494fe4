using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;

namespace ValviDor.Model.Core.Interfaces
{
    /// <summary>
    /// Open and save dialogs for view models; each task gives the user's choice.
    /// </summary>
    public interface IFileDialogService
    {
        Task<OpenDialogResult> ShowOpenFileDialog(IEnumerable<string> pAllowedExtensions, bool pAllowMultipleSelection, string pInitialDirectory = null, string pDialogTitle = null);

        Task<SaveDialogResult> ShowSaveFileDialog(string pFileName = null, IEnumerable<string> pAllowedExtensions = null, string pInitialDirectory = null, string pDialogTitle = null);
    }
}
