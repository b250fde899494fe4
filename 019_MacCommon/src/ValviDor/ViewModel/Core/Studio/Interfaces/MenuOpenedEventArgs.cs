using System.Collections.Generic;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// Passed to a menu or submenu command, which puts in the items the menu is to show; a null
    /// entry stands for a separator.
    /// </summary>
    public class MenuOpenedEventArgs : System.EventArgs
    {
        public IEnumerable<IMenuItemViewModel> Items { get; set; }
    }
}
