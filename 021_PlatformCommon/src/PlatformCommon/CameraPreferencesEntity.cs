/*
 * Registers the camera preferences panel by pairing the localized camera label with a new
 * CameraPreferencesViewModel, which builds and fills its own model when constructed.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.Graphic;
using Mirilix.PDF.User.Preferences;
using PlatformCommon.Preferences;

namespace PlatformCommon
{
    public class CameraPreferencesEntity : IPreferenceEntity
    {
        public const string KEY = "Camera";

        public CameraPreferencesEntity()
        {
            Name = Resources.StrCamera;
            ViewModel = new CameraPreferencesViewModel();
        }

        public string Name { get; private set; }
        public IPreferencesPanelViewModel ViewModel { get; protected set; }
    }
}
