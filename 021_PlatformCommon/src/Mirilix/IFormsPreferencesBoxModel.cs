/*
 * Forms preferences box with flags for single-key shortcuts and JavaScript, plus a non-nullable
 * BBColor highlight color and its float opacity.
 */
using Mirilix.View;
using Mirilix.View.Panels;
using Mirilix.Core.Graphics;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IFormsPreferencesBoxModel : IBoxPanel, IModel
        {
            bool EnableSingleKeyShortcutsWithFormFields { get; set; }
            bool EnableJavaScript { get; set; }
            BBColor HighlightColor { get; set; }
            float HighlightOpacity { get; set; }           
        }
    }
}
