/*
 * Backs one explorer tile. The name, icon and open command are fixed at construction, while the
 * badge icon and badge tooltip can be replaced later and notify bindings through the base view
 * model. The constructor replaces a null icon with a new GenericIconResult, so Icon is never null.
 */
using System.Windows.Input;
using Mac.Common.Utility;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Studio
{
    /// <summary>
    /// A tile of the explorer: name, icon, badge and the command that opens the item.
    /// </summary>
    public class ExplorerItemViewModel : BaseViewModel, IStudioItemViewModel
    {
        /// <summary>
        /// Both badge fields start null until a value is assigned.
        /// </summary>
        private string _badgeIcon;
        private string _badgeToolTip;

        public ExplorerItemViewModel(string pName, GenericIconResult pIcon, ICommand pOpenCommand)
        {
            Name = pName;
            Icon = pIcon ?? new GenericIconResult();
            OpenCommand = pOpenCommand;
        }

        public string Name { get; }

        public GenericIconResult Icon { get; }

        public ICommand OpenCommand { get; }

        public string BadgeIcon
        {
            get { return _badgeIcon; }
            set
            {
                // Strings compare by value, so assigning the same text again, or null over null,
                // raises no notification.
                if (_badgeIcon != value)
                {
                    _badgeIcon = value;
                    NotifyPropertyChanged(nameof(BadgeIcon));
                }
            }
        }

        public string BadgeToolTip
        {
            get { return _badgeToolTip; }
            set
            {
                if (_badgeToolTip != value)
                {
                    _badgeToolTip = value;
                    NotifyPropertyChanged(nameof(BadgeToolTip));
                }
            }
        }
    }
}
