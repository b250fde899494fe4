/*
 * Handles email and open-file requests on macOS. Each recipient string is split on semicolons and
 * commas into a list, and a list stays null when its string is null. Files are launched as a
 * process whose working directory is the root.
 */
using System;
using System.Collections.Generic;

namespace PlatformCommon
{
	public class ExternalFileOpenerMac : IExternalFileOpener
	{
		public ExternalFileOpenerMac ()
		{
		}

		public void SendEmail(string pTo, string pCC, string pBCC, string pSubject, string pContent, string pFileName, string pMimeType)
		{
			List<String> to = null;
			List<String> cc = null;
			List<String> bcc = null;

			if (pTo != null)
			{
				// Parts are not trimmed or filtered: "a, b" yields "a" and " b", and "a;;b" yields
				// an empty middle entry.
				to = new List<string>(pTo.Split(new char[]{';',',' }));
			}

			if (pCC != null)
			{
				cc = new List<string>(pCC.Split(new char[] { ';', ',' }));
			}
				
			if (pBCC != null)
			{
				bcc = new List<string>(pBCC.Split(new char[] { ';', ',' }));
			}

			AApplicationBase.Core.Email(to, cc, bcc, pSubject, pContent, pFileName);
		}

		public void OpenFileExternally(string pFullPath)
		{
			var fileOpener = new System.Diagnostics.Process();
			String fileName = pFullPath;

			//Strip off prepended / as we are launching relative to root
			if (fileName.Length > 0 && fileName[0] == '/')
			{
				fileName = fileName.Substring(1);
			}

			// For example, "/docs/a.pdf" becomes "docs/a.pdf", which resolves against the "/"
			// working directory.
			fileOpener.StartInfo.FileName = fileName;
			fileOpener.StartInfo.WorkingDirectory = "/";
			fileOpener.Start();
		}
	}
}
