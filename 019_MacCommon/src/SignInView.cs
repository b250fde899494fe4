/*
 * Composite control pairing a sign-in half button with a server-selector half button, both created
 * lazily and pinned edge to edge in Init. The sign-in button runs LoginCommand. The selector shows
 * a freshly built menu of servers plus a manage entry, and its icon tracks whichever server is
 * active. The first unhide runs ControlLoadedCommand, and Enabled forwards to both buttons.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Mirilix.Core.Graphics;
using ElriLio.UIControls;
using ValviDor.ViewModel.Core.Studio;
using SelleTro.Mac;
using Mac.Common;
using PlatformCommon;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Mac.Common
{
    public class SignInView : NSView
    {
        private DockTabStudioViewModel _studioViewModel;
        private IStyle _style;

        private bool _enabled;
        private BBStyledHalfButton _button;
        private BBStyledHalfButton _popup;

        private bool _firstUnHide = true;
        private readonly IThemedIcon _iconManage = new VectorThemedIcon("Resources/Misc/manage<theme>.svg");

        public SignInView(DockTabStudioViewModel studioViewModel, IStyle pButtonStyle)
        {
            // Rejected here because every command and the server list are read from the view model
            // later.
            if (studioViewModel == null)
                throw new ArgumentNullException(nameof(studioViewModel));

            _studioViewModel = studioViewModel;
            _style = pButtonStyle;

            Init();
        }

        private void Init()
        {
            TranslatesAutoresizingMaskIntoConstraints = false;

            // Reading these properties creates each button on first access.
            AddSubview(SignInButton);
            AddSubview(PopUpButton);

            AddConstraint(NSLayoutConstraint.Create(SignInButton, NSLayoutAttribute.Left,      NSLayoutRelation.Equal,             this, NSLayoutAttribute.Left, 1, 0));
            // Width is pinned to the sign-in button's intrinsic width at this moment, so later
            // title changes do not resize it.
            AddConstraint(NSLayoutConstraint.Create(SignInButton, NSLayoutAttribute.Width,     NSLayoutRelation.Equal,   1, SignInButton.IntrinsicContentSize.Width));
            AddConstraint(NSLayoutConstraint.Create(SignInButton, NSLayoutAttribute.Top,       NSLayoutRelation.Equal,             this, NSLayoutAttribute.Top, 1, 0));
            AddConstraint(NSLayoutConstraint.Create(SignInButton, NSLayoutAttribute.Bottom,    NSLayoutRelation.Equal,             this, NSLayoutAttribute.Bottom, 1, 0));

            // The selector fills the rest, from the sign-in button's right edge to this view's
            // right edge, at full height.
            AddConstraint(NSLayoutConstraint.Create(PopUpButton, NSLayoutAttribute.Left,      NSLayoutRelation.Equal,             SignInButton, NSLayoutAttribute.Right, 1, 0));
            AddConstraint(NSLayoutConstraint.Create(PopUpButton, NSLayoutAttribute.Right,     NSLayoutRelation.Equal,             this, NSLayoutAttribute.Right, 1, 0));
            AddConstraint(NSLayoutConstraint.Create(PopUpButton, NSLayoutAttribute.Top,       NSLayoutRelation.Equal,             this, NSLayoutAttribute.Top, 1, 0));
            AddConstraint(NSLayoutConstraint.Create(PopUpButton, NSLayoutAttribute.Bottom,    NSLayoutRelation.Equal,             this, NSLayoutAttribute.Bottom, 1, 0));
        }

        /// <summary>
        /// Each button is built on first read; later reads return the same instance.
        /// </summary>
        public BBStyledHalfButton SignInButton => _button ?? (_button = CreateSignInButton());
        public BBStyledHalfButton PopUpButton => _popup ?? (_popup = CreatePopUpButton());

        public bool Enabled
        {
            get => _enabled;
            set
            {
                // The buttons are touched only when the value actually changes.
                if (_enabled != value)
                {
                    _enabled = value;
                    SignInButton.Enabled = value;
                    PopUpButton.Enabled = value;
                }
            }
        }

        public override void ViewDidUnhide()
        {
            base.ViewDidUnhide();

            // _firstUnHide starts true, so this block runs on the first unhide only.
            if (_firstUnHide)
            {
                _studioViewModel.ControlLoadedCommand.Execute(null);
                _firstUnHide = false;
            }
        }

        private BBStyledHalfButton CreateSignInButton()
        {
            var button = new BBStyledHalfButton(HalfButtonRoundedSide.Left)
            {
                Title = Mirilix.Core.Localization.Properties.Resources.StrStudioSignIn,
            };

            button.Activated += (sender, args) => _studioViewModel.LoginCommand.Execute(null);

            return button;
        }

        private BBStyledHalfButton CreatePopUpButton()
        {
            // FirstOrDefault gives null when no server is active, which leaves the button without
            // a server icon.
            var button = new IconHalfButton(HalfButtonRoundedSide.Right)
            {
                ActiveServer = _studioViewModel.ServerConfigViewModels.FirstOrDefault(x => x.IsActiveServer)
            };
            
           
            button.Activated += (sender, args) =>
            {
                // The menu is rebuilt on every click, anchored to a rectangle the size of this
                // view. After Show returns, the active server is read again so the icon matches
                // it.
                CreateContextMenu().Show(new BBRectangleF(0, 0, (float) Frame.Width, (float) Frame.Height), this);
                ((IconHalfButton)sender).ActiveServer = _studioViewModel.ServerConfigViewModels.FirstOrDefault(x => x.IsActiveServer);
            };

            return button;
        }

        private NativeMenu CreateContextMenu()
        {
            // Items go in this order: separator, one item per server, separator, then Manage
            // Servers, which is built first but added last.
            var contextMenu = new NativeMenu();

            var manageServers = new NativeMenuItem(
                Mirilix.Core.Localization.Properties.Resources.StrManageServersDot3X,
                (s, e) => _studioViewModel.ShowManageServersViewCommand.Execute(null), _iconManage.GetImage());

            contextMenu.AddMenuItem(new NativeMenuSeparator());

            foreach (var server in _studioViewModel.ServerConfigViewModels)
            {
                // Each server item shows its URL and icon and is checked when active; selecting it
                // passes its URL to SwitchServerCommand. The foreach variable is fresh per
                // iteration, so each lambda keeps its own server.
                var icon = new VectorThemedIcon(server.Image).GetImage();
                var serverItem = new NativeMenuItem(
                    server.ServerUrl,
                    (s, e) => _studioViewModel.SwitchServerCommand.Execute(server.ServerUrl),
                    icon)
                {
                    Toggled = server.IsActiveServer
                };

                contextMenu.AddMenuItem(serverItem);
            }
                    contextMenu.AddMenuItem(new NativeMenuSeparator());

            contextMenu.AddMenuItem(manageServers);

            return contextMenu;
        }
    }
}
