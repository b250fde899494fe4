/*
 * Implements the studio dock tab: one swappable content area plus two toolstrips, all driven by
 * the application's studio tab view model. OnPropertyChanged routes the view model's property
 * changes into three refreshes: the view toggle buttons, the online toggle button, and
 * UpdateCurrentView. UpdateCurrentView picks one of four contents for the host view: the
 * signed-out logo and sign-in form, the current session, a loading spinner, or the project/session
 * navigator. The private ActiveView field records which toolbar view was last chosen and is
 * combined with the view model flags to make that choice. The tab menu is built on demand from the
 * login state and the configured servers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using AppKit;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Menu;
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;
using ValviDor.ViewModel.Core.Studio;
using CoreGraphics;
using Foundation;
using Mac.Common.Application;
using Mac.Common.Dock;
using Mac.Common.ToolStrip;
using Mac.Common.User;
using MacUIControls;
using Mindscape.Raygun4Net;
using PlatformCommon;

namespace Mac.Common
{
    public class StudioDockTab : DockTab
    {
        public const string DOCK_TAB_KEY = "Studio";
        readonly DockTabStudioViewModel _viewModel;
        readonly NSView _hostView;
        readonly NavigatorView _navigatorView;
        readonly NSProgressIndicator _spinnerView;
        readonly NSImageView _logoView;
        readonly SignInView _signInView;
        readonly IThemedIcon _iconConnected = new VectorThemedIcon("Resources/Misc/connected<theme>.svg");
        readonly IThemedIcon _iconDisconnected = new VectorThemedIcon("Resources/Misc/disconnected<theme>.svg");
        readonly IThemedIcon _iconJoin = new VectorThemedIcon("Resources/Studio/studio_join<theme>.svg");
        readonly IThemedIcon _iconLeave = new VectorThemedIcon("Resources/Studio/studio_leave<theme>.svg");
        readonly IThemedIcon _iconManage = new VectorThemedIcon("Resources/Misc/manage<theme>.svg");

        /// <summary>
        /// Created lazily by ShowCurrentSession. OnPropertyChanged disposes it and sets it to null
        /// when the view model leaves the session view, so the next entry builds a fresh
        /// SessionView.
        /// </summary>
        SessionView _currentSessionView;
        ToolStripButton _onlineToggleButton;
        ToolStripButton _projectViewButton;
        ToolStripButton _sessionViewButton;
        ToolStripSpinner _spinnerToolStripView;
        /// <summary>
        /// Starts at ProjectListView, the enum's first value, until OnActiveViewChange assigns it.
        /// A fresh tab therefore marks the project button as toggled once the user is signed in.
        /// </summary>
        ActiveView _activeView;

        /// <summary>
        /// Order matters here. The host view and its fill constraints must exist before
        /// BuildToolStrip and UpdateCurrentView, because both of those swap children into the host
        /// view. Initialized is set before the tab is refreshed, which the view model's load does:
        /// a tab built for a signed-in user gets its view buttons enabled and its lists fetched.
        /// </summary>
        public StudioDockTab(string pText) : base(pText)
        {
            _viewModel = AApplicationMac.Core.StudioTabViewModel;
            // The view model comes from the application core and is not created here. This handler
            // must be removed in Dispose, or the view model's event keeps this tab reachable.
            _viewModel.PropertyChanged += OnPropertyChanged;

            BBViewLayerBacked.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            DefaultColors.Singleton.ColorThemeChanged += Singleton_ColorThemeChanged;

            _hostView = new NSView
            {
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            ContentView.AddSubview(_hostView);

            _logoView = new NSImageView
            {
                Image = new VectorThemedIcon("Resources/Studio/studio_logo<theme>.svg").GetImage(),
                TranslatesAutoresizingMaskIntoConstraints = false
            };
            // The sign-in form and the navigator are created once and not added anywhere yet. The
            // Show methods move them in and out of _hostView as the state changes.
            _signInView = new SignInView(_viewModel, DefaultStyleSingleton.DefaultStyles.DefaultButtonStyle);
            _navigatorView = new NavigatorView(_viewModel);

            _spinnerView = new NSProgressIndicator
            {
                TranslatesAutoresizingMaskIntoConstraints = false,
                Style = NSProgressIndicatorStyle.Spinning
            };

            // The "HostView" key must match the name used in both visual format strings below. The
            // resulting fill constraints go on ContentView, so ClearView, which only clears
            // _hostView's constraints, leaves them in place.
            var hostViewsDict = NSMutableDictionary.FromObjectsAndKeys(new object[] { _hostView }, new object[] { new NSString("HostView") });
            var verticalFillConstraints = NSLayoutConstraint.FromVisualFormat("V:|[HostView]|", 0, null, hostViewsDict);
            ContentView.AddConstraints(verticalFillConstraints);
            var horizontalFillConstraints = NSLayoutConstraint.FromVisualFormat("|[HostView]|", 0, null, hostViewsDict);
            ContentView.AddConstraints(horizontalFillConstraints);

            BuildToolStrip();

            Initialized = true;
            // Executing this command is what triggers the view model's load.
            _viewModel.ControlLoadedCommand.Execute(null);
        }

        public override DockSideEnu DefaultDockSide => DockSideEnu.Right;

        protected override bool IsToolStripDropdown => true;

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
            // Each property is routed to the refreshes it affects. A login change affects all
            // three, because the toolbar buttons, the online toggle and the host content all
            // branch on IsLoggedIn.
            case nameof(DockTabStudioViewModel.IsOnline):
                RefreshOnlineToggleButton();
                break;
            case nameof(DockTabStudioViewModel.IsConnectionInProgress):
            case nameof(DockTabStudioViewModel.IsBusy):
                RefreshActiveViewButtons();
                break;
            case nameof(DockTabStudioViewModel.IsLoggedIn):
                RefreshOnlineToggleButton();
                RefreshActiveViewButtons();
                UpdateCurrentView();
                break;

            case nameof(DockTabStudioViewModel.IsInSessionListView):
                // Only the switch into the session list acts here. Leaving the list is handled by
                // whichever view the model enters next.
                if (_viewModel.IsInSessionListView)
                    OnActiveViewChange(ActiveView.SessionListView);
                break;
            case nameof(DockTabStudioViewModel.IsInSessionView):
                // When the model leaves the session view, the view is torn down. If the model is
                // now in the list view, OnActiveViewChange resolves SessionListView against
                // IsInSessionView, which is already false, so the list is shown.
                if (!_viewModel.IsInSessionView)
                {
                    _currentSessionView?.Dispose();
                    _currentSessionView = null;
                }

                if (_viewModel.IsInSessionListView)
                    OnActiveViewChange(ActiveView.SessionListView);
                break;

            case nameof(DockTabStudioViewModel.IsLoadingSession):
                UpdateCurrentView();
                break;
            case nameof(DockTabStudioViewModel.IsInProjectListView):
                // Unlike the session cases, this switches to the project list whichever way the
                // flag changed.
                OnActiveViewChange(ActiveView.ProjectListView);
                break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Clearing Initialized first makes GetTabMenuItems return an empty list, and the two
            // refresh methods take their signed-out branch from this point on.
            Initialized = false;
            DefaultColors.Singleton.ColorThemeChanged -= Singleton_ColorThemeChanged;
            _viewModel.PropertyChanged -= OnPropertyChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// With more than one server, the sign-in item gets one sub-item per server, then a
        /// separator and the manage entry. The top level is then sign-in, separator, sign-out:
        /// three items. With one or no server, manage moves to the top level, giving sign-in,
        /// manage, separator, sign-out.
        /// </summary>
        public override List<IMenuItem> GetTabMenuItems()
        {
            if (!Initialized)
                return new List<IMenuItem>();

            NativeMenuItem signInItem;

            if (_viewModel.IsLoggedIn)
            {
                // When signed in, the sign-in entry gets a handler that does nothing and an empty
                // image path, so clicking it has no effect. When signed out, it runs LoginCommand
                // and carries the join icon.
                signInItem = new NativeMenuItem(_viewModel.TextSignIn, string.Empty, new EventHandler((s, e) => { }), (string)null);
            }
            else
            {
                signInItem = new NativeMenuItem(_viewModel.TextSignIn, new EventHandler((s, e) => { _viewModel.LoginCommand.Execute(null
                    ); }), _iconJoin.GetImage(), null);
            }

            var manageServerItem = new NativeMenuItem(Mirilix.Core.Localization.Properties.Resources.StrManageServersDot3X, new EventHandler((s, e) => { _viewModel.ShowManageServersViewCommand.Execute(null); }), _iconManage.GetImage(), null);
            var signOutItem = new NativeMenuItem(Mirilix.Core.Localization.Properties.Resources.StrSignOut, new EventHandler((s, e) => { _viewModel.LogoutCommand.Execute(null); }), _iconLeave.GetImage(), null)
            {
                Enabled = _viewModel.IsLoggedIn,
            };

            if (_viewModel.ServerConfigViewModels.Count > 1)
            {
                foreach (var server in _viewModel.ServerConfigViewModels)
                {
                    // Each iteration of foreach has its own server variable, so each closure
                    // switches to its own server's URL rather than to the last one in the list.
                    var item = new NativeMenuItem(server.ServerUrl, new EventHandler((s, e) =>
                    {
                        _viewModel.SwitchServerCommand.Execute(server.ServerUrl);
                    }), null, null)
                    {
                        Toggled = server.IsActiveServer
                    };
                    signInItem.AddSubItem(item);
                }

                signInItem.AddSubItem(new NativeMenuSeparator());
                signInItem.AddSubItem(manageServerItem);
            }

            var items = new List<IMenuItem>
            {
                signInItem
            };

            if (_viewModel.ServerConfigViewModels.Count <= 1)
            {
                items.Add(manageServerItem);
            }

            items.Add(new NativeMenuSeparator());
            items.Add(signOutItem);

            return items;
        }

        void BuildToolStrip()
        {
            // One 32 by 32 frame is shared by every toolstrip control built here.
            var size = new CGRect(0, 0, 32, 32);

            // Primary toolstrip
            if (ToolStrip != null)
            {
                _projectViewButton = new ToolStripButton(new VectorThemedIcon("Resources/Studio/studio_project<theme>.svg"),
                    Mirilix.Core.Localization.Properties.Resources.StrProjects, size, (s, e) => OnProjectViewButtonClick(s, e));
                _sessionViewButton = new ToolStripButton(new VectorThemedIcon("Resources/Studio/studio_session<theme>.svg"),
                    Mirilix.Core.Localization.Properties.Resources.StrSessions, size, (s, e) => OnSessionViewButtonClick(s, e));
                _spinnerToolStripView = new ToolStripSpinner(size)
                {
                    Enabled = _viewModel.IsConnectionInProgress
                };

                ToolStrip.Add(_projectViewButton);
                ToolStrip.Add(_sessionViewButton);
                ToolStrip.Add(_spinnerToolStripView);
            }

            // Secondary toolstrip
            if (SecondaryToolStrip != null)
            {
                _onlineToggleButton = new ToolStripButton(_iconDisconnected, Mirilix.Core.Localization.Properties.Resources.StrWorkOnline, size, (s, e) => OnOnlineToggleButtonClick(s, e));
                SecondaryToolStrip.Add(_onlineToggleButton);
            }

            // This is called from the constructor while Initialized is still false, so both
            // refreshes take their disabled branch. The view buttons start disabled and untoggled,
            // and the online toggle starts with the disconnected icon and an empty title. Both
            // refreshes dereference the toolstrip fields, so the toolstrips must exist by now.
            RefreshActiveViewButtons();
            RefreshOnlineToggleButton();
        }

        void RefreshActiveViewButtons()
        {
            // When signed in, exactly one of the two buttons is toggled. The session button is the
            // inverse of the project button, so it is toggled for both SessionListView and
            // CurrentSessionView.
            if (Initialized && _viewModel.IsLoggedIn)
            {
                _projectViewButton.Enabled = true;
                _sessionViewButton.Enabled = true;

                _projectViewButton.Toggled = _activeView == ActiveView.ProjectListView;
                _sessionViewButton.Toggled = !_projectViewButton.Toggled;
            }
            else
            {
                _projectViewButton.Toggled = false;
                _sessionViewButton.Toggled = false;
                _projectViewButton.Enabled = false;
                _sessionViewButton.Enabled = false;
            }

            // These two lines run in both branches: the sign-in form is disabled while the model
            // is busy, and the spinner follows IsConnectionInProgress whatever the login state.
            _signInView.Enabled = !_viewModel.IsBusy;
            _spinnerToolStripView.Enabled = _viewModel.IsConnectionInProgress;

            _projectViewButton.NeedsDisplay = true;
            _sessionViewButton.NeedsDisplay = true;
            _signInView.NeedsDisplay = true;
        }

        void RefreshOnlineToggleButton()
        {
            // The button is reset to the disconnected icon with no title first, so an
            // uninitialized or signed-out tab shows only the icon.
            _onlineToggleButton.Icon = _iconDisconnected;
            _onlineToggleButton.Title = string.Empty;
            if (Initialized && _viewModel.IsLoggedIn)
            {
                // The title names the other mode: the work-offline text while online, and the
                // work-online text while offline. A click runs ToggleOnlineModeCommand.
                if (_viewModel.IsOnline)
                {
                    _onlineToggleButton.Icon = _iconConnected;
                    _onlineToggleButton.Title = Mirilix.Core.Localization.Properties.Resources.StrWorkOffline;
                }
                else
                {
                    _onlineToggleButton.Icon = _iconDisconnected;
                    _onlineToggleButton.Title = Mirilix.Core.Localization.Properties.Resources.StrWorkOnline;
                }
            }
            _onlineToggleButton.NeedsDisplay = true;
        }

        void OnOnlineToggleButtonClick(object o, EventArgs eventArgs)
        {
            _viewModel.ToggleOnlineModeCommand.Execute(null);
        }

        void OnSessionViewButtonClick(object o, EventArgs eventArgs)
        {
            // The clicked button is passed to the command as its parameter. The same applies to
            // the project list command below.
            _viewModel.ShowSessionListCommand.Execute(o);
        }

        void OnProjectViewButtonClick(object o, EventArgs eventArgs)
        {
            _viewModel.ShowProjectListCommand.Execute(o);
        }

        void OnActiveViewChange(ActiveView pViewEnu)
        {
            // Any value other than ProjectListView is resolved against the model. For example,
            // requesting SessionListView while IsInSessionView is true stores CurrentSessionView.
            if (pViewEnu == ActiveView.ProjectListView)
                _activeView = pViewEnu;
            else
                _activeView = _viewModel.IsInSessionView ? ActiveView.CurrentSessionView : ActiveView.SessionListView;

            UpdateCurrentView();
            RefreshActiveViewButtons();
        }

        void UpdateCurrentView()
        {
            // The checks run in priority order: signed out, then an open session, then a loading
            // session, then the navigator. If _activeView is CurrentSessionView but the model is
            // no longer in a session, neither list is selected and the navigator is shown as it
            // was last left.
            if (!_viewModel.IsLoggedIn)
            {
                ShowLoggedOutView();
                return;
            }

            if (_activeView == ActiveView.CurrentSessionView && _viewModel.IsInSessionView)
            {
                ShowCurrentSession();
                return;
            }

            if (_activeView == ActiveView.SessionListView && _viewModel.IsLoadingSession)
            {
                ShowSpinnerView();
                return;
            }

            if (_activeView == ActiveView.ProjectListView)
                _navigatorView.ShowProjectList();
            else if (_activeView == ActiveView.SessionListView)
                _navigatorView.ShowSessionList();
            ShowNavigatorView();
        }

        void ShowNavigatorView()
        {
            // If the navigator is already the first child, the method returns early, so repeated
            // refreshes do not tear down and rebuild the same content.
            if (_hostView.Subviews.FirstOrDefault() == _navigatorView)
                return;

            ClearView();

            _hostView.AddSubview(_navigatorView);
            _hostView.ApplyFillConstraint(_navigatorView, _hostView);
        }

        void ShowSpinnerView()
        {
            if (_hostView.Subviews.FirstOrDefault() == _spinnerView)
                return;

            ClearView();

            _hostView.AddSubview(_spinnerView);
            _spinnerView.StartAnimation(null);

            // The spinner keeps its own size and is centred in the host view by these two
            // constraints. ClearView removes them again on the next swap.
            var centerX = NSLayoutConstraint.Create(
                _spinnerView, NSLayoutAttribute.CenterX,
                NSLayoutRelation.Equal,
                _hostView, NSLayoutAttribute.CenterX, 1, 0);
            var centerY = NSLayoutConstraint.Create(
                _spinnerView, NSLayoutAttribute.CenterY,
                NSLayoutRelation.Equal,
                _hostView, NSLayoutAttribute.CenterY, 1, 0);

            _hostView.AddConstraint(centerX);
            _hostView.AddConstraint(centerY);
        }

        void ShowLoggedOutView()
        {
            // This method has no already-shown check, so it clears and rebuilds on every call. The
            // logo spans the full width and is at least 153 points wide. It sits 50 points below
            // the top, with the sign-in form 50 points below it and centred horizontally.
            ClearView();

            _hostView.AddSubview(_logoView);
            _hostView.AddSubview(_signInView);

            var viewDict = NSMutableDictionary.FromObjectsAndKeys(
                new object[] { _logoView, _signInView },
                new object[] { new NSString("LogoView"), new NSString("SignInView") });

            var horzLogoConst = NSLayoutConstraint.FromVisualFormat("|[LogoView(>=153)]|", 0, null, viewDict);
            var vertConst = NSLayoutConstraint.FromVisualFormat("V:|-50-[LogoView]-50-[SignInView]", 0, null, viewDict);

            _hostView.AddConstraints(horzLogoConst);
            _hostView.AddConstraint(NSLayoutConstraint.Create(_signInView, NSLayoutAttribute.CenterX,
                                                            NSLayoutRelation.Equal, _hostView, NSLayoutAttribute.CenterX,
                                                            1, 0));
            _hostView.AddConstraints(vertConst);
        }

        void ShowCurrentSession()
        {
            if (_currentSessionView == null)
            {
                // The view is built from the application's studio session view model, not from
                // this tab's view model. When a view already exists, it is skipped if it is
                // already the first child of the host view.
                _currentSessionView = new SessionView(AApplicationMac.Core.StudioViewModel.SessionViewModel);
            }

            else if (_hostView.Subviews.FirstOrDefault() == _currentSessionView)
                return;

            ClearView();

            _hostView.AddSubview(_currentSessionView);
            _hostView.ApplyFillConstraint(_currentSessionView, _hostView);
        }

        void ClearView()
        {
            // All children of the host view are removed, along with all constraints held by the
            // host view. The host's own fill constraints live on ContentView and are kept.
            foreach (var view in _hostView.Subviews)
            {
                view.RemoveFromSuperview();
            }
            _hostView.RemoveConstraints(_hostView.Constraints);
        }

        void Singleton_ColorThemeChanged(object sender, EventArgs e)
        {
            BBViewLayerBacked.BackgroundColor = DefaultColors.Singleton.DefaultUIBackground;
            // Only the tab background and the navigator's background are updated from the new
            // theme colour.
            _navigatorView.BackGroundColor = DefaultColors.Singleton.DefaultUIBackground;
        }

        #region Private Classes

        /// <summary>
        /// Records which view the toolbar last selected. CurrentSessionView is only set when
        /// OnActiveViewChange finds the model in a session.
        /// </summary>
        enum ActiveView
        {
            ProjectListView,
            SessionListView,
            CurrentSessionView
        }

        #endregion
    }
}
