using Mirilix.Core.Application.ViewModels.Studio;
using ValviDor.ViewModel.Core.Studio;
using Xunit;

namespace ValviDor.Tests.Studio
{
    public class DockTabStudioTests
    {
        [Fact]
        public void SignedOutTabStaysOfflineWithNoListsAndMarksTheChosenSort()
        {
            var oTab = new DockTabStudioViewModel(new StudioViewModel(new StudioDescriptor()));

            // No sign-in dialog and no server here: signing in leaves the tab signed out.
            oTab.LoginCommand.Execute(null);
            oTab.ToggleOnlineModeCommand.Execute(null);
            Assert.False(oTab.IsLoggedIn);
            Assert.False(oTab.IsOnline);
            Assert.False(oTab.LogoutCommand.CanExecute(null));
            Assert.Null(oTab.ProjectList);

            Assert.NotEmpty(oTab.ProjectSortByDateIcon);
            oTab.SortProjectsByNameCommand.Execute(null);
            Assert.NotEmpty(oTab.ProjectSortByNameIcon);
            Assert.Empty(oTab.ProjectSortByDateIcon);
            Assert.NotEmpty(oTab.SessionSortByDateIcon);
        }
    }
}
