using System;
using Mirilix.Core.Utilities.GUI;

namespace ValviDor.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Reports how a save-file dialog closed and the path chosen (null when there is none).
    /// </summary>
    public class SaveFileClosedEventArgs : System.EventArgs
    {
        public SaveFileClosedEventArgs(BBDialogResult pResult, string pPath)
        {
            Result = pResult;
            Path = pPath;
        }

        public BBDialogResult Result { get; private set; }

        public string Path { get; private set; }
    }
}
