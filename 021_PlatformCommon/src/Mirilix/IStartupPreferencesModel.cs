/*
 * Startup preferences model holding one startup box as Box.
 */
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IStartupPreferencesModel : IPreferenceModel, IModel
        {
            IStartupPreferencesBoxModel Box { get; set; }
        }
    }
}
