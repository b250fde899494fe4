/*
 * Builds the header for the attendee list, with two toolbar buttons: attendee access and invite.
 * Each button runs its view model command when clicked and is hidden while that command cannot
 * execute. Both buttons are created lazily and cached, so GetButtons and CreateAttendeeButton hand
 * out the same instances. The CanExecuteChanged events of both commands are subscribed in the
 * constructor and removed in Dispose, and both lead to one refresh that sets visibility on the
 * main thread.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities;
using Mirilix.Framework.Menu;
using ElriLio.UIControls;
using Mirilix.MacCommon.Properties;
using CoreGraphics;
using Mac.Common.ToolStrip;
using PlatformCommon;

namespace Mac.Common
{
    public class AttendeeHeaderView : HeaderViewWithButtons
    {
        readonly StudioSessionViewModel _viewModel;
        
        ToolStripButton _attendeeAccessButton;
        ToolStripButton _inviteAttendeeButton;
       
        public AttendeeHeaderView(StudioSessionViewModel pViewModel) : base(pViewModel, " " + Mirilix.Core.Localization.CoreLocBind.Strings.StrAttendees)
        {
            _viewModel = pViewModel;            
            // This runs before either button exists. The refresh only queues its work, but that
            // work dereferences both button fields, so they must have been created through
            // GetButtons or CreateAttendeeButton by the time the main thread runs it.
            UpdateHiddenButtons();
            _viewModel.InviteAttendeesCommand.CanExecuteChanged += OnInviteCanExecuteChanged;
            _viewModel.AttendeeAccessCommand.CanExecuteChanged += OnAttendeeAccessCanExecuteChanged;
        }
        
        protected override void Dispose(bool disposing)
        {
            _viewModel.InviteAttendeesCommand.CanExecuteChanged -= OnInviteCanExecuteChanged;
            _viewModel.AttendeeAccessCommand.CanExecuteChanged -= OnAttendeeAccessCanExecuteChanged;
            base.Dispose(disposing);
        }

        void OnAttendeeAccessCanExecuteChanged(object sender, EventArgs e)
        {
            UpdateHiddenButtons();
        }

        void OnInviteCanExecuteChanged(object sender, EventArgs e)
        {
            UpdateHiddenButtons();
        }

        void UpdateHiddenButtons()
        {
            // The refresh is queued onto the main thread, so the Hidden changes happen there
            // whatever thread raised CanExecuteChanged. Each command is asked with a null
            // parameter, the same one the click handlers pass to Execute.
            BeginInvokeOnMainThread(() =>
             {
                 _attendeeAccessButton.Hidden = !_viewModel.AttendeeAccessCommand.CanExecute(null);
                 _inviteAttendeeButton.Hidden = !_viewModel.InviteAttendeesCommand.CanExecute(null);
             });
        }
       
        protected override List<NSView> GetButtons()
        {
            return new List<NSView> { CreateAttendeeButton(), CreateInviteButton() };
        }
        
        public NSView CreateAttendeeButton()
        {
            // The first call creates the button and later calls return the cached one. That keeps
            // the instance GetButtons places in the header the same one UpdateHiddenButtons hides.
            if (_attendeeAccessButton == null)
            {
                _attendeeAccessButton = new ToolStripButton(new ThemedIcon(ResourcesMac.IconLock_Dark, ResourcesMac.IconLock_Light, null), Mirilix.Core.Localization.CoreLocBind.Strings.StrAttendeeAccess, new CGRect(0, 0, 20, 20), (s, e) => _viewModel.AttendeeAccessCommand.Execute(null));
                _attendeeAccessButton.TranslatesAutoresizingMaskIntoConstraints = false;
            }

            return _attendeeAccessButton;
        }

        NSView CreateInviteButton()
        {
            if (_inviteAttendeeButton == null)
            {
                _inviteAttendeeButton = new ToolStripButton(new ThemedIcon(ResourcesMac.Email_Dark, ResourcesMac.Email_Light, null), Mirilix.Core.Localization.CoreLocBind.Strings.StrInvite, new CGRect(0, 0, 20, 20), (s, e) => _viewModel.InviteAttendeesCommand.Execute(null));
                _inviteAttendeeButton.TranslatesAutoresizingMaskIntoConstraints = false;

            }

            return _inviteAttendeeButton;
        }
    }
}
