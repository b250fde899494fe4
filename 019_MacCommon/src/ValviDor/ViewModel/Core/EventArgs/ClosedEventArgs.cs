using System;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.EventArgs
{
    /// <summary>
    /// Reports how a dialog closed. ViewModel is null for an alert, which has none.
    /// </summary>
    public class ClosedEventArgs : System.EventArgs
    {
        public ClosedEventArgs(IViewModel pViewModel, BBDialogResult pResult)
        {
            ViewModel = pViewModel;
            Result = pResult;
        }

        public IViewModel ViewModel { get; private set; }

        public BBDialogResult Result { get; private set; }
    }
}
