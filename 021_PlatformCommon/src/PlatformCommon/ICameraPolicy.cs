/*
 * Camera policy where ShowCamera takes a file path and OnSelected reports a file name.
 */
namespace PlatformCommon
{
	public interface ICameraPolicy
	{
		event FileForCapture OnSelected;
		void ShowCamera(string pFilePath);
	}
}
