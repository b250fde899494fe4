/*
 * Document preferences model, a preference model that holds the single document preferences box.
 */
using bTabs = Mirilix.Tabs;
using bView = Mirilix.View;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IDocumentPreferencesModel : IPreferenceModel, bView.Panels.IModel
        {
            IDocumentPreferencesBoxModel Box { get; set; }
        }
    }
}
