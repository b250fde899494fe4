/*
 * Snapshot preferences box with a resolution drop-down and flags for vector snapshots and
 * including markups.
 */
using Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface ISnapshotPreferencesBoxModel : IBoxPanel, IModel
        {
            Tabs.Properties.IDropDownList Resolution { get; set;}
            bool TakeVectorSnapshots { get; set; }
            bool IncludeMarkupsInSnapshots { get; set; }
        }
    }
}
