using System.ComponentModel;
using System.Windows.Input;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// A folder, document or drawing of a Studio project as the explorer and the navigation tree
    /// show it: its name, its icon, and the command that opens it.
    /// </summary>
    public interface IStudioItemViewModel : IIconViewModel, INotifyPropertyChanged
    {
        string Name { get; }

        ICommand OpenCommand { get; }
    }
}
