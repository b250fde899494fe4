using System.IO;
using System.Linq;
using Mirilix.Framework;
using Mirilix.PDF;
using SelleTro.Redline;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Framework
{
    [Collection("Launched")]
    public class PreferenceManagerTests
    {
        [Fact]
        public void UserPreferencesAreReadChangedSavedAndReadAgain()
        {
            Launched.Start();
            // (the spacing a new user has is put back after, for the tests that draw a grid)
            float spacing = Launched.OnMain(() => APreferences.Keg.GridSpacing);
            Launched.OnMain(() =>
            {
                APreferences.Keg.GridSpacing = 24f;
                Redline.Core.PreferenceManager.Save();
            });
            // every registered setting writes its record, the three built-in comparison presets too
            var saved = System.Xml.Linq.XDocument.Load(PreferenceCan.PREFERENCE_LOCATION);
            Assert.Equal("24", saved.Descendants("GridSpacing").Single().Value);
            Assert.Equal(3, saved.Descendants("ComparisonSettingsItem").Count());

            Launched.OnMain(() =>
            {
                APreferences.Keg.GridSpacing = 0f;
                Redline.Core.PreferenceManager.Load();
            });
            Assert.Equal(24f, Launched.OnMain(() => APreferences.Keg.GridSpacing));
            Launched.OnMain(() => { APreferences.Keg.GridSpacing = spacing; Redline.Core.PreferenceManager.Save(); });
        }
    }
}
