/*
 * Mouse wheel box with a zoom reversal flag and an int Sensitivity; it implements IBoxPanel
 * without IModel.
 */
using PDF = Mirilix.PDF;
using View = Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface INavigationPreferencesMouseWheelBoxModel : IBoxPanel
        {
            bool ReverseMouseWheelWhenZooming { get; set; }
            int Sensitivity { get; set; }
        }
    }
}
