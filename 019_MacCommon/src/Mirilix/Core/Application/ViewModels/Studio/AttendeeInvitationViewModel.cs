using System.Windows.Input;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Inviting people to a session: InviteCommand sends the invitation to the e-mail addresses
    /// typed in.
    /// </summary>
    public class AttendeeInvitationViewModel : AStudioDialogViewModel
    {
        public string Emails { get; set; }

        public ICommand InviteCommand { get; set; }
    }
}
