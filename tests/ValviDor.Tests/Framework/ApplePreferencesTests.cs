/*
 * Checks the analytics identity kept in the static ApplePreferences.Keg. The user id is made as a
 * GUID when empty, then returned unchanged and stored in the keg, and it survives a save and load
 * of the user settings. The session id goes up by one on each call. The keg is shared process
 * state, so each test first sets the value it starts from.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using ElriLio.Utilities;
using Mirilix.Apple.PDF;
using Xunit;

namespace ValviDor.Tests.Framework
{
    public class ApplePreferencesTests
    {
        [Fact]
        public void AnalyticsUserIdIsMadeOnceKeptInTheKegAndSavedWithIt()
        {
            // An empty id is what makes the provider create a new one on the next read.
            ApplePreferences.Keg.AnalyticsUserId = string.Empty;

            string id = MacAnalyticsEnvironmentProvider.AnalyticsUserId;

            Assert.True(Guid.TryParse(id, out _));
            // A second read must not make a new GUID.
            Assert.Equal(id, MacAnalyticsEnvironmentProvider.AnalyticsUserId);
            Assert.Equal(id, ApplePreferences.Keg.AnalyticsUserId);

            // The keg writes it with the user's preferences and reads it back.
            var text = new StringWriter();
            // The settings are written inside a General element so the text parses as one XML root
            // for LoadUserSettings.
            using (var writer = new XmlTextWriter(text))
            {
                writer.WriteStartElement("General");
                ApplePreferences.Keg.SaveUserSettings(writer);
                writer.WriteEndElement();
            }
            // The id is cleared before loading, so the final read can only match if the load
            // restored it.
            ApplePreferences.Keg.AnalyticsUserId = string.Empty;
            ApplePreferences.Keg.LoadUserSettings(XElement.Parse(text.ToString()), false);
            Assert.Equal(id, MacAnalyticsEnvironmentProvider.AnalyticsUserId);
        }

        [Fact]
        public void EachSessionIdIsOneMoreThanTheLastAndIsStored()
        {
            // Starting from 4, the increment must both return 5 and leave 5 in the keg.
            ApplePreferences.Keg.AnalyticsSessionId = 4;

            Assert.Equal(5, MacAnalyticsEnvironmentProvider.AnalyticsIncrementSessionId());
            Assert.Equal(5, ApplePreferences.Keg.AnalyticsSessionId);
        }
    }
}
