/*
 * Shows the attendees section header with two toolbar buttons, attendee access and invite, that
 * run commands on a StudioSessionViewModel. Each button is visible only while its command can
 * execute. Visibility is recomputed on the main thread at construction and whenever either command
 * raises CanExecuteChanged, and Dispose detaches these handlers. The buttons are created lazily,
 * so both GetButtons calls made by the base class receive the same instances.
 */
using System;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Apple.Resources;
using Mirilix.MacCommon.Properties;
using AppKit;
namespace Mac.Common
{
	public class AttendeeHeaderCell : AHeaderCellWithButtons
	{
		/// <summary>
		/// The base constructor runs first and creates the buttons through GetButtons, before
		/// ViewModel is assigned. UpdateHiddenButtons reads ViewModel, so it must come after the
		/// assignment.
		/// </summary>
		public AttendeeHeaderCell(StudioSessionViewModel pViewModel) : base(" " + Resources.StrAttendees)
		{
			ViewModel = pViewModel;
			UpdateHiddenButtons ();
			ViewModel.PropertyChanged += HandlePropertyChanged; 
			ViewModel.InviteAttendeesCommand.CanExecuteChanged += HandleInviteCanExecuteChanged;
			ViewModel.AttendeeAccessCommand.CanExecuteChanged += ViewModel_AttendeeAccessCommand_CanExecuteChanged;
		}

		/// <summary>
		/// Gets the attendee settings button.
		/// </summary>
		/// <value>The attendee settings button.</value>
		public ToolStrip.ToolStripButton AttendeeAccessButton {
			get;
			private set;
		}

		/// <summary>
		/// Gets the invite attendee button.
		/// </summary>
		/// <value>The invite attendee button.</value>
		public ToolStrip.ToolStripButton InviteAttendeeButton {
			get;
			private set;
		}

		public StudioSessionViewModel ViewModel {
			get;
			private set;
		}

		void HandlePropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{

		}

		void ViewModel_AttendeeAccessCommand_CanExecuteChanged (object sender, System.EventArgs e)
		{
			UpdateHiddenButtons ();
		}

		void HandleInviteCanExecuteChanged (object sender, System.EventArgs e)
		{
			UpdateHiddenButtons ();
		}

		/// <summary>
		/// Removing the handlers means the view model's commands no longer reference this view once
		/// it is disposed.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			ViewModel.PropertyChanged -= HandlePropertyChanged;
			ViewModel.InviteAttendeesCommand.CanExecuteChanged -= HandleInviteCanExecuteChanged;
			ViewModel.AttendeeAccessCommand.CanExecuteChanged -= ViewModel_AttendeeAccessCommand_CanExecuteChanged;
		}

		void UpdateHiddenButtons()
		{
			// The update is queued on the main thread, so a CanExecuteChanged raised on any thread
			// can still set Hidden. Because it is queued, the change happens after this method
			// returns.
			BeginInvokeOnMainThread (() => {
				// The commands are queried with a null parameter, the same value passed when they
				// are executed.
				AttendeeAccessButton.Hidden = !ViewModel.AttendeeAccessCommand.CanExecute(null);
				InviteAttendeeButton.Hidden = !ViewModel.InviteAttendeesCommand.CanExecute(null);
			});
		}

		protected override System.Collections.Generic.List<AppKit.NSView> GetButtons()
		{
			var lst = new System.Collections.Generic.List<AppKit.NSView>();
			lst.Add (CreateAttendeeButton ());
			lst.Add (CreateInviteButton ());
			return lst;
		}

		/// <summary>
		/// Creates and returns the attendee settings button.
		/// </summary>
		/// <returns>The attendee settings button.</returns>
		public NSView CreateAttendeeButton()
		{
			// The null check makes repeated calls return the one cached button. Without it, the
			// two GetButtons calls in the base class would create two different buttons.
			if(AttendeeAccessButton == null)
			{
				// The 20 by 20 frame is only a starting size; the constraints set in the base
				// class make the button square to the header's height.
				AttendeeAccessButton = new ToolStrip.ToolStripButton (ResourcesMac.LockRed,
					Resources.StrAttendeeAccess,
					new CoreGraphics.CGRect (0, 0, 20, 20),
					LaunchAttendeeAccess);
				AttendeeAccessButton.TranslatesAutoresizingMaskIntoConstraints = false;
			}
			return AttendeeAccessButton;
		}
			

		/// <summary>
		/// Creates and returns the invite button.
		/// </summary>
		/// <returns>The invite button.</returns>
		private NSView CreateInviteButton()
		{
			if(InviteAttendeeButton == null)
			{
				InviteAttendeeButton = new ToolStrip.ToolStripButton (ResourcesMac.Email,
					Resources.StrInvite,
					new CoreGraphics.CGRect (0, 0, 20, 20),
					LaunchInviteAttendee);
				InviteAttendeeButton.TranslatesAutoresizingMaskIntoConstraints = false;
			}
			return InviteAttendeeButton;
		}

		/// <summary>
		/// Starts the attendee settings dialog process.
		/// </summary>
		private void LaunchAttendeeAccess(object sender, EventArgs e)
		{
			// The click only forwards to the command. Whether the button is shown at all is
			// decided by UpdateHiddenButtons.
			ViewModel.AttendeeAccessCommand.Execute(null);
		}

		/// <summary>
		/// Starts the attendee invite dialog process.
		/// </summary>
		private void LaunchInviteAttendee(object sender, EventArgs e)
		{
			ViewModel.InviteAttendeesCommand.Execute(null);
		}
	}
}
