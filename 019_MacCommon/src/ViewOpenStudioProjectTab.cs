/*
 * Toolbar and menu action that opens the Studio dashboard of the project the active document
 * belongs to. The handler works out the project id and looks up its view model. ShowDashboard then
 * reuses or creates a dashboard tab, brings its window forward, and selects the drawings page for
 * drawing documents or the documents page otherwise. The action is enabled and visible only for
 * project documents or drawing documents.
 */
using AppKit;
using Mirilix.Core.Application.Extension.Studio;
using Mirilix.Core.Application.StudioRemote.Drawings;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization.Properties;
using Mirilix.PDF.Framework.User;
using Mirilix.MacCommon.Properties;
using ValviDor.ViewModel.Core.Studio.Interfaces;
using Mirilix.Types.Core.Enums;
using Mac.Common.Application;
using Mac.Common.User;
using Mac.Common.Windows.View;
using System;
using System.Linq;
using Mirilix.PDF.UI.User;

namespace Mac.Common
{
    /// <summary>
    /// Feature that opens the Studio tab/page of the project the current document belongs to
    /// </summary>
    public class ViewOpenStudioProjectTab : Feature
    {
        public ViewOpenStudioProjectTab() : base("View.OpenStudioProjectTab",
                                                 new ThemedIcon(ResourcesMac.IconUnsplit_Dark, ResourcesMac.IconUnsplit_Light, ResourcesMac.IconUnsplit_Menu),
                                                 Resources.StrFeatureOpenStudioProjectTab,
                                                 null,
                                                 FeatureToolbarType.Action,
                                                 FeatureGroups.File)
        {
        }

        protected override void FeatureHandler(object sender, EventArgs e)
        {
            // Decides which dashboard page opens: drawings for a drawing remote, documents for
            // anything else.
            var isDrawing = AApplicationMac.Core.ActiveDocument?.RemoteDocument is DrawingRemoteDocument;
            // The project document's ProjectId is used first, then the drawing's ProjectDisplayId.
            var projectIdString = (AApplicationMac.Core.ActiveDocument.DMSDocument as ProjectDocumentSource)?.ProjectId
                ?? (AApplicationMac.Core.ActiveDocument.RemoteDocument as DrawingRemoteDocument).ProjectDisplayId;
            // The id string is the key into the active projects.
            var viewModel = AApplicationMac.Core.StudioViewModel.ActiveProjects[projectIdString];
            ShowDashboard(viewModel, isDrawing);
        }

        /// <summary>
        /// Shows the project's dashboard, on its drawings page or its documents page (the Studio
        /// panel opens a project so).
        /// </summary>
        public static void ShowDashboard(StudioProjectViewModel viewModel, bool isDrawing)
        {
            // Any existing dashboard tab for the same project view model, in any view manager, is
            // reused. A new tab is added to the active view manager only when none exists.
            var tab = AApplicationMac.Core.DocumentViewManager.ViewManagers
                                     .SelectMany(vm => vm.DocumentTabs)
                                     .OfType<StudioDashboardTab>()
                                     .FirstOrDefault(t => t.ViewModel.ProjectViewModel == viewModel) ??
                      AApplicationMac.Core.ActiveViewManager.AddStudioDashboardTab(viewModel);

            // Activates the tab's view manager first, then orders its window front, then selects
            // the page.
            AApplicationMac.Core.DocumentViewManager.DoActivate(tab.ViewManager);
            AApplicationMac.Core.ActiveViewManager.View.Window.MakeKeyAndOrderFront(tab.ViewManager.View);
            // The cast gives both branches of the conditional a common type.
            AApplicationMac.Core.ActiveViewManager.ActivateStudioDashboardTab(tab, isDrawing ? (ITabItemViewModel) tab.ViewModel.Drawings : tab.ViewModel.Documents);
        }

        /// <summary>
        /// Enabled and Visible use the same test, so the action is hidden instead of shown
        /// disabled.
        /// </summary>
        public override bool Enabled => AApplicationMac.Core.ActiveDocument?.DMSDocument is ProjectDocumentSource || AApplicationMac.Core.ActiveDocument?.RemoteDocument is DrawingRemoteDocument;
        public override bool Visible => AApplicationMac.Core.ActiveDocument?.DMSDocument is ProjectDocumentSource || AApplicationMac.Core.ActiveDocument?.RemoteDocument is DrawingRemoteDocument;
    }
}
