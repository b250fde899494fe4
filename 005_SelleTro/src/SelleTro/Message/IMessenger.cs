/*
 * Contract with one method that sends an IAlertMessage as an alert.
 */
namespace SelleTro.Message
{
	public interface IMessenger
	{
		void SendAlertMessage(IAlertMessage pAlertMessage);
	}
}
