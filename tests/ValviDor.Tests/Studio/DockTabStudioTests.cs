using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AppKit;
using Mac.Common;
using Mac.Common.Dock;
using Mac.Common.ToolStrip;
using Mac.Common.Windows.View;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.Utilities;
using StudioServer;
using ValviDor.Tests.Launch;
using ValviDor.ViewModel.Core.Studio;
using Xunit;
using static ValviDor.Tests.Jobs.BookmarkJobTests;
using static ValviDor.Tests.Studio.StudioSignInTests;

namespace ValviDor.Tests.Studio
{
    [Collection("Launched")]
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

        /// <summary>Ann owns Site, with her session Review in it, and has joined Bob's Tower. Signed in before the Studio
        /// panel is first shown, she shows it and finds both projects listed (Review under Site) and Review in the session
        /// list; a click on Tower shows its dashboard with its files, a click on Review joins it. Signed out, a click on a link in a
        /// PDF to Tower's Plans/A101.pdf signs her in first, then opens the file and shows the panel.</summary>
        [Fact]
        public void ThePanelListsTheUsersProjectsAndSessionsAndOpensThem()
        {
            const string server = "studio.test", ann = "ann@studio.test";
            var host = StudioServerHost.StartAsync(0, ann + ":secret:Ann", "bob@studio.test:secret:Bob").GetAwaiter().GetResult();
            string site = host.AddProject(ann, "Site"), tower = host.AddProject("bob@studio.test", "Tower");
            host.AddProjectFile(tower, "Plans/A101.pdf", File.ReadAllBytes(Launched.WritePdf("A101.pdf", 1)));
            string review = host.AddSession(ann, "Review", site);
            string before = Environment.GetEnvironmentVariable(StudioEndpoint.ServerSetting);
            Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, host.Address);
            Launched.Start();
            var studio = Launched.OnMain(() => Launched.Core.StudioViewModel);
            StudioDashboardTab dashboard = null;
            Mirilix.PDF.Document linking = null, file = null;
            try
            {
                AuthenticatedConnection.SignIn(new StudioEndpoint(server), ann, "secret").GetAwaiter().GetResult()
                    .OpenProject(new StudioProjectId(new StudioEndpoint(server), tower)).GetAwaiter().GetResult();
                // she is signed in before the panel is first shown (the sign-in dialog would show it first), as in a new
                // launch: the panel an earlier test built is forgotten (the launch fixture keeps the process's dock tabs);
                // then View > Tabs > Studio shows it
                Launched.OnMain(() => studio.SignIn(server, ann, "secret")).GetAwaiter().GetResult();
                Launched.OnMain(() => typeof(ADockTabs.DockTabItem).GetField("m_oDockTab", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(Mirilix.Framework.Redline.Core.DockTabs.OfType<ADockTabs.DockTabItem>().Single(t => t.Key == StudioDockTab.DOCK_TAB_KEY), null));
                Assert.True(Launched.Menu("View > Tabs > Studio"));

                var panel = Launched.OnMain(() => (StudioDockTab)Mirilix.Framework.Redline.Core.DockTabs[StudioDockTab.DOCK_TAB_KEY]);
                var outline = Launched.OnMain(() => Views<StudioTabOutlineView>(panel.View).Single());
                // the Sessions and Projects buttons, clicked at their place in the panel's tool strip, show the session list
                // and the project list
                var projects = Launched.OnMain(() => Views<ToolStripButton>(panel.View).Single(b => b.ToolTip == Mirilix.Core.Localization.Properties.Resources.StrProjects));
                var sessions = Launched.OnMain(() => Views<ToolStripButton>(panel.View).Single(b => b.ToolTip == Mirilix.Core.Localization.Properties.Resources.StrSessions));
                Assert.True(Launched.OnMain(() => projects.Enabled));
                Func<string[]> rows = () => Launched.OnMain(() => Enumerable.Range(0, (int)outline.RowCount).Select(i => ((OutlineNode)outline.ItemAtRow(i)).View)
                    .Select(v => (v as ProjectItemCell)?.ViewModel.Name ?? (v as SessionItemCell)?.ViewModel.Name).ToArray());
                Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(sessions));
                Wait(() => rows().SequenceEqual(new[] { null, "Review" }));
                Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(projects));
                Wait(() => rows().Skip(1).OrderBy(n => n).SequenceEqual(new[] { "Site", "Tower" }));
                // the disclosure of Site shows its session
                int siteRow = Array.IndexOf(rows(), "Site");
                Launched.OnMain(() => outline.ExpandItem(outline.ItemAtRow(siteRow)));
                Assert.Equal("Review", rows()[siteRow + 1]);

                ClickRow(outline, Array.IndexOf(rows(), "Tower"));
                var manager = Launched.OnMain(() => Launched.Core.ActiveViewManager);
                Wait(() => (dashboard = Launched.OnMain(() => manager.ActiveTab as StudioDashboardTab)) != null);
                Assert.Equal("Tower", dashboard.ViewModel.ProjectViewModel.ProjectTitle);
                Wait(() => dashboard.ViewModel.Documents.Explorer.Items?.Select(i => i.Name).SequenceEqual(new[] { "Plans" }) == true);

                // the Sessions button shows the session list, where a click on Review joins it
                Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(sessions));
                Wait(() => rows().SequenceEqual(new[] { null, "Review" }));
                ClickRow(outline, 1);
                Wait(() => Launched.OnMain(() => studio.SessionViewModel.Session?.ID) == review);
                // and the panel shows it
                Assert.Single(Launched.OnMain(() => Views<SessionView>(panel.View).ToList()));

                // the panel's drop-down, where Sign Out is picked; then the sign-in view's server button, clicked, shows its
                // menu, where Manage Servers… is picked
                NSApplication.QueueAnswers(Mirilix.Core.Localization.Properties.Resources.StrSignOut);
                Launched.OnMain(() => Views<ToolStripButtonDropDown>(panel.View).Single(b => b.Title == panel.Text)
                    .MouseDown(NSEvent.MouseEvent(NSEventType.LeftMouseDown, default, 0, 0, 0, null, 0, 1, 1)));
                Wait(() => !Launched.OnMain(() => Launched.Core.StudioTabViewModel.IsLoggedIn));
                NSApplication.QueueAnswers(Mirilix.Core.Localization.Properties.Resources.StrManageServersDot3X);
                var manage = Modal<ManageServersDialog>(() => Jobs.KeyboardShortcutJobTests.ClickIn(Views<IconHalfButton>(panel.View).Single()));
                Launched.OnMain(() => manage.CancelPressed());

                // signed out, a click on a link in a PDF to Tower's Plans/A101.pdf asks her to sign in; then the file opens
                // and the panel is shown, its Projects button enabled
                linking = Launched.Open(Launched.WritePdf("studio-link.pdf", 1));
                Launched.OnMain(() =>
                {
                    var link = (AnnotationHyperlink)linking.DocCatalog.Pages[0].Annotations.Add(AnnotationTypeEnu.Hyperlink);
                    link.RectangleF = new BBRectangleF(100, 100, 160, 60);
                    var goToR = (ActionGoToR)AAction.CreateAction(linking, AAction.ActionTypeEnu.GoToR);
                    goToR.FileName = "studio://" + server + "/" + tower + "/Plans/A101.pdf";
                    link.ActionClick = goToR;
                    link.Rebuild();
                });
                // (clicked just above the link's lower edge: beside the panel the page shows at a 55th of its size, so the
                // whole screen point the mouse is at lies up to 55 points above the point aimed at)
                var login = Modal<StudioLoginDialog>(() => Jobs.Canvas.Click(180, 102));
                Launched.OnMain(() => { Views<NSComboBox>(login.ContentView).Single().StringValue = server; login.EmailTextField.StringValue = ann; });
                SignIn(login, "secret");
                Wait(() => (file = Launched.OnMain(() => Launched.Core.ActiveDocument))?.DMSDocument is ProjectDocumentSource);
                Assert.Equal("/Plans/A101.pdf", file.DMSDocument.RemoteFilePath);
                Assert.True(Launched.OnMain(() => panel.IsActive));
                Assert.True(Launched.OnMain(() => Views<ToolStripButton>(panel.View).Single(b => b.ToolTip == Mirilix.Core.Localization.Properties.Resources.StrProjects).Enabled));
                // signed in again, a click on Tower's row shows its open dashboard's tab again, no second one
                int tabs = Launched.OnMain(() => manager.DocumentTabs.Count());
                Launched.OnMain(() => Jobs.KeyboardShortcutJobTests.ClickIn(projects));
                Wait(() => rows().Contains("Tower"));
                ClickRow(outline, Array.IndexOf(rows(), "Tower"));
                Wait(() => Launched.OnMain(() => manager.ActiveTab) is StudioDashboardTab);
                Assert.Same(dashboard, Launched.OnMain(() => manager.ActiveTab));
                Assert.Equal(tabs, Launched.OnMain(() => manager.DocumentTabs.Count()));
            }
            finally
            {
                foreach (var open in new[] { file, linking }.Where(d => d != null))
                {
                    Launched.OnMain(() => { open.IsDirty = false; Launched.Core.ActivateDocument(open); });
                    Launched.Menu("File > Close");
                }
                if (dashboard != null)
                    Launched.OnMain(() => dashboard.ViewManager.RemoveDocumentTab(dashboard));
                if (Launched.OnMain(() => studio.SessionViewModel.Session) != null)
                    Launched.OnMain(() => studio.SessionViewModel.LeaveSessionCommand.ExecuteAsync(null)).GetAwaiter().GetResult();
                Launched.OnMain(() => studio.SignOut(true));
                Environment.SetEnvironmentVariable(StudioEndpoint.ServerSetting, before);
            }
        }
    }
}
