using System.IO;
using System.Linq;
using ElriLio.Registration;
using ElriLio.Utilities;
using Mac.Common;
using Mirilix.Framework;
using Mirilix.PDF;
using SelleTro.Redline;
using ValviDor.Mac;
using Xunit;

namespace ValviDor.Tests.Framework
{
    // PreferenceCan finds the user's file once per process, and the start sets the program's factories: the tests
    // that touch them run alone.
    [CollectionDefinition("UserPreferences", DisableParallelization = true)]
    public class UserPreferencesCollection { }

    [Collection("UserPreferences")]
    public class PreferenceManagerTests
    {
        class Descriptor : IPreferenceDescriptor
        {
            public string PreferenceLocation { get; set; }
        }

        // The program's factory, its preferences kept in a temporary folder instead of the user's Library.
        class TempFolderRevuFactory : RevuFactory
        {
            public string Folder;
            public override IPreferenceDescriptor GetPreferenceDescriptor() { return new Descriptor { PreferenceLocation = Folder }; }
        }

        [Fact]
        public void UserPreferencesAreReadChangedSavedAndReadAgain()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string file = root + PreferenceCan.PREFERENCE_LOCATION_PATH_SUFFIX + PreferenceCan.PREFERENCE_LOCATION_SUFFIX;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "<RevuUserPreferences Version=\"2.0\"><Record Key=\"PreferencesDictionary\">" +
                "<GridSpacing>12</GridSpacing></Record><Record Key=\"ProfileManager\" /></RevuUserPreferences>");
            PreferenceCan.PREFERENCE_LOCATION_PATH = null;
            try
            {
                // The start as the app delegate runs it: the factories, then the main window, whose controller
                // sets Redline.Factory and builds the application, which runs Redline.Initialize.
                FactoryRegistrationMac.Create(true);
                FactoryUtilitiesMac.Create(true);
                MacFrameworkFactory.Create();
                // The main menu NSApplication.Main loads from the program's nib before the launch; an empty one here.
                AppKit.NSApplication.SharedApplication.MainMenu = new AppKit.NSMenu();
                new MainWindowController(new TempFolderRevuFactory { Folder = root });

                Assert.Equal(file, PreferenceCan.PREFERENCE_LOCATION);
                Assert.Equal(12f, APreferences.Keg.GridSpacing);

                APreferences.Keg.GridSpacing = 24f;
                Redline.Core.PreferenceManager.Save();
                // Every registered setting writes its record, the three built-in comparison presets too on a first save.
                Assert.Equal(3, System.Xml.Linq.XDocument.Load(file).Descendants("ComparisonSettingsItem").Count());
                APreferences.Keg.GridSpacing = 0f;
                Redline.Core.PreferenceManager.Load();

                Assert.Equal(24f, APreferences.Keg.GridSpacing);
            }
            finally
            {
                PreferenceCan.PREFERENCE_LOCATION_PATH = null;
                Directory.Delete(root, true);
            }
        }
    }
}
