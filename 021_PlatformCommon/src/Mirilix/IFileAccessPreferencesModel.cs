/*
 * File access preferences model wrapping one IFileAccessPreferencesBoxModel as its Box alongside
 * the preference contracts.
 */
using bView = Mirilix.View;
using bTabs = Mirilix.Tabs;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IFileAccessPreferencesModel : IPreferenceModel, bView.Panels.IModel
        {
            IFileAccessPreferencesBoxModel Box { get; set; }
        }
    }
}
