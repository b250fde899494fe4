using System;
using Mirilix.Core.Utilities.GUI;

namespace ValviDor.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Reports how an open-folder dialog closed and the paths of the folders chosen.
    /// </summary>
    public class OpenFolderClosedEventArgs : System.EventArgs
    {
        public OpenFolderClosedEventArgs(BBDialogResult pResult, string[] pPaths)
        {
            Result = pResult;
            Paths = pPaths;
        }

        public BBDialogResult Result { get; private set; }

        public string[] Paths { get; private set; }
    }
}
