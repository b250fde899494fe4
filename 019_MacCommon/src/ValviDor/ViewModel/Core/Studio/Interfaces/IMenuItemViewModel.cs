using System.Windows.Input;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// One entry of a toolbar, context or column menu. An item with a submenu command fills a
    /// MenuOpenedEventArgs with its submenu's items when it is run.
    /// </summary>
    public interface IMenuItemViewModel
    {
        string Text { get; }

        string ToolTip { get; }

        /// <summary>
        /// The icon's image name, as the image factory takes it.
        /// </summary>
        string Icon { get; }

        bool IsVisible { get; }

        bool IsCheckable { get; }

        bool? IsChecked { get; set; }

        ICommand Command { get; }

        ICommand SubmenuCommand { get; }
    }
}
