namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Sending an alert to attendees or groups of a session. This platform shows no dialog for it.
    /// </summary>
    public class AlertAttendeeOrGroupViewModel : AStudioDialogViewModel
    {
    }
}
