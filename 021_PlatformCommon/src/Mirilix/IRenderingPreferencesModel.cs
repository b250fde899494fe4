/*
 * Rendering preferences model that holds its settings in a single Box.
 */
using Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IRenderingPreferencesModel : IPreferenceModel, IModel
        {
            IRenderingPreferencesBoxModel Box { get; set; }
        }
    }
}
