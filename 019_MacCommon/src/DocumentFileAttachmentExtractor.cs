using System;
using System.Collections.Generic;
using System.IO;
using Mirilix.Apple.Resources;
using Mirilix.Core.Utilities;
using Mirilix.Framework;
using Mirilix.PDF;
using Mirilix.PDF.Util;
using Mirilix.Core.Framework.DocumentView;

namespace Mac.Common
{
	/// <summary>
	/// Takes a file attached to a document out of it: saves it where the user chooses, or opens
	/// it (a PDF as a document of its own, any other file with the system).
	/// </summary>
	public class DocumentFileAttachmentExtractor
	{
		private readonly ISaveOpenUtilities m_oSaveOpenUtilities;
		private readonly Func<Document, IDocumentContextCore> m_oFindDocumentContext;
		private readonly Action<Document> m_oActivateDocument;

		public DocumentFileAttachmentExtractor(ISaveOpenUtilities pSaveOpenUtilities, Func<Document, IDocumentContextCore> pFindDocumentContext, Action<Document> pActivateDocument)
		{
			m_oSaveOpenUtilities = pSaveOpenUtilities;
			m_oFindDocumentContext = pFindDocumentContext;
			m_oActivateDocument = pActivateDocument;
		}

		/// <summary>
		/// Asks where to save the attachment (under its own name and extension) and writes it
		/// there; false when the user cancels or it cannot be written.
		/// </summary>
		public bool SaveFileAttachment(FileAttachment pFileAttachment)
		{
			string sExtension = Path.GetExtension(pFileAttachment.FileName);
			List<string> oExtensions = new List<string>();
			if (!string.IsNullOrEmpty(sExtension))
			{
				oExtensions.Add(sExtension.TrimStart('.'));
			}
			SaveDialogResult oResult = m_oSaveOpenUtilities.GetSaveFileLocation(pFileAttachment.FileName, oExtensions, null, Resources.StrSaveAs);
			if (oResult == null || !oResult.OK || string.IsNullOrEmpty(oResult.FileName))
			{
				return false;
			}
			return pFileAttachment.ExtractFileTo(oResult.FileName);
		}

		/// <summary>
		/// A PDF is written to the temp folder and opened as a document, which is then brought to
		/// the front (or the open one of that file is); any other file is handed to the system.
		/// </summary>
		public bool OpenFileAttachment(FileAttachment pFileAttachment)
		{
			if (string.Compare(Path.GetExtension(pFileAttachment.FileName), ".pdf", true) != 0)
			{
				return pFileAttachment.OpenDocument();
			}

			string sPath = pFileAttachment.GetTempFileName();
			if (!pFileAttachment.ExtractFileTo(sPath))
			{
				PDFUtil.Report.Err("The file attachment could not be written to " + sPath);
				return false;
			}

			Documents.DocumentOpenResultEnu eResult;
			Document oDocument = Redline.Core.Documents.Open(sPath, false, out eResult);
			if (oDocument == null)
			{
				PDFUtil.Report.Err("The file attachment " + sPath + " could not be opened: " + eResult);
				return false;
			}
			if (m_oFindDocumentContext(oDocument) != null)
			{
				m_oActivateDocument(oDocument);
			}
			return true;
		}
	}
}
