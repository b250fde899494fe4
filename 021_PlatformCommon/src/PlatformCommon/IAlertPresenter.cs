using Mirilix.PDF.JavaScript;

namespace PlatformCommon
{
	/// <summary>
	/// Shows the alerts that document scripts raise, with the platform's own alert.
	/// </summary>
	public interface IAlertPresenter
	{
		/// <summary>
		/// Shows the alert and waits for the user: 1 OK, 2 Cancel, 3 No, 4 Yes.
		/// </summary>
		int PresentBlockingJavascriptAlert (string pTitle, string pMessage, AlertButtonTypeEnum pButtonType);
	}
}
