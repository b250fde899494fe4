/*
 * Toolbar actions that switch a drawing tab to the next, previous, first or last sheet of its
 * sheet collection. Each subclass only picks the target sheet in NavigateTo. The base class uses
 * that one method both for Enabled, which is true whenever it returns a sheet, and for Navigate.
 * Navigate opens the chosen sheet as a new remote document and, once it is open, puts the new tab
 * where the old one was and removes the old tab.
 */
using Mirilix.Core.Application.Extension.Studio;
using Mirilix.Core.Application.StudioRemote.Drawings;
using Mirilix.Types.Core.Enums;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Localization.Properties;
using Mirilix.Framework.Views;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF.UI.UI.Base.Actions.Base;
using Mirilix.Studio.Services.FilingCabinet;
using Mac.Common.Application;
using Mac.Common.UI.View;
using Mac.Common.Windows.View;
using System;
using System.Linq;
using Mirilix.PDF.UI.User;

namespace Mac.Common
{
    public abstract class ASheetNavigationFeature : DocumentContextFeature
    {
        public ASheetNavigationFeature(string pKey, ThemedIcon pIcon, string pDisplayString, Func<IDocumentContext> pActiveContextGetter = null, FeatureGroups pGroup = FeatureGroups.General)
        : base(pKey, pIcon, pDisplayString, pActiveContextGetter, pGroup)
        {
            // Every subclass shares this handler and differs only in NavigateTo.
            Handler = Navigate;
        }

        protected abstract DrawingSheetVersionInfo NavigateTo();

        private async void Navigate(object sender, EventArgs e)
        {
            // Only documents backed by a drawing remote are handled; any other context does
            // nothing.
            var context = _activeContextGetter();
            if (context?.Document?.RemoteDocument is DrawingRemoteDocument current)
            {
                PDFDocumentTab associatedTab = null;
                // View managers are searched in order, and the search stops at the first tab whose
                // drawing shares the current sheet collection.
                foreach (var viewManager in AApplicationMac.Core.DocumentViewManager.ViewManagers)
                {
                    associatedTab = viewManager.DocumentTabs.OfType<PDFDocumentTab>().FirstOrDefault(t => current.HasSameCollection(t.Document.RemoteDocument as DrawingRemoteDocument));
                    if (associatedTab != null)
                        break;
                }
                // The target is worked out again at click time from the current context.
                var drawing = NavigateTo();
                if (drawing != null)
                {
                    // The new remote reuses the current document's collection, sheet collection
                    // and project view model, so the sheet stays in the same set.
                    var nextDrawRemote = new DrawingRemoteDocument(context.Document.Documents, drawing, current.SheetCollection, current.ProjectViewModel);
                    try
                    {
                        await nextDrawRemote.OpenDocument(true);
                        // The tabs are swapped only when the open reports the Open status; any
                        // other status leaves the tabs as they are.
                        if (nextDrawRemote.OpenStatus == Mirilix.Studio.Client.SDK.Sessions.OpenStatusEnum.Open)
                        {
                            var manager = associatedTab.ViewManager;
                            // Puts the new document's tab at the old tab's index, then removes the
                            // old tab without prompting, and leaves the old document itself in
                            // place.
                            manager.MoveTab(manager.DocumentTabs.ToList().IndexOf(associatedTab), manager.GetTab(nextDrawRemote.Document));
                            manager.RemoveDocumentTab(associatedTab, suppressPrompt: true, removeDocument: false);
                        }
                    }
                    catch (Exception)
                    {
                        //Just fail, no need to inform the user.
                    }
                }
            }
        }

        /// <summary>
        /// NavigateTo runs on every query, so availability follows the current sheet position.
        /// </summary>
        public override bool Enabled => NavigateTo() != null;
    }

    public class NextSheetFeature : ASheetNavigationFeature
    {
        public NextSheetFeature(Func<IDocumentContext> pActiveContextGetter = null)
        : base("View.SheetNext",
               new ThemedIcon(ResourcesMac.IconNextPage_Dark, ResourcesMac.IconNextPage_Light),
               "Next Sheet",
               pActiveContextGetter,
               FeatureGroups.SheetNavigation)
        {
            
        }

        protected override DrawingSheetVersionInfo NavigateTo()
        {
            if (_activeContextGetter()?.Document?.RemoteDocument is DrawingRemoteDocument remote)
            {
                // A null NextSheet disables the feature.
                return remote.NextSheet;
            }
            return null;
        }
    }
    
    public class PreviousSheetFeature : ASheetNavigationFeature
    {
        public PreviousSheetFeature(Func<IDocumentContext> pActiveContextGetter = null)
        : base("View.SheetPrevious",
               new ThemedIcon(ResourcesMac.IconPreviousPage_Dark, ResourcesMac.IconPreviousPage_Light),
               "Previous Sheet",
               pActiveContextGetter,
               FeatureGroups.SheetNavigation)
        {
            
        }

        protected override DrawingSheetVersionInfo NavigateTo()
        {
            if (_activeContextGetter()?.Document?.RemoteDocument is DrawingRemoteDocument remote)
            {
                // A null PreviousSheet disables the feature.
                return remote.PreviousSheet;
            }
            return null;
        }
    }
    
    public class FirstSheetFeature : ASheetNavigationFeature
    {
        public FirstSheetFeature(Func<IDocumentContext> pActiveContextGetter = null)
        : base("View.SheetFirst",
               new ThemedIcon(ResourcesMac.IconFirstPage_Dark, ResourcesMac.IconFirstPage_Light),
               "First Sheet",
               pActiveContextGetter,
               FeatureGroups.SheetNavigation)
        {
            
        }

        protected override DrawingSheetVersionInfo NavigateTo()
        {
            // A single sheet, or already being at index 0, gives null. For example, with 5 sheets
            // at index 3 this returns the first sheet.
            if ((_activeContextGetter()?.Document?.RemoteDocument as DrawingRemoteDocument) is { } remote
                && remote.SheetCollection.Count > 1
                && remote.SheetIndex != 0)
            {
                return remote.SheetCollection.First();
            }
            return null;
        }
    }
    
    public class LastSheetFeature : ASheetNavigationFeature
    {
        public LastSheetFeature(Func<IDocumentContext> pActiveContextGetter = null)
            : base("View.SheetLast",
                   new ThemedIcon(ResourcesMac.IconLastPage_Dark, ResourcesMac.IconLastPage_Light),
                   "Last Sheet",
                   pActiveContextGetter,
                   FeatureGroups.SheetNavigation)
        {
            
        }

        protected override DrawingSheetVersionInfo NavigateTo()
        {
            // For example, with 5 sheets at index 4 this gives null, and at index 2 it returns the
            // last sheet.
            if ((_activeContextGetter()?.Document?.RemoteDocument as DrawingRemoteDocument) is { } remote
                && remote.SheetCollection.Count > 1
                && remote.SheetIndex != remote.SheetCollection.Count - 1)
            {
                return remote.SheetCollection.Last();
            }
            return null;
        }
    }
}
