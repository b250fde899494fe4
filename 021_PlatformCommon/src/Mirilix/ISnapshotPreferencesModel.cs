/*
 * Snapshot preferences model exposing one snapshot box as Box.
 */
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface ISnapshotPreferencesModel : IPreferenceModel, IModel
        {
            ISnapshotPreferencesBoxModel Box { get; set; }
        }
    }
}
