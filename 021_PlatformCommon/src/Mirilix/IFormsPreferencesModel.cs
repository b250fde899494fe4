/*
 * Forms preferences model that holds its settings in one Box.
 */
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IFormsPreferencesModel : IPreferenceModel, IModel
        {
            IFormsPreferencesBoxModel Box { get; set; }
        }
    }
}
