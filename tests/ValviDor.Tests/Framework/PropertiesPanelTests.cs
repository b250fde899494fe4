using Mirilix.PDF.User.Preferences;
using PlatformCommon.Preferences;
using Xunit;

namespace ValviDor.Tests.Framework
{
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
        }
    }
}
