using Mirilix.Apple.Resources;
using Mirilix.Core.Application.ViewModels.Studio;

namespace Mac.Common
{
	/// <summary>
	/// Asks for the e-mail addresses to invite to the session and hands them to the view model's
	/// invite command on OK.
	/// </summary>
	public class AttendeeInvitationDialog : TextInputDialog
	{
		public AttendeeInvitationDialog(AttendeeInvitationViewModel pViewModel)
			: base(Resources.StrInvite)
		{
			ViewModel = pViewModel;
			LeadingLabel.StringValue = Resources.StrEmailColon;
		}

		public AttendeeInvitationViewModel ViewModel { get; private set; }

		protected override int LeadingLabelWidth
		{
			get { return 80; }
		}

		protected override bool HasCancelButton
		{
			get { return true; }
		}

		public override void OkPressed()
		{
			base.OkPressed();
			ViewModel.Emails = InputTextField.StringValue;
			ViewModel.InviteCommand.Execute(null);
		}
	}
}
