/*
 * Callback given a file name; the camera and file capture policies raise it on selection.
 */
namespace PlatformCommon
{
	public delegate void FileForCapture(string fileName);
}
