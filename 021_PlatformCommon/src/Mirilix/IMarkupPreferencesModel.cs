/*
 * Markup preferences model exposing its one box as Box.
 */
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IMarkupPreferencesModel : IPreferenceModel, IModel
        {
            IMarkupPreferencesBoxModel Box { get; set; }
        }
    }
}
