/*
 * Holds the camera preferences panel's data as two titled boxes: one for camera photo and video
 * resolution, one for the resolution of images taken from a file. Each box takes its title from
 * Resources. Its drop-down lists start unset and are filled in by CameraPreferencesViewModel.
 */
using Mirilix.Apple.Resources;
using Mirilix.PDF.User.Preferences;
using VeldaTix;
using SelleTro.Attributes;

namespace PlatformCommon
{

    public class CameraPreferencesModel : ReactorObject, ICameraPreferencesModel
    {
        public CameraPreferencesModel()
        {
            CameraBox = new CameraBoxModel();
            ImageFromFileBox = new ImageFromFileBoxModel();
        }

        public ICameraBoxModel CameraBox { get; set; }

        public IImageFromFileBoxModel ImageFromFileBox { get; set; }
    }

    public class CameraBoxModel : ICameraBoxModel
    {
        public CameraBoxModel()
        {
            Title = Resources.StrCamera;
        }

        [Ignore]
        public string Title { get; set; }

        /// <summary>
        /// The label texts here are fixed English strings, unlike the box titles, which come from
        /// Resources.
        /// </summary>
        [PropertyLabel("Photo Resolution:")]
        public Mirilix.Tabs.Properties.IDropDownList PhotoResolution { get; set; }

        [PropertyLabel("Video Resolution:")]
        public Mirilix.Tabs.Properties.IDropDownList VideoResolution { get; set; }
    }

    public class ImageFromFileBoxModel : IImageFromFileBoxModel
    {
        public ImageFromFileBoxModel()
        {
            Title = Resources.StrImageFromFile;
        }

        [Ignore]
        public string Title { get; set; }

        [PropertyLabel("Image Resolution:")]
        public Mirilix.Tabs.Properties.IDropDownList ImageResolution { get; set; }
    }
}
