/*
 * General preferences model that exposes its settings through a single Box.
 */
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IGeneralPreferencesModel : IPreferenceModel, IModel
        {
            IGeneralPreferencesBoxModel Box { get; set; }
        }
    }
}
