/*
 * Grid and snap preferences model split into three boxes: Units, Grid and Snap.
 */
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IGridSnapPreferencesModel : IPreferenceModel, IModel
        {
            IGridSnapUnitsBoxModel Units { get; set; }
            IGridSnapGridBoxModel Grid { get; set; }
            IGridSnapSnapBoxModel Snap { get; set; }
        }
    }
}
