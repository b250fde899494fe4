/*
 * Checks that the comparison settings manager registers with the preference manager under its key
 * and reads presets from preference XML. A preset it can't read is dropped, and the rest are
 * written back so that a second manager reads the same presets. The Preferences stub only records
 * what registers with it. Loading and saving are driven by calling LoadUserSettings and
 * SaveUserSettings directly.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mac.Common.CompareDocuments;
using Mirilix.Foundation.Core.Preferences;
using Mirilix.Framework;
using Xunit;

namespace ValviDor.Tests.Dialogs
{
    public class ComparisonSettingsTests
    {
        /// <summary>Keeps what registers with it, as the preference manager does.</summary>
        class Preferences : IPreferenceManager
        {
            /// <summary>
            /// Last key and settings passed to Register; the manager's constructor fills them.
            /// </summary>
            public string Key;
            public IUserSettings Settings;
            public event Mirilix.PDF.HandlerDouble OnLoaded { add { } remove { } }
            public event global::PlatformCommon.HandlerStringUserSettingsRetBool OnRemoteRegister { add { } remove { } }
            public void SetSaveAfterLoad() { }
            /// <summary>
            /// Local-last registration takes the same recording path.
            /// </summary>
            public bool RegisterLocalLast(string pKey, IUserSettings pUserSettings) => Register(pKey, pUserSettings, true);
            public bool Register(string pKey, IUserSettings pUserSettings, bool pLocal) { Key = pKey; Settings = pUserSettings; return true; }
            /// <summary>
            /// Never offers a migration node, so the manager reads only the XML it is handed.
            /// </summary>
            public bool TryProcessMigration(string pKey, out XElement pNode) { pNode = null; return false; }
            public void Load() { }
            public void Save() { }
        }

        [Fact]
        public void PresetsAreReadFromThePreferencesAndSavedBackAndABrokenOneIsDropped()
        {
            var prefs = new Preferences();
            // "/out" is the folder used when a preset's save path is blank.
            var manager = new ComparisonSettingsManager(prefs, "/out");
            Assert.Equal("ComparisonSettings", prefs.Key);

            // Mine sets 150 dpi, a 1.5 markup width and a single-space save path. Broken has
            // CompareGrid "abc", which the manager can't read, so that whole item is dropped.
            manager.LoadUserSettings(XElement.Parse(
                "<ComparisonSettings><ComparisonSettingsActive>Mine</ComparisonSettingsActive>" +
                "<ComparisonSettingsItem><Name>Mine</Name><RenderDPI>150</RenderDPI><MarkupWidth>1.5</MarkupWidth><CustomSavePath> </CustomSavePath></ComparisonSettingsItem>" +
                "<ComparisonSettingsItem><Name>Broken</Name><CompareGrid>abc</CompareGrid></ComparisonSettingsItem>" +
                "</ComparisonSettings>"));

            // The three built-in presets and the readable saved one; a blank save path falls back to the given folder.
            Assert.Equal(4, manager.Presets.Count);
            Assert.DoesNotContain(manager.Presets, p => p.Name == "Broken");
            Assert.Equal("Mine", manager.Active.Name);
            Assert.Equal(150, manager.Active.Dpi);
            // The single-space path counts as blank and is replaced by "/out".
            Assert.Equal("/out", manager.Active.CustomSavePath);

            // SaveUserSettings writes only the inner elements. The test adds the enclosing
            // ComparisonSettings element so the output parses like the input.
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
            {
                writer.WriteStartElement("ComparisonSettings");
                manager.SaveUserSettings(writer);
                writer.WriteEndElement();
            }
            // A different fallback folder shows that "/out" is now read from the saved XML rather
            // than filled in again.
            var again = new ComparisonSettingsManager(new Preferences(), "/elsewhere");
            again.LoadUserSettings(XElement.Parse(text.ToString()));
            Assert.Equal("Mine", again.Active.Name);
            Assert.Equal(150, again.Active.Dpi);
            // a fractional markup width comes back as it was saved
            Assert.Equal(1.5f, again.Active.MarkupWidth);
            Assert.Equal("/out", again.Active.CustomSavePath);
            // Preset names and their order, built-ins included, survive the round trip.
            Assert.Equal(manager.Presets.Select(p => p.Name), again.Presets.Select(p => p.Name));
        }
    }
}
