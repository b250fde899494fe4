/*
 * Studio preferences entity for the Mac that replaces the base view model with one able to open
 * the offline access and server management views.
 */
using AppKit;
using Mirilix.Core.Localization.Properties;
using Mirilix.FeatureFlags.Core;
using Mirilix.PDF.User.Preferences;
using Foundation;
using Mac.Common.Application;
using Mac.Common.UI.View;
using PlatformCommon.Preferences;

namespace Mac.Common
{
	public class StudioPreferencesEntityMac : StudioPreferencesEntity
    {
        public StudioPreferencesEntityMac() : base()
        {
            ViewModel = new StudioPreferencesViewModelMac();
        }
    }
}
