/*
 * Connects the camera preferences panel to stored preferences. The constructor creates the model,
 * fills each drop-down from the preferences factory utility, and selects the index read from the
 * matching int property. Each property reads and writes an APreferences.Keg value by casting
 * between the int index and CameraToolResolutionEnu, so a list position maps straight to an enum
 * value.
 */
using System;
using Mirilix.Core.Utilities;
using static Mirilix.Framework.Redline;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Graphic;
using Mirilix.PDF.User.Preferences;
using VeldaTix;
using Mirilix.Tabs.Properties;
using PlatformCommon.Preferences;
using Mirilix.Apple.Resources;

namespace PlatformCommon
{
    public class CameraPreferencesViewModel : PreferencesPanelViewModel<ICameraPreferencesModel>, ICameraPreferencesViewModel
    {
        /// <summary>
        /// Enum to describe which index of the Camera Reverse drop down list represents which value
        /// </summary>
        public enum CameraReverseOnPortraitEnum
        {
            Normal,
            Inverted
        }

        public CameraPreferencesViewModel()
        {
            // The model is created before the lists are filled, because its boxes are where the
            // lists are stored.
            Model = new CameraPreferencesModel();

            var service = Mirilix.Framework.Redline.Factory.PreferencesFactory.Utility;

            // Fill the dropdown lists
            ThisModel.CameraBox.PhotoResolution = service.GetPhotoResolutionList();
            // The selected index is the stored enum's integer, so a stored value of 2 selects the
            // third entry; list order must match the enum order.
            ThisModel.CameraBox.PhotoResolution.SelectedIndex = PhotoResolution;

            ThisModel.CameraBox.VideoResolution = service.GetVideoResolutionList();
            ThisModel.CameraBox.VideoResolution.SelectedIndex = VideoResolution;

            ThisModel.ImageFromFileBox.ImageResolution = service.GetImageResolutionList();
            ThisModel.ImageFromFileBox.ImageResolution.SelectedIndex = ImageResolution;
        }

        public int PhotoResolution
        {
            get { return (int)APreferences.Keg.CameraToolResolution; }
            set
            {
                APreferences.Keg.CameraToolResolution = (APreferences.CameraToolResolutionEnu)value;
                RaisePropertyChangedEvent("PhotoResolution");
            }
        }
        public int VideoResolution
        {
            get { return (int)APreferences.Keg.VideoToolResolution; }
            set
            {
                APreferences.Keg.VideoToolResolution = (APreferences.CameraToolResolutionEnu)value;
                RaisePropertyChangedEvent("VideoResolution");
            }
        }
        public int ImageResolution
        {
            get { return (int)APreferences.Keg.CaptureImageResolution; }
            set
            {
                // Unlike the other two setters, this one raises no property-changed event.
                APreferences.Keg.CaptureImageResolution = (APreferences.CameraToolResolutionEnu)value;
            }
        }
    }
}
