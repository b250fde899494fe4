/*
 * File access preferences box with a recent-files count, a history limit list and a Clear command.
 */
using System.Windows.Input;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IFileAccessPreferencesBoxModel : IBoxPanel, IModel
        {
            int ItemsInRecentFiles { get; set;}
            Tabs.Properties.IDropDownList RecentHistoryLimit { get; set; }

            ICommand Clear { get; set; }
        }
    }
}
