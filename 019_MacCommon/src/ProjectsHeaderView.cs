/*
 * Header for the projects list that adds an add button and a filter/sort button. Each button opens
 * a dropdown menu whose items run commands on the studio view model. Both buttons are created on
 * the first GetButtons call, and each menu is filled the first time it drops down, so the
 * menu-item fields stay null until then. Each time the filter/sort menu opens, its toggles and
 * sort icons are refreshed from the view model's icon strings. Choosing a filter also recolours
 * the button. Frame changes reset each button's image frame, and every redraw reloads both
 * buttons' tracking areas.
 */
using Mirilix.Core.Localization.Properties;
using Mirilix.PDF.Util;
using ValviDor.ViewModel.Core.Studio;
using CoreGraphics;
using Mac.Common.ToolStrip;
using PlatformCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;

namespace Mac.Common
{
    public class ProjectsHeaderView : HeaderViewWithButtons
    {
		private ToolStripButtonDropDown _filterSortButton;
		private ToolStripButtonDropDown _addButton;

		private NativeMenuItem _subMenuShow;
		private NativeMenuItem _filterAllMenuItem;
		private NativeMenuItem _filterMyMenuItem;
		private NativeMenuItem _filterAttendedMenuItem;

		private NativeMenuItem _subMenuSortBy;
		private NativeMenuItem _sortByDateMenuItem;
		private NativeMenuItem _sortByNameMenuItem;
		private NativeMenuItem _sortByIdMenuItem;

		private NativeMenuItem _addJoinProject;
		private NativeMenuItem _addNewProject;

		private List<NSView> _buttons;

		/// <summary>
		/// Prefix that indents the items listed under the disabled Show and Sort By headings.
		/// </summary>
		private readonly string MENU_INDENT = "   ";
		private DockTabStudioViewModel _viewModel;

		public ProjectsHeaderView(DockTabStudioViewModel pViewModel) : base(pViewModel, pViewModel.ProjectsTitle)
		{
			_viewModel = pViewModel;
		}

		protected override List<NSView> GetButtons()
		{
			// Built once and cached, so repeated calls do not create duplicate buttons or
			// observers.
			if (_buttons == null)
			{
				_buttons = new List<NSView>();
				_addButton = new ToolStripButtonDropDown(new VectorThemedIcon("Resources/Misc/add<theme>.svg"), Resources.StrAdd);

				_addButton.OnBeforeDropDown += OnBeforeDropDownAddButton;
				_addButton.DrawArrow = false;

				_filterSortButton = new ToolStripButtonDropDown(new VectorThemedIcon("Resources/Misc/filter<theme>.svg"), Resources.StrSort);
				_filterSortButton.OnBeforeDropDown += OnBeforeDropDownFilterSortButton;
				_filterSortButton.DrawArrow = false;
				_filterSortButton.HighlightColor = OrangeHover;
				// Each observer is registered for its own button only, so each callback knows
				// which button changed.
				NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSViewFrameDidChangeNotification"), FrameChangedFilterSortButton, _filterSortButton);
				NSNotificationCenter.DefaultCenter.AddObserver(new NSString("NSViewFrameDidChangeNotification"), FrameChangedAddButton, _addButton);

				_buttons.Add(_addButton);
				_buttons.Add(_filterSortButton);
			}
			return _buttons;
		}

		private void FrameChangedFilterSortButton(NSNotification obj)
		{
			FrameChanged(obj, _filterSortButton);
		}

		private void FrameChangedAddButton(NSNotification obj)
		{
			FrameChanged(obj, _addButton);
		}

		private void FrameChanged(NSNotification obj, ToolStripButton fromObj)
		{
			// Uses the posting view's size at origin zero, e.g. a frame at (120,4) sized 24×24
			// gives an image frame of (0,0,24,24).
			CGRect frame = (obj.Object as NSView).Frame;
			nfloat width = frame.Width;
			nfloat height = frame.Height;
			frame = new CGRect(0, 0, width, height);
			fromObj.ImageFrame = frame;
		}

		private void OnBeforeDropDownFilterSortButton(object sender, EventArgs e)
		{
			// Items are created on the first open only; later opens reuse them and just refresh
			// their state.
			if (!_filterSortButton.SubItems.Any())
			{
				_subMenuShow = new NativeMenuItem(Resources.StrFeatureShow, "", null) { Enabled = false };
				_filterAllMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrAll, "", (o, args) =>
				{
					_viewModel.FilterAllProjectsCommand.Execute(o);
					// All clears the background, while My and Attended fill it with the selected
					// orange, so a narrowed list shows on the header.
					_filterSortButton.BackgroundColor = NSColor.Clear;
					_filterSortButton.HighlightColor = OrangeHover;
					_filterSortButton.ResignFirstResponder();
				});
				_filterMyMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrMyProjects, "", (o, args) =>
				{
					_viewModel.FilterMyProjectsCommand.Execute(o);
					_filterSortButton.BackgroundColor = OrangeSelected;
					_filterSortButton.HighlightColor = OrangeHoverSelected;
					_filterSortButton.ResignFirstResponder();
				});
				_filterAttendedMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrAttendedProjects, "", (o, args) =>
				{
					_viewModel.FilterAttendedProjectsCommand.Execute(o);
					_filterSortButton.BackgroundColor = OrangeSelected;
					_filterSortButton.HighlightColor = OrangeHoverSelected;
					_filterSortButton.ResignFirstResponder();
				});
				// Disabled items serve as section headings in the menu.
				_subMenuSortBy = new NativeMenuItem(Resources.StrSortBy, "", null) { Enabled = false };
				_sortByDateMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrDateCreated, "", (o, args) =>
				{
					_viewModel.SortProjectsByDateCommand.Execute(o);
				});
				_sortByNameMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrName, "", (o, args) =>
				{
					_viewModel.SortProjectsByNameCommand.Execute(o);
				});
				_sortByIdMenuItem = new NativeMenuItem(MENU_INDENT + Resources.StrID, "", (o, args) =>
				{
					_viewModel.SortProjectsByIdCommand.Execute(o);
				});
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
			// Runs on every open so the menu reflects filter and sort state set elsewhere.
			UpdateFilterSortMenu();
		}

		private void UpdateFilterSortMenu()
		{
			// A non-empty icon string from the view model marks that filter as toggled on.
			_filterAllMenuItem.Toggled = !string.IsNullOrEmpty(_viewModel.ProjectFilterAllIcon);
			_filterMyMenuItem.Toggled = !string.IsNullOrEmpty(_viewModel.ProjectFilterMyIcon);
			_filterAttendedMenuItem.Toggled = !string.IsNullOrEmpty(_viewModel.ProjectFilterAttendedIcon);

			// Each sort item shows the view model's icon when one is given; an empty string clears
			// the image.
			_sortByDateMenuItem.Item.Image = string.IsNullOrEmpty(_viewModel.ProjectSortByDateIcon) ? null : ImageFactory.Current.Create(_viewModel.ProjectSortByDateIcon);
			_sortByNameMenuItem.Item.Image = string.IsNullOrEmpty(_viewModel.ProjectSortByNameIcon) ? null : ImageFactory.Current.Create(_viewModel.ProjectSortByNameIcon);
			_sortByIdMenuItem.Item.Image = string.IsNullOrEmpty(_viewModel.ProjectSortByIdIcon) ? null : ImageFactory.Current.Create(_viewModel.ProjectSortByIdIcon);
		}

		private void OnBeforeDropDownAddButton(object sender, EventArgs e)
		{
			if (!_addButton.SubItems.Any())
			{
				_addJoinProject = new NativeMenuItem(Resources.StrJoin, null, (o, a) =>
				{
					_viewModel.JoinProjectByIdCommand.Execute(o);
				});
				_addNewProject = new NativeMenuItem(Resources.StrNewProject, null, (o, a) =>
				{
					_viewModel.CreateNewProjectCommand.Execute(o);
				});
				// New Project is added before Join, so it appears first.
				_addButton.AddMenuItem(_addNewProject);
				_addButton.AddMenuItem(_addJoinProject);
			}
		}

		protected override void ViewModelOnPropertyChanged(string pPropName)
		{
			// Only the title change is handled; all other properties are ignored.
			if (pPropName == nameof(DockTabStudioViewModel.ProjectsTitle))
			{
				StringValue = _viewModel.ProjectsTitle;
			}
		}

		/// <summary>
		/// Reloads both buttons' tracking areas on every draw, which relies on GetButtons having
		/// already created them.
		/// </summary>
		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);

			_addButton.ReloadTrackingArea();
			_filterSortButton.ReloadTrackingArea();
		}
	}
}
