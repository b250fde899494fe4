/*
 * Startup preferences box with flags for showing recent files and reopening the last session's
 * files.
 */
using Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IStartupPreferencesBoxModel : IBoxPanel, IModel
        {
            bool ShowRecentFilesOnOpen { get; set; }
            bool ReopenFilesFromLastSession { get; set; }
        }
    }
}
