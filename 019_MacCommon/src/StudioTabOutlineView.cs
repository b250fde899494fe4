/*
 * Hosts the studio tab's outline of projects and sessions and turns clicks on rows into view-model
 * commands. A left click selects the row under the pointer and opens the project there. On a
 * session row it opens the session only when the view model is not busy, then clears the
 * selection. A right click on a project or session row returns a context menu built fresh for that
 * row. The _shouldDeferMenu flag links MenuForEvent and RightMouseDown: once a row menu has been
 * produced, the next right-down is queued again behind a synthetic mouse-move before it reaches
 * the base handling.
 */
using AppKit;
using PlatformCommon;
using Foundation;
using Mirilix.Core.Localization.Properties;
using Mirilix.Framework.Menu;
using ValviDor.ViewModel.Core.Studio;
using CoreGraphics;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.MacCommon.Properties;

namespace Mac.Common
{
    public class StudioTabOutlineView : NSOutlineView
    {
        private readonly DockTabStudioViewModel _tabViewModel;
        /// <summary>
        /// Dark and light variants of the delete icon; the image path is requested each time the
        /// project menu is built.
        /// </summary>
        private readonly ThemedIcon _iconDelete = new ThemedIcon(ResourcesMac.EditDeleteDark, ResourcesMac.EditDeleteLight);
        /// <summary>
        /// Set when MenuForEvent returns a row menu; cleared by the next RightMouseDown, or when
        /// the row holds some other cell.
        /// </summary>
        private bool _shouldDeferMenu;

        public StudioTabOutlineView(DockTabStudioViewModel pTabViewModel)
        {
            _tabViewModel = pTabViewModel;
        }

        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            // Window coordinates are converted into this view's space before the row is
            // hit-tested; a row with no OutlineNode falls through to the base menu.
            CGPoint convertedPoint = ConvertPointFromView(theEvent.LocationInWindow, null);
            var row = GetRow(convertedPoint);
            OutlineNode item;
            if ((item = ItemAtRow(row) as OutlineNode) != null)
            {
                _shouldDeferMenu = true;
                var cell = item.View;
                switch (cell)
                {
                    case ProjectItemCell projectCell:
                        SelectRow(row, false); // show user something's gonna happen on this row
                        return GetContextMenu(projectCell);
                    case SessionItemCell sessionCell:
                        SelectRow(row, false); // show user something's gonna happen on this row
                        return GetContextMenu(sessionCell);
                }
                // Rows that hold other cell types clear the flag and get the default menu.
                _shouldDeferMenu = false;
            }
            return base.MenuForEvent(theEvent);
        }

        private NSMenu GetContextMenu(ProjectItemCell pCell)
        {
            DockTabStudioItemProjectViewModel project = pCell.ViewModel;
            IMenuWindow window = Redline.Factory.GetContextMenu();
            // Each action captures this row's view model, so the command acts on the clicked item
            // even if the selection changes before it runs.
            IMenuItem openMenuItem = new NativeMenuItem(Resources.StrOpenProject, null, (a, b) => _tabViewModel.ProjectItemOpenCommand.Execute(project));
            IMenuItem copyProjectIdMenuItem = new NativeMenuItem(Resources.StrCopyProjectID, null, (a, b) => _tabViewModel.CopyProjectIdCommand.Execute(project));
            IMenuItem forgetMenuItem = new NativeMenuItem(Resources.StrRemoveFromList, null, (a, b) => _tabViewModel.ForgetProjectCommand.Execute(project));
            IMenuItem manageNotificationsMenuItem = new NativeMenuItem(Resources.StrManageNotifications, null, (a, b) => _tabViewModel.ManageNotificationsCommand.Execute(project));
            // Enabled state comes from CanExecute when the menu is built; since the menu is
            // rebuilt on each right click, it reflects the state at that moment.
            IMenuItem deleteMenuItem = new NativeMenuItem(Resources.StrDelete, _iconDelete.GetImagePath(), (a, b) => _tabViewModel.DeleteProjectCommand.Execute(project))
            {
                Enabled = _tabViewModel.DeleteProjectCommand.CanExecute(project)
            };
            // Owner email and creation time appear as disabled information rows, not actions.
            IMenuItem creatorMenuItem = new NativeMenuItem(project.OwnerEmail, "", null, (string)null) { Enabled = false };
            IMenuItem creationMenuItem = new NativeMenuItem(project.CreationTime.ToString(), "", null, (string)null) { Enabled = false };

            window.BBMenu.AddMenuItem(openMenuItem);
            window.BBMenu.AddMenuItem(copyProjectIdMenuItem);
            window.BBMenu.AddMenuItem(forgetMenuItem);
            window.BBMenu.AddMenuItem(manageNotificationsMenuItem);
            window.BBMenu.AddMenuItem(deleteMenuItem);
            window.BBMenu.AddMenuItem(new MenuSeparator());
            window.BBMenu.AddMenuItem(creatorMenuItem);
            window.BBMenu.AddMenuItem(creationMenuItem);

            // Yields null when the factory's menu is not a NativeMenu, and then no context menu is
            // shown.
            return (window.BBMenu as NativeMenu)?.Menu;
        }

        private NSMenu GetContextMenu(SessionItemCell pSessionCell)
        {
            DockTabStudioItemSessionViewModel session = pSessionCell.ViewModel;
            IMenuWindow window = Redline.Factory.GetContextMenu();
            IMenuItem openMenuItem = new NativeMenuItem(Resources.StrOpenSession, null, (a, b) => _tabViewModel.SessionItemOpenCommand.Execute(session));
            IMenuItem copySessionIdMenuItem = new NativeMenuItem(Resources.StrCopySessionID, null, (a, b) => _tabViewModel.CopySessionIdCommand.Execute(session));
            // Copying an invite and finalizing are greyed out when their commands report they
            // can't run for this session.
            IMenuItem copySessionInviteMenuItem = new NativeMenuItem(Resources.StrCopySessionInvite, null, (a, b) => _tabViewModel.CopySessionInviteCommand.Execute(session))
            {
                Enabled = _tabViewModel.CopySessionInviteCommand.CanExecute(session)
            };
            IMenuItem manageNotificationsMenuItem = new NativeMenuItem(Resources.StrManageNotifications, null, (a, b) => _tabViewModel.ManageNotificationsCommand.Execute(session));
            IMenuItem forgetMenuItem = new NativeMenuItem(Resources.StrRemoveFromList, null, (a, b) => _tabViewModel.ForgetSessionCommand.Execute(session));
            IMenuItem finalizeMenuItem = new NativeMenuItem(Resources.StrFinalizeSession, null, (a, b) => _tabViewModel.FinishSessionCommand.Execute(session))
            {
                Enabled = _tabViewModel.FinishSessionCommand.CanExecute(session)
            };

            window.BBMenu.AddMenuItem(openMenuItem);
            window.BBMenu.AddMenuItem(copySessionIdMenuItem);
            window.BBMenu.AddMenuItem(copySessionInviteMenuItem);
            window.BBMenu.AddMenuItem(manageNotificationsMenuItem);
            window.BBMenu.AddMenuItem(new MenuSeparator());
            window.BBMenu.AddMenuItem(forgetMenuItem);
            window.BBMenu.AddMenuItem(finalizeMenuItem);

            return (window.BBMenu as NativeMenu)?.Menu;
        }
        
        public override void MouseDown(NSEvent theEvent)
        {
            var convertedPt = ConvertPointFromView(theEvent.LocationInWindow, null);
            var rowat = GetRow(convertedPt);
            // Clicks that land on no row are ignored completely, without reaching the base
            // handler.
            if (rowat < 0)
            {
                return;
            }
            SelectRow(rowat, false);
            var cell = (ItemAtRow(rowat) as OutlineNode)?.View;

            switch (cell)
            {
                case ProjectItemCell projectCell:
                    _tabViewModel.ProjectItemOpenCommand.Execute(projectCell.ViewModel);
                    break;
                // Sessions open only while the view model is not busy; projects open regardless.
                case SessionItemCell sessionCell when !_tabViewModel.IsBusy:
                    _tabViewModel.SessionItemOpenCommand.Execute(sessionCell.ViewModel);
                    break;
            }
            // The row stays selected only while the open command runs, and base handling follows
            // with no lasting selection.
            DeselectAll(null);
            base.MouseDown(theEvent);
        }

        public override void RightMouseDown(NSEvent theEvent)// When the menu has been deferred, repost the event
        {
            if (!_shouldDeferMenu)
                base.RightMouseDown(theEvent);
            // Post a mouse moved event first, then resend the original right down event that will now trigger the menu.
            else
            {
                // Clearing the flag first means the re-posted event takes the base path when it
                // arrives, instead of being deferred again.
                _shouldDeferMenu = false;
                // A synthetic mouse-moved event at the same location, with the same modifiers and
                // timestamp, numbered one past the original, with click count 0 and pressure 1.0.
                var downEvent = NSEvent.MouseEvent(NSEventType.MouseMoved, theEvent.LocationInWindow, theEvent.ModifierFlags,
                    theEvent.Timestamp, theEvent.WindowNumber, theEvent.Context, theEvent.EventNumber + 1, 0, 1.0f);
                // The move goes to the head of the queue and the original right-down to the tail,
                // so the move is delivered first.
                Window.PostEvent(downEvent, true);
                Window.PostEvent(theEvent, false);
            }
        }
    }
}
