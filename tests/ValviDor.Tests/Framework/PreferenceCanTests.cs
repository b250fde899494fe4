/*
 * Checks that PreferenceCan reads the user preferences file under the folder a descriptor names.
 * The test writes a small preferences file under a temp root and clears the stored location so
 * Touch looks the file up again. It then asserts the values that are present, keeps the default
 * for a key that is absent, and puts the launched program's location back afterward.
 */
using System.IO;
using SelleTro.Redline;
using Xunit;

namespace ValviDor.Tests.Framework
{
    // PreferenceCan finds the user's file once per process: the launched program's is put back after.
    [Collection("Launched")]
    public class PreferenceCanTests
    {
        /// <summary>
        /// Supplies only the root folder that the preference path is built from.
        /// </summary>
        class Descriptor : IPreferenceDescriptor
        {
            public string PreferenceLocation { get; set; }
        }

        [Fact]
        public void ReadsTheUserFileAndKeepsDefaultsForMissingKeys()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The file path is the root plus both suffixes, which is also what PREFERENCE_LOCATION
            // is expected to equal.
            string folder = root + PreferenceCan.PREFERENCE_LOCATION_PATH_SUFFIX;
            Directory.CreateDirectory(folder);
            // MultiRevu is left out of the file so the test can show that a missing key keeps its
            // default.
            File.WriteAllText(folder + PreferenceCan.PREFERENCE_LOCATION_SUFFIX,
                "<RevuUserPreferences Version=\"2.0\"><Record Key=\"PreferencesDictionary\"><General>" +
                "<UIBrightness>0.5</UIBrightness><UIClassicMode>true</UIClassicMode><ShowSplashScreen>false</ShowSplashScreen>" +
                "</General></Record></RevuUserPreferences>");

            string launched = PreferenceCan.PREFERENCE_LOCATION_PATH;
            // Clearing the stored path is what makes Touch look for the file again within this
            // process.
            PreferenceCan.PREFERENCE_LOCATION_PATH = null;
            try
            {
                PreferenceCan.Touch(new Descriptor { PreferenceLocation = root });

                Assert.Equal(folder + PreferenceCan.PREFERENCE_LOCATION_SUFFIX, PreferenceCan.PREFERENCE_LOCATION);
                Assert.Equal(0.5f, PreferenceCan.UIBrightness);
                Assert.True(PreferenceCan.UIClassicMode);
                Assert.False(PreferenceCan.ShowSplashScreen);
                // MultiRevu is not in the file, and the test expects its default to be true.
                Assert.True(PreferenceCan.MultiRevu);
            }
            finally
            {
                // The launched location is restored before the folder is removed, so later tests
                // in the collection see the program's own preferences.
                PreferenceCan.PREFERENCE_LOCATION_PATH = launched;
                Directory.Delete(root, true);
            }
        }
    }
}
