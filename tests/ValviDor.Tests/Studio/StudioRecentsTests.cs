/*
 * Checks the recent sessions and projects that the Studio home panel shows in its outline view,
 * and how a legacy command reply is judged an error. FindOutline walks a view tree, passing
 * through a scroll view's document view, to find the first outline view. MenuFactory answers the
 * three menu calls of ICoreClassFactory with native menu objects. The first test installs it in
 * Redline.Factory only while the panel is built and restores the earlier value afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Mirilix.Framework;
using System.Linq;
using AppKit;
using Mac.Common;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Client.Utilities;
using Xunit;

namespace ValviDor.Tests.Studio
{
    public class StudioRecentsTests
    {
        /// <summary>
        /// The search is depth first: an outline view is returned as it is, a scroll view is
        /// searched through its document view, and any other view is searched through its subviews
        /// in order. The result is null when no outline view is found.
        /// </summary>
        static NSOutlineView FindOutline(NSView pView)
        {
            if (pView is NSOutlineView outline) return outline;
            if (pView is NSScrollView scroll && scroll.DocumentView is NSView document) return FindOutline(document);
            return pView.Subviews.Select(FindOutline).FirstOrDefault(o => o != null);
        }

        public class MenuFactory : DispatchProxy
        {
            /// <summary>
            /// Arguments are mapped by position. For GetMenuItem the third argument is the shortcut
            /// and the fourth the handler, and they are swapped for the NativeMenuItem constructor.
            /// Any other call throws, so an unexpected use shows up as a test failure.
            /// </summary>
            protected override object Invoke(MethodInfo pMethod, object[] pArgs) => pMethod.Name switch
            {
                "GetMenuWindow" => new NativeMenu((string)pArgs[0]),
                "GetMenuSeparator" => new NativeMenuSeparator(),
                "GetMenuItem" => new NativeMenuItem((string)pArgs[0], (string)pArgs[1], (EventHandler)pArgs[3], (Mirilix.PDF.IKeyboardShortCut)pArgs[2]),
                _ => throw new NotSupportedException(pMethod.Name)
            };
        }

        [Fact]
        public void HomePanelListsRecentSessionsAndProjectsSkippingUnknownProjectSessions()
        {
            // The header cells' sort drop-downs take their menus from the program's factory.
            var factory = Redline.Factory;
            // An existing factory is kept; the proxy is installed only when none is set.
            Redline.Factory = factory ?? DispatchProxy.Create<ICoreClassFactory, MenuFactory>();
            // The finally block restores the earlier factory, even when that was null, so other
            // tests see it unchanged.
            try { ListsRecents(); } finally { Redline.Factory = factory; }
        }

        void ListsRecents()
        {
            var recents = new StudioViewModel(null).RecentsViewModel;
            var view = new LoggedInView(recents);
            var outline = FindOutline(view);
            var source = (OutlineDataSource)outline.DataSource;

            recents.MySessionList = new[] { new StudioSessionInfo(new StudioItemId("S-1"), "Review") };
            var project = new StudioProjectInfo(new StudioProjectId(null, "P-7"), "Tower");
            project.Sessions.Add(new ProjectSessionInfo { PublicID = "S-1" });
            // S-404 matches no session in MySessionList, so the project should list only S-1
            // beneath it.
            project.Sessions.Add(new ProjectSessionInfo { PublicID = "S-404" });
            recents.MyProjectList = new[] { project };

            // Nodes are reached by position. The first root's first child holds the session rows,
            // and the second root's first child holds the project row.
            var mySessions = ((OutlineNode)source.GetChild(outline, 0, null)).Children[0];
            Assert.Equal("Review", ((SessionCell)mySessions.Children.Single().View).Session.Name);
            var projectNode = ((OutlineNode)source.GetChild(outline, 1, null)).Children[0].Children.Single();
            Assert.Same(project, ((ProjectCell)projectNode.View).Project);
            Assert.Equal("S-1", ((SessionCell)projectNode.Children.Single().View).Session.Id.Value);
        }

        [Fact]
        public void LegacyReplyIsAnErrorWhenMissingOrCarryingACode()
        {
            // A null reply counts as an error, and the test expects code 99997 for it.
            Assert.True(CCommands.IsError(null, out int code, out string message));
            Assert.Equal(99997, code);

            var reply = new Dictionary<string, string> { { CCommands.KEY_ERROR_CODE, "12" }, { CCommands.KEY_ERROR, "denied" } };
            Assert.True(CCommands.IsError(reply, out code, out message));
            // Both the code and the message are read from the reply, with the code parsed from its
            // text.
            Assert.Equal((12, "denied"), (code, message));

            // Error text without a code is not treated as an error.
            Assert.False(CCommands.IsError(new Dictionary<string, string> { { CCommands.KEY_ERROR, "only text" } }, out code, out message));
        }
    }
}
