/*
 * Provides the header bar above the studio sessions list. Its title stays in sync with the view
 * model, and it holds two drop-down buttons: one to create or join a session, one to filter and
 * sort the list. Both buttons are created on the first GetButtons call. Their menus are filled
 * only on the first drop-down, after which each drop-down refreshes the check marks and sort icons
 * from view-model state. Menu actions forward to view-model commands, and filter choices also
 * recolor the filter button. Frame-change notifications keep each button's image frame equal to
 * its own size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Mirilix.Framework.Menu;
using ValviDor.ViewModel.Core.Studio;
using CoreGraphics;
using Foundation;
using Mirilix.Core.Localization.Properties;

namespace Mac.Common
{
    public class SessionsHeaderView : HeaderViewWithButtons
    {
        private Mac.Common.ToolStrip.ToolStripButtonDropDown _filterSortButton;
        private Mac.Common.ToolStrip.ToolStripButtonDropDown _addButton;
        private NativeMenuItem _subMenuShow;
        private NativeMenuItem _filterAllMenuItem;
        private NativeMenuItem _filterMyMenuItem;
        private NativeMenuItem _filterAttendedMenuItem;
        private NativeMenuItem _subMenuSortBy;
        private NativeMenuItem _sortByDateMenuItem;
        private NativeMenuItem _sortByNameMenuItem;
        private NativeMenuItem _sortByIdMenuItem;
        private NativeMenuItem _addJoinSession;
        private NativeMenuItem _addNewSession;

        private List<NSView> _buttons;
        private readonly DockTabStudioViewModel _viewModel;
        /// <summary>
        /// Three spaces put before item titles so they read as nested under the disabled "Show" and
        /// "Sort by" heading rows.
        /// </summary>
        private readonly string MENU_INDENT = "   ";

        public SessionsHeaderView(DockTabStudioViewModel pViewModel) : base(pViewModel, pViewModel.SessionsTitle)
        {
            _viewModel = pViewModel;
        }

        /// <summary>
        /// Only the sessions title is mirrored into the header text; other property names are
        /// ignored.
        /// </summary>
        protected override void ViewModelOnPropertyChanged(string pPropName)
        {
            if (pPropName == nameof(DockTabStudioViewModel.SessionsTitle))
            {
                StringValue = _viewModel.SessionsTitle;
            }
        }

        protected override List<NSView> GetButtons()
        {
            // Lazy and cached: later calls return the same list, so the buttons, drop-down
            // handlers and frame observers are set up only once.
            if (_buttons == null)
            {
                _buttons = new List<NSView>();

                _addButton = new Mac.Common.ToolStrip.ToolStripButtonDropDown(new VectorThemedIcon("Resources/Misc/add<theme>.svg"),
                    Resources.StrAdd, Mac.Common.ToolStrip.ToolStripButtonDropDown.DefaultFrame)
                {
                    DrawArrow = false
                };

                _addButton.OnBeforeDropDown += OnBeforeDropDownAddButton;

                _filterSortButton = new Mac.Common.ToolStrip.ToolStripButtonDropDown(new VectorThemedIcon("Resources/Misc/filter<theme>.svg"),
                    Resources.StrSort, Mac.Common.ToolStrip.ToolStripButtonDropDown.DefaultFrame)
                {
                    DrawArrow = false,
                    HighlightColor = OrangeHover
                };

                // Both drop-down handlers run before the menu appears, which lets them fill the
                // items on first use.
                _filterSortButton.OnBeforeDropDown += OnBeforeDropDownFilterSortButton;

                // Passing the button as the notification object means each handler fires only for
                // that button's own frame changes.
                NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, FrameChangedFilterSortButton, _filterSortButton);
                NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, FrameChangedAddButton, _addButton);

                _buttons.Add(_addButton);
                _buttons.Add(_filterSortButton);
            }

            return _buttons;
        }

        private void OnBeforeDropDownAddButton(object sender, EventArgs e)
        {
            // Items are built on the first open only; a non-empty SubItems means they already
            // exist.
            if (!_addButton.SubItems.Any())
            {
                _addJoinSession = new NativeMenuItem(
                    Resources.StrJoin, null, (o, a) => _viewModel.JoinSessionByIdCommand.Execute(o));
                _addNewSession = new NativeMenuItem(
                    Resources.StrNewSession, null, (o, a) => _viewModel.NewSessionCommand.Execute(o));

                // "New session" is added above "Join", although it is created second.
                _addButton.AddMenuItem(_addNewSession);
                _addButton.AddMenuItem(_addJoinSession);
            }
        }

        private void OnBeforeDropDownFilterSortButton(object sender, EventArgs e)
        {
            if (!_filterSortButton.SubItems.Any())
            {
                // A disabled item with no action, used as a section heading that can't be chosen.
                _subMenuShow = new NativeMenuItem(Resources.StrFeatureShow, "", null, (string)null) { Enabled = false };

                // Choosing All clears the button background and restores the plain hover color,
                // marking that no filter narrows the list.
                _filterAllMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrAll, "", (o, args) =>
                {
                    _viewModel.FilterAllSessionsCommand.Execute(o);
                    _filterSortButton.BackgroundColor = NSColor.Clear;
                    _filterSortButton.HighlightColor = OrangeHover;
                    _filterSortButton.ResignFirstResponder();
                });

                _filterMyMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrMySessions, "", (o, args) =>
                {
                    _viewModel.FilterMySessionsCommand.Execute(o);
                    // A narrowing filter tints the button orange and switches to the matching
                    // selected hover color; ResignFirstResponder then moves focus off the button.
                    _filterSortButton.BackgroundColor = OrangeSelected;
                    _filterSortButton.HighlightColor = OrangeHoverSelected;
                    _filterSortButton.ResignFirstResponder();
                });

                _filterAttendedMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrAttendedSessions, "", (o, args) =>
                {
                    _viewModel.FilterAttendedSessionsCommand.Execute(o);
                    _filterSortButton.BackgroundColor = OrangeSelected;
                    _filterSortButton.HighlightColor = OrangeHoverSelected;
                    _filterSortButton.ResignFirstResponder();
                });

                _subMenuSortBy = new NativeMenuItem(Resources.StrSortBy, "", null, (string)null) { Enabled = false };
                
                // Sort choices only run their command and leave the button colors as they are.
                _sortByDateMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrRecentlyAccessed, "", (o, args) => _viewModel.SortSessionsByDateCommand.Execute(o));
                _sortByNameMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrName, "", (o, args) => _viewModel.SortSessionsByNameCommand.Execute(o));
                _sortByIdMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrID, "", (o, args) => _viewModel.SortSessionsByIdCommand.Execute(o));
                
                _filterSortButton.AddMenuItem(_subMenuShow);
                _filterSortButton.AddMenuItem(_filterAllMenuItem);
                _filterSortButton.AddMenuItem(_filterMyMenuItem);
                _filterSortButton.AddMenuItem(_filterAttendedMenuItem);
                _filterSortButton.AddMenuItem(new NativeMenuSeparator());
                _filterSortButton.AddMenuItem(_subMenuSortBy);
                _filterSortButton.AddMenuItem(_sortByDateMenuItem);
                _filterSortButton.AddMenuItem(_sortByNameMenuItem);
                _filterSortButton.AddMenuItem(_sortByIdMenuItem);
            }
            // Runs on every drop-down, after the items are sure to exist, so the marks match the
            // view model at the moment the menu opens.
            UpdateFilterSortMenu();
        }

        private void UpdateFilterSortMenu()
        {
            // The view model signals the active filter by giving it a non-empty icon name, and an
            // item is checked exactly when its string is non-empty; with only SessionFilterMyIcon
            // set, only "My sessions" is checked.
            _filterAllMenuItem.Toggled = !string.IsNullOrEmpty(_viewModel.SessionFilterAllIcon);
            _filterMyMenuItem.Toggled = !string.IsNullOrEmpty(_viewModel.SessionFilterMyIcon);
            _filterAttendedMenuItem.Toggled = !string.IsNullOrEmpty(_viewModel.SessionFilterAttendedIcon);

            // A sort item shows the image named by the view model, or no image when that name is
            // empty, so only the active sort order carries an icon.
            _sortByDateMenuItem.Item.Image = string.IsNullOrEmpty(_viewModel.SessionSortByDateIcon) ? null : ImageFactory.Current.Create(_viewModel.SessionSortByDateIcon);
            _sortByNameMenuItem.Item.Image = string.IsNullOrEmpty(_viewModel.SessionSortByNameIcon) ? null : ImageFactory.Current.Create(_viewModel.SessionSortByNameIcon);
            _sortByIdMenuItem.Item.Image = string.IsNullOrEmpty(_viewModel.SessionSortByIdIcon) ? null : ImageFactory.Current.Create(_viewModel.SessionSortByIdIcon);
        }

        private void FrameChangedFilterSortButton(NSNotification obj)
        {
            FrameChanged(obj, _filterSortButton);
        }

        private void FrameChangedAddButton(NSNotification obj)
        {
            FrameChanged(obj, _addButton);
        }

        /// <summary>
        /// obj.Object is the button whose frame changed; its width and height become the image
        /// frame at origin 0, so a 28 by 24 frame gives (0, 0, 28, 24).
        /// </summary>
        private void FrameChanged(NSNotification obj, ToolStrip.ToolStripButton fromObj)
        {
            var containerFrameRect = (obj.Object as NSView).Frame;
            var w = containerFrameRect.Width;
            var h = containerFrameRect.Height;
            var frameRect = new CGRect(0, 0, w, h);
            fromObj.ImageFrame = frameRect;
        }

        /// <summary>
        /// Both buttons must already exist from GetButtons, or these calls throw; their tracking
        /// areas are reloaded on every redraw of the header.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            _addButton.ReloadTrackingArea();
            _filterSortButton.ReloadTrackingArea();
        }
    }
}
