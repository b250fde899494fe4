using System.Linq;
using AppKit;
using Mirilix.PDF.User.Preferences;
using PlatformCommon.Preferences;
using ValviDor.Tests.Launch;
using Xunit;

namespace ValviDor.Tests.Framework
{
    [Collection("Launched")]
    public class PropertiesPanelTests
    {
        [Fact]
        public void PreferencesDialogGetsEachPanelSortedByNameWithAPreferenceModelToBuild()
        {
            var viewModel = new PreferencesViewModel();
            viewModel.AddEntity(StartupPreferencesEntity.KEY, new StartupPreferencesEntity());
            viewModel.AddEntity(MarkupPreferencesEntity.KEY, new MarkupPreferencesEntity());

            var entities = viewModel.GetPreferenceEntities();
            Assert.Equal(new[] { MarkupPreferencesEntity.KEY, StartupPreferencesEntity.KEY },
                entities.ConvertAll(e => e.Name));
            // The dialog builds a panel only for an entity whose model is a preference model.
            Assert.All(entities, e => Assert.IsAssignableFrom<IPreferenceModel>(e.ViewModel.Model));

            Assert.Same(entities[1], viewModel.GetEntity(StartupPreferencesEntity.KEY.ToUpperInvariant()));
            Assert.Null(viewModel.GetEntity("Camera"));
            Assert.Throws<System.ArgumentException>(() =>
                viewModel.AddEntity(StartupPreferencesEntity.KEY, new StartupPreferencesEntity()));

            // In the program, ValviDor > Preferences… lists the categories; a click on the name of the last one selects
            // its row and shows its panel.
            Launched.Start();
            string[] before = null, after = null;
            nint selected = -1;
            NSApplication.QueueModalAnswer(w =>
            {
                var table = ((global::Mac.Common.PreferencesDialog)w).PreferenceTable.TableView;
                before = Labels(w.ContentView);
                Jobs.KeyboardShortcutJobTests.ClickIn(table.GetView(0, table.RowCount - 1, false));
                selected = table.SelectedRow;
                after = Labels(w.ContentView);
                w.PerformClose(null);
            });
            Assert.True(Launched.Menu("ValviDor > Preferences…"));
            Assert.Equal(Launched.OnMain(() => Mirilix.Framework.Redline.Factory.PreferencesFactory.PreferencesViewModel.GetPreferenceEntities().Count) - 1, selected);
            Assert.NotEqual(before, after);
        }

        // A tool strip has a button for each command item only; loading it shows each toggle command's state on its own
        // button, past an item that is no command.
        [Fact]
        public void ToolStripLoadsEachToggleOnItsOwnButton()
        {
            var model = new StyleModel { Bold = new VeldaTix.ReactorToggleCommand(o => true, () => true) };
            var strip = new global::Mac.Common.Dock.Properties.PanelToolStripControl(new global::Mac.Common.Dock.Properties.PanelControl.PanelControlSettings
                { Model = model, Items = typeof(StyleModel).GetProperties().ToList() });
            strip.Load();
            Assert.True(((global::Mac.Common.ToolStrip.ToolStripButton)Assert.Single(strip.ToolStrip.Items)).Toggled);
        }

        // A file saved with a custom property 'Phase', opened with nothing selected: the Properties tab lists it in its
        // custom properties table; 'Job' typed over its name (clicked into, erased with Backspace, then Return) renames
        // it, so the document, and the file saved, hold its value under 'Job' only.
        [Fact]
        public void CustomPropertyRenamedInItsTableIsKeptUnderTheNewNameOnly()
        {
            Launched.Start();
            var doc = Launched.Open(Launched.WritePdf("custom-" + System.Guid.NewGuid().ToString("N") + ".pdf", 1));
            Launched.OnMain(() => { doc.DocumentInfo.SetCustomInfo("Phase", "Tower"); doc.Save(); Mirilix.Framework.Redline.Core.Documents.Close(doc, false); });
            doc = Launched.Open(doc.FullFileName);
            Assert.True(Launched.Menu("View > Tabs > Properties"));
            Launched.Settle();
            var name = Launched.OnMain(() => (NSTextField)Markups.MarkupJobTests.Descendants(((global::Mac.Common.Dock.Properties.PropertiesTab)Mirilix.Framework.Redline.Core.DockTabs["Properties"]).PanelHost)
                .OfType<global::Mac.Common.Dock.Properties.PanelTableControl>().SelectMany(Markups.MarkupJobTests.Descendants).OfType<NSTableView>().Single().GetView(0, 0, true));
            Assert.Equal("Phase", Launched.OnMain(() => name.StringValue));
            Launched.OnMain(() =>
            {
                Jobs.KeyboardShortcutJobTests.ClickIn(name);
                Jobs.KeyboardShortcutJobTests.Type("\b\b\b\b\bJob\r");
            });
            Assert.Equal(new[] { "Job=Tower" }, Launched.OnMain(() => doc.DocumentInfo.GetCustomInfo().Select(kv => kv.Key + "=" + kv.Value).ToArray()));
            Launched.OnMain(() => { doc.Save(); Mirilix.Framework.Redline.Core.Documents.Close(doc, false); });
            var saved = new Mirilix.PDF.Documents(null).Open(doc.FullFileName, true, out _);
            Assert.Equal(new[] { "Job=Tower" }, saved.DocumentInfo.GetCustomInfo().Select(kv => kv.Key + "=" + kv.Value).ToArray());
        }

        class StyleModel : Mirilix.View.Panels.IModel
        {
            public string Name { get; set; }
            [SelleTro.Attributes.Command(ButtonType = SelleTro.Attributes.CommandAttribute.CommandButtonType.Toggle, DisplayText = "Bold")]
            public VeldaTix.IReactorToggleCommand Bold { get; set; }
        }

        /// <summary>The texts of the labels and fields in the view.</summary>
        static string[] Labels(NSView pView) =>
            (pView is NSTextField field ? new[] { field.StringValue } : new string[0]).Concat(pView.Subviews.SelectMany(Labels)).ToArray();
    }
}
