using System.ComponentModel;
using Mirilix.Core.Application.Rendering;

namespace ValviDor.ViewModel.Core.Studio.Interfaces
{
    /// <summary>
    /// A tab of the project dashboard's tab column.
    /// </summary>
    public interface ITabItemViewModel : INotifyPropertyChanged
    {
        string ToolTip { get; }

        ScreenImageLoader Icon { get; }
    }
}
