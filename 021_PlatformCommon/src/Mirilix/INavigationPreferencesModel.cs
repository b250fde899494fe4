/*
 * Navigation preferences model whose only box holds the mouse wheel settings.
 */
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface INavigationPreferencesModel : IPreferenceModel, IModel
        {
            INavigationPreferencesMouseWheelBoxModel MouseWheel { get; set; }
        }
    }
}
