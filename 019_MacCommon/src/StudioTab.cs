/*
 * Builds the Studio dock tab. It has a toolstrip with a login split button and a server dropdown,
 * a row of home/session/project tabs, and a host view whose single child is swapped to match the
 * view model's current page. All state lives in the shared StudioViewModel. Its PropertyChanged
 * events drive the view swaps, the busy spinner, button enabling and the login icon. Its
 * active-server and server-list events rebuild the dropdown. Buttons and menu items only execute
 * view model commands, and the tab reacts to the results through those same events.
 */
using System;
using System.Drawing;
using System.IO;
using Mirilix.Apple;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Framework.Menu;
using AppKit;
using static Mirilix.Framework.Redline;
using Redline = Mirilix.Framework.Redline;
using Mirilix.MacCommon.Properties;
using Mirilix.PDF;
using CoreGraphics;
using CoreImage;
using Foundation;
using Mac.Common.Application;
using Mac.Common.Dock;
using MacUIControls;
using ObjCRuntime;
using Mac.Common.ToolStrip;
using static MacUIControls.ConstraintUtilities;

namespace Mac.Common
{
	public class StudioTab : DockTab
	{
		#region Fields

		public const string DOCK_TAB_KEY = "Studio";

		public override DockSideEnu DefaultDockSide => DockSideEnu.Right;
		
		/// <summary>
		/// Container whose content is replaced wholesale by the Show methods. It holds either the
		/// splash image or exactly one of the three page views.
		/// </summary>
		private NSView _hostView;
		private LoggedInView _loggedInView;
		private CurrentSessionView _currentSessionView;
		private CurrentProjectView _currentProjectView;
		/// <summary>
		/// Overlay that covers the whole tab while the view model is busy. ActivateSpinner adds and
		/// removes it.
		/// </summary>
		private DisableMouseView _disableMouseView;
		private ToolStripSplitButton _loginButton;
		private ToolStripSplitButton _serverDropdown;
		private NSProgressIndicator Spinner { get; set; }

		private HomeSessionProjectTabs _homeSessionProjectTabs;
		private ToolStripView _toolStrip;

		private StudioViewModel ViewModel { get; set; }
		#endregion


		#region Constructor

		public StudioTab()
		{
			ViewModel = AApplicationMac.Core.StudioViewModel;
			ViewModel.PropertyChanged += HandlePropertyChanged;
			ViewModel.OnActiveUpdate += _ => RefreshServerDropdown();
			ViewModel.OnServerListUpdate += _ => RefreshServerDropdown();
			BBViewLayerBacked.BackgroundColor = Constants.DARK_GREY;
			
			// The host view must exist before AddStudioImage runs further down, because the splash
			// image is added into it.
			_hostView = new NSView();
			_hostView.TranslatesAutoresizingMaskIntoConstraints = false;
			this.View.AddSubview(_hostView);

			_loggedInView = new LoggedInView(ViewModel.RecentsViewModel);
			_currentSessionView = new CurrentSessionView(ViewModel.SessionViewModel);
			_currentProjectView = new CurrentProjectView(ViewModel.ProjectViewModel);
			_disableMouseView = new DisableMouseView();

			// BuildToolStrip also assigns _toolStrip, _loginButton and _serverDropdown. The
			// handlers that refresh the dropdown depend on those fields.
			ToolStripView tools = BuildToolStrip();
			tools.BackgroundColor = Constants.DARK_GREY;
			
			_homeSessionProjectTabs = new HomeSessionProjectTabs(ViewModel);
			_homeSessionProjectTabs.TranslatesAutoresizingMaskIntoConstraints = false;
			// The tabs start hidden because the splash (logged-out) view is shown first. They
			// still keep their fixed 32-point row in the layout.
			_homeSessionProjectTabs.Hidden = true;
			View.AddSubview(_homeSessionProjectTabs);
			
			ConstraintUtilities.ApplyEqualWidthConstraint(View, _homeSessionProjectTabs, View);

			Spinner = new NSProgressIndicator();
			Spinner.TranslatesAutoresizingMaskIntoConstraints = false;
			Spinner.Style = NSProgressIndicatorStyle.Spinning;

			// Brightens the spinner through a Core Image colour-controls filter. The spinner
			// starts hidden and is shown only while the view model is busy.
			CIFilter filter = CIFilter.FromName("CIColorControls");
			filter.SetDefaults();
			filter.SetValueForKey(new NSNumber(1), new NSString("inputBrightness"));
			Spinner.ContentFilters = new[] {filter};
			Spinner.Hidden = true;
			View.AddSubview(Spinner);

			AddStudioImage();

			var viewsDictionary = NSMutableDictionary.FromObjectsAndKeys(new NSObject[] {tools, _hostView, _homeSessionProjectTabs},
				new NSObject[] {new NSString("ToolStrip"), new NSString("HostView"), new NSString("HomeSessionTab")});

			// Stacks the views top to bottom: a 32-point toolstrip, then a 32-point tab row, then
			// the host view, which takes all remaining height.
			var toolStripConstraint = NSLayoutConstraint
				.FromVisualFormat("V:|[ToolStrip(==32)][HomeSessionTab(==32)][HostView]|", 0L, null, viewsDictionary);

			View.AddConstraints(toolStripConstraint);

			var hostViewConstraint = NSLayoutConstraint
				.FromVisualFormat("|[HostView]|", 0L, null, viewsDictionary);

			View.AddConstraints(hostViewConstraint);

			// Centres the spinner on the whole tab rather than on the host view.
			NSLayoutConstraint spinnerCenterXConstraint = NSLayoutConstraint.Create(Spinner, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterX, 1, 0);
			NSLayoutConstraint spinnerCenterYConstraint = NSLayoutConstraint.Create(Spinner, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterY, 1, 0);

			View.AddConstraint(spinnerCenterXConstraint);
			View.AddConstraint(spinnerCenterYConstraint);

			// Whenever the tab's frame changes, FrameChanged resizes the server dropdown.
			NSNotificationCenter.DefaultCenter.AddObserver(NSView.FrameChangedNotification, FrameChanged, View);
		}

		#endregion


		#region Private Methods
		
		private ToolStripView BuildToolStrip()
		{
			_toolStrip = new ToolStripView(32f);
			View.AddSubview(_toolStrip);
			_toolStrip.TranslatesAutoresizingMaskIntoConstraints = false;
			ConstraintUtilities.ApplyEqualWidthConstraint(View, _toolStrip, View);

			// The button starts with the disconnected icon and opens the login dialog.
			// ShowLoggedInView and the "Online" property change later replace both the icon and
			// the handler.
			_loginButton = AddSplitButton(ResourcesMac.DisconnectIcon, string.Empty, LaunchLoginDialog, _toolStrip, null);
			// The login menu is rebuilt each time, just before it drops down, so it reflects which
			// commands can run at that moment.
			_loginButton.OnBeforeDropDown += HandleOnBeforeDropDown;

			CreateServerDropdown();
			
			return _toolStrip;
		}

		private void CreateServerDropdown()
		{
			// Clicking the dropdown's main part opens server management. Its menu is filled by
			// RefreshServerDropdown.
			_serverDropdown = AddSplitButton(string.Empty, string.Empty, (_, __) =>{ ViewModel.ShowManageServersViewCommand.Execute(null); }, 
				_toolStrip, ViewModel.ServerManager.Active.ServerURL);
			RefreshServerDropdown();
		}

		/// <summary>
		/// Clears and rebuilds the whole menu, so repeated calls never duplicate items. The order
		/// is: one item per server, a separator, then Manage Servers.
		/// </summary>
		private void RefreshServerDropdown()
		{
			_serverDropdown.RemoveAllItems();
			_serverDropdown.Title = ViewModel.ServerManager.Active.ServerURL;
			PopulateServerDropdown();
			_serverDropdown.AddMenuItem(Redline.Factory.GetMenuSeparator());
			_serverDropdown.AddMenuItem(Redline.Factory.GetMenuItem(Resources.StrManageServers, string.Empty, null, ManageServers));
		}

		private void PopulateServerDropdown()
		{
			var servers = ViewModel.ServerManager.Servers;
			var active = ViewModel.ServerManager.Active;

			foreach (var server in servers)
			{
				// Each iteration captures its own server, so every item switches to the server it
				// shows.
				IMenuItem menuItem = Redline.Factory.GetMenuItem(server.ServerURL, string.Empty, null, 
					(_, __) => { ServerClicked(server); });

				// The active server is matched by URL string. Every entry with that URL is
				// disabled, so the user cannot switch to the current server.
				if (server.ServerURL == active.ServerURL) menuItem.Enabled = false;

				_serverDropdown.AddMenuItem(menuItem);
			}
		}

		/// <summary>
		/// Updates the title and width right away, before the switch finishes. It rebuilds the menu
		/// only after the awaited switch completes, so the disabled entry follows the new active
		/// server.
		/// </summary>
		private async void ServerClicked(ServerConfig pServer)
		{
			AdjustServerListWidth(pServer);
			await ViewModel.SwitchServerCommand.ExecuteAsync(pServer.ServerURL);
			RefreshServerDropdown();
		}

		private void AdjustServerListWidth(ServerConfig pServer)
		{
			_serverDropdown.Title = pServer.ServerURL;
			int width = GetServerDropdownSize();
			_serverDropdown.SetFrameSize(new SizeF(width, 32f));
		}

		private int GetServerDropdownSize()
		{
			//Fit the dropdown to its title, but never wider than the ToolStrip minus 42.
			int maxWidth = (int)_toolStrip.Frame.Width - 42;
			// The 22 is added to the measured title width. For example, with a 300-wide toolstrip
			// maxWidth is 258, and a 100-wide title gives 122, which is used. A 250-wide title
			// gives 272, which is capped at 258.
			int titleWidth = _serverDropdown.GetTitleWidth() + 22;

			// An empty title gives a width of 0, whatever the toolstrip width.
			if (_serverDropdown.GetTitleWidth() == 0) return 0;

			if (titleWidth < maxWidth && maxWidth > 0)
				return titleWidth;

			return maxWidth;
		}

		private void ManageServers(object sender, EventArgs e)
		{
			ViewModel.ShowManageServersViewCommand.Execute(null);
		}

		private void HandleOnBeforeDropDown(object sender, EventArgs e)
		{
			_loginButton.RemoveAllItems();

			// Each entry is added only if its command can execute now. Sign Out gets a separator
			// above it.
			if (ViewModel.GoOnlineCommand.CanExecute(null))
				_loginButton.AddMenuItem(Resources.StrWorkOnline, ResourcesMac.WorkOnline, GoOnline, false);

			if (ViewModel.GoOfflineCommand.CanExecute(null))
				_loginButton.AddMenuItem(Resources.StrWorkOffline, ResourcesMac.WorkOffline, GoOffline, false);

			if (ViewModel.SwitchUserCommand.CanExecute(null))
				_loginButton.AddMenuItem(Resources.StrSwitchUser, string.Empty, SwitchUser, false);

			if (ViewModel.LogoutCommand.CanExecute(null))
			{
				_loginButton.AddMenuItem(Redline.Factory.GetMenuSeparator());
				_loginButton.AddMenuItem(Resources.StrSignOut, ResourcesMac.LeaveSession, Logout, false);
			}
		}

		private void GoOnline(object sender, EventArgs e)
		{
			ViewModel.GoOnlineCommand.Execute(null);
		}

		private void GoOffline(object sender, EventArgs e)
		{
			ViewModel.GoOfflineCommand.Execute(null);
		}

		private void SwitchUser(object sender, EventArgs e)
		{
			ViewModel.SwitchUserCommand.Execute(null);
		}

		private void ShowLoggedInView()
		{
			// Removes whatever the host view currently shows, so that only the new child remains.
			foreach (NSView subview in _hostView.Subviews)
				subview.RemoveFromSuperview();

			_hostView.AddSubview(_loggedInView);
			ConstraintUtilities.ApplyFillConstraint(_hostView, _loggedInView, _hostView);

			// While online, the icon shows connected and a click goes offline. While offline, a
			// click goes online.
			_loginButton.ImagePath = ViewModel.Online ? ResourcesMac.ConnectIcon : ResourcesMac.DisconnectIcon;
			_loginButton.ClickHandler = ViewModel.Online ? GoOffline : (Action<object, EventArgs>) GoOnline;
			_loginButton.NeedsDisplay = true;
			_homeSessionProjectTabs.Hidden = false;
		}

		private void ShowLoggedOutView()
		{
			foreach (NSView subview in _hostView.Subviews)
				subview.RemoveFromSuperview();

			// Logging out restores the centred splash image in place of the page views, and the
			// click handler reverts to opening the login dialog.
			AddStudioImage();

			_loginButton.ImagePath = ResourcesMac.DisconnectIcon;
			_loginButton.ClickHandler = LaunchLoginDialog;
			_loginButton.NeedsDisplay = true;
			_homeSessionProjectTabs.Hidden = true;
		}

		private void AddStudioImage()
		{
			var imageView = new NSImageView();
			imageView.TranslatesAutoresizingMaskIntoConstraints = false;
			imageView.Image = ImageUtilities.GetImage(ResourcesMac.StudioSplash);
			_hostView.AddSubview(imageView);
			// Centres the splash image in the host view on both axes. The image keeps its own
			// size, since no width or height constraints are set.
			NSLayoutConstraint xConstraint = NSLayoutConstraint.Create(_hostView, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal,
				imageView, NSLayoutAttribute.CenterX, 1, 0);
			_hostView.AddConstraint(xConstraint);
			NSLayoutConstraint yConstraint = NSLayoutConstraint.Create(_hostView, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal,
				imageView, NSLayoutAttribute.CenterY, 1, 0);
			_hostView.AddConstraint(yConstraint);
		}
		

		private void ShowCurrentSession()
		{
			foreach (NSView subview in _hostView.Subviews)
				subview.RemoveFromSuperview();

			_hostView.AddSubview(_currentSessionView);
			ConstraintUtilities.ApplyFillConstraint(_hostView, _currentSessionView, _hostView);

			_homeSessionProjectTabs.Hidden = false;
		}

		private void ShowCurrentProject()
		{
			foreach (NSView subview in _hostView.Subviews)
				subview.RemoveFromSuperview();

			_hostView.AddSubview(_currentProjectView);
			ConstraintUtilities.ApplyFillConstraint(_hostView, _currentProjectView, _hostView);
			_homeSessionProjectTabs.Hidden = false;
		}

		private void SwapCurrentView()
		{
			// The view is chosen by the runtime type of CurrentViewModel. Any other type,
			// including null, shows the logged-out splash.
			if (ViewModel.CurrentViewModel is StudioRecentsViewModel)
				ShowLoggedInView();
			else if (ViewModel.CurrentViewModel is StudioSessionViewModel)
				ShowCurrentSession();
			else if (ViewModel.CurrentViewModel is StudioProjectViewModel)
				ShowCurrentProject();
			else
				ShowLoggedOutView();
		}

		private void LaunchLoginDialog(object sender, EventArgs e)
		{
			ViewModel.ConnectCommand.Execute(null);
		}

		private void Logout(object sender, EventArgs e)
		{
			ViewModel.LogoutCommand.Execute(null);
		}

		private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// ActivateSpinner reads IsBusy from the sender cast to ApplicationViewModel, while
			// EnableDisableButtons reads it from ViewModel.
			ApplicationViewModel applicationViewModelSender = sender as ApplicationViewModel;
			switch (e.PropertyName)
			{
				case "IsBusy":
					ActivateSpinner(applicationViewModelSender);
					EnableDisableButtons();
					break;
				case "CurrentViewModel":
					SwapCurrentView();
					break;
				case "ServerList":
					RefreshServerDropdown();
					// After the list is rebuilt, the width is refitted to the active server's URL.
					AdjustServerListWidth(ViewModel.ServerManager.Active);
					break;
				case "Online":
					// Repeats the icon and click-handler toggle from ShowLoggedInView, so a change
					// in online state takes effect without swapping the host view.
					_loginButton.ImagePath = ViewModel.Online ? ResourcesMac.ConnectIcon : ResourcesMac.DisconnectIcon;
					_loginButton.ClickHandler = ViewModel.Online ? GoOffline : (Action<object, EventArgs>) GoOnline;
					_loginButton.NeedsDisplay = true;
					break;
			}
		}

		private void EnableDisableButtons()
		{
			// While busy, the login button, the server dropdown and the tab row are all disabled
			// together. They are re-enabled when busy clears.
			_loginButton.Enabled = !ViewModel.IsBusy;
			_serverDropdown.Enabled = !ViewModel.IsBusy;
			_loginButton.NeedsDisplay = true;
			_serverDropdown.NeedsDisplay = true;
			_homeSessionProjectTabs.SetEnabled(!ViewModel.IsBusy);
		}


		private void ActivateSpinner(ApplicationViewModel pViewModel)
		{
			if (pViewModel.IsBusy)
			{
				Spinner.StartAnimation(null);
				Spinner.Hidden = false;

				// Places the overlay above every other subview and stretches it over the whole
				// tab. It stays there until the busy state ends.
				View.AddSubview(_disableMouseView, NSWindowOrderingMode.Above, null);
				ConstraintUtilities.ApplyFillConstraint(View, _disableMouseView, View);
			}
			else
			{
				Spinner.StopAnimation(null);
				Spinner.Hidden = true;
				_disableMouseView.RemoveFromSuperview();
			}
		}
		#endregion

		/// <summary>
		/// Called through the frame-change observer set up in the constructor. It refits the
		/// dropdown to the active server's URL at the new toolstrip width.
		/// </summary>
		public void FrameChanged(NSNotification pNotification)
		{
			AdjustServerListWidth(ViewModel.ServerManager.Active);
		}
	}
}
