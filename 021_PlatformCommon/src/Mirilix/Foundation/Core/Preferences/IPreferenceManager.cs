/*
 * Keeps IUserSettings objects registered under string keys, each marked local or not, and loads
 * and saves them together; Register and RegisterLocalLast return a bool, and TryProcessMigration
 * hands back an XElement for a key.
 */
using System.Xml.Linq;

using Mirilix.Framework;

namespace Mirilix.Foundation.Core.Preferences
{
    /// <summary>
    /// Loads, stores and saves the registered user settings
    /// </summary>
    public interface IPreferenceManager {

        event Mirilix.PDF.HandlerDouble OnLoaded;
        event PlatformCommon.HandlerStringUserSettingsRetBool OnRemoteRegister;

        void SetSaveAfterLoad();

        bool RegisterLocalLast(string pKey, IUserSettings pUserSettings);

        bool Register(string pKey, IUserSettings pUserSettings, bool pLocal);

        bool TryProcessMigration(string pKey, out XElement pNode);

        void Load();

        void Save();
    }
}
