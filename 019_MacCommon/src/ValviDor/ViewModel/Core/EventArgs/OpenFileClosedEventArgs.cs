using System;
using Mirilix.Core.Utilities.GUI;

namespace ValviDor.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Reports how an open-file dialog closed and the paths of the files chosen.
    /// </summary>
    public class OpenFileClosedEventArgs : System.EventArgs
    {
        public OpenFileClosedEventArgs(BBDialogResult pResult, string[] pPaths)
        {
            Result = pResult;
            Paths = pPaths;
        }

        public BBDialogResult Result { get; private set; }

        public string[] Paths { get; private set; }
    }
}
