/*
 * Maps file extensions to openers and sends a path to the opener for its extension. The handler
 * registers PDF, BTX, XML and six image extensions when it is constructed. Open finds the opener
 * through GetOpener and calls it. It shows a PDFFileFormateException as an alert and lets other
 * exceptions propagate. The small opener classes pass the path on to document, tool chest or
 * markup-list services.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Mirilix.Framework.User;


using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using static Mirilix.Framework.Redline;
using Mirilix.PDF;
using Mirilix.Core.Application;

namespace Mac.Common.FileOpener
{
	public class FileOpenHandlerMac : IFileOpenHandler
    {
    	private Dictionary<string, IFileOpener> m_oFileOpeners;

    	public FileOpenHandlerMac() 
		{
			// Case is ignored under the current culture, so ".PDF" finds the opener registered for
			// ".pdf".
			m_oFileOpeners = new Dictionary<string, IFileOpener>(StringComparer.CurrentCultureIgnoreCase);
            Register(".pdf", new PDFFileOpener());
            Register(".btx", new BTXFileOpener());
            Register(".xml", new XMLFileOpener());

            // One image opener serves all six image extensions, and its DPI and colorspace
            // preferences are read only once, here.
            ImageFileOpener imageFileOpener = new ImageFileOpener(new ImageToPDF(true, APreferences.Keg.ImportImageDPI, false, APreferences.Keg.ImportImageColorspace), Mirilix.Framework.Redline.Core.Documents, true, new ProgressDialogPolicyMac());
            Register(".tiff", imageFileOpener);
            Register(".tif", imageFileOpener);
            Register(".jpeg", imageFileOpener);
            Register(".jpg", imageFileOpener);
            Register(".png", imageFileOpener);
            Register(".gif", imageFileOpener);
		}

		/// <summary>
		/// The first registration wins: an existing opener is kept and returned, and the new one is
		/// dropped. Passing the bare extension works because Path.GetExtension(".pdf") returns
		/// ".pdf".
		/// </summary>
		public IFileOpener Register(string pExtension, IFileOpener pOpener)
        {
            var oOpener = GetOpener(pExtension);

            if (oOpener == null)
			{
				oOpener						= pOpener;
                m_oFileOpeners.Add(pExtension, pOpener);
			}

            return oOpener;
        }

		public FileOpenResult Open(string pFile)
		{
            var oOpener = GetOpener(pFile);
            if (oOpener != null)
            {
                try
                {
                    return oOpener.Open(pFile);
                }
                catch(PDFFileFormateException pExc)
                {
					Common.Application.AApplicationMac.Core.ShowErrorAlert(
                        Mirilix.Apple.Resources.Resources.Error, pExc.Message);
                    return FileOpenResult.Error;
                }
            }
            // Reached only when no opener matches the extension; the miss is tracked before Error
            // is returned.
            Xamarin.Insights.Track("FileOpenHandlerMac.Open with filename: " + pFile, null);

            return FileOpenResult.Error;
		}

        public IFileOpener GetOpener(string pFile)
        {
            // The extension keeps its dot, so "plan.tif" gives ".tif". A name with no extension
            // gives an empty string, which matches no key.
            var sExtension = Path.GetExtension(pFile);
            if (sExtension == null)
                return null;

            IFileOpener oOpener;
            m_oFileOpeners.TryGetValue(sExtension, out oOpener);

            return oOpener;
        }
    }

	public class PDFFileOpener : IFileOpener
	{
		public PDFFileOpener() {}

		public FileOpenResult Open(string pFile)
		{
			Mirilix.PDF.Documents.DocumentOpenResultEnu     eResult = Mirilix.PDF.Documents.DocumentOpenResultEnu.Ok;

			try
			{
				Mirilix.Framework.Redline.Core.Documents.Open(pFile, false, out eResult);

				// Any open status other than Ok falls through to Error without an alert.
				if (eResult == Mirilix.PDF.Documents.DocumentOpenResultEnu.Ok)
					return FileOpenResult.Success;
			}
			catch (Exception pException)
			{
				Common.Application.AApplicationMac.Core.ShowErrorAlert(Mirilix.Apple.Resources.Resources.StrError, pException.Message);
			}

			return FileOpenResult.Error;
		}
	}

	public class BTXFileOpener : IFileOpener
	{
		public BTXFileOpener() {}

		public FileOpenResult Open(string pFile) 
		{
            Common.Application.AApplicationMac.Core.ToolChest.ImportBTXFile(pFile, null);

		    // Success is reported whenever the import call returns without throwing.
		    return FileOpenResult.Success;
		}
	}

	public class XMLFileOpener : IFileOpener
	{
		public XMLFileOpener() {}

		public FileOpenResult Open(string pFile) 
		{
			Common.Application.AApplicationMac.Core.MarkupList.ImportCustomColumnFile(pFile);

            return FileOpenResult.Success;
		}
	}
}
