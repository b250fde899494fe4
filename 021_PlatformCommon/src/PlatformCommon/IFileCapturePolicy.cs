/*
 * File capture policy that shows a file navigator and reports the chosen file name.
 */
namespace PlatformCommon
{
	public interface IFileCapturePolicy
	{
		event FileForCapture OnFileSelected;
		void ShowFileNavigator();
	}
}
