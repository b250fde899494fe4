/*
 * Opens a file externally, and sends an email with to, cc, bcc, subject, content and a named file
 * of a given MIME type.
 */
namespace PlatformCommon
{
	public interface IExternalFileOpener
	{
		void OpenFileExternally(string pFullPath);
		void SendEmail (string pTo, string pCC, string pBCC, string pSubject, string pContent, string pFileName, string pMimeType);
	}
}
