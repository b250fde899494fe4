using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Util.Report;
using ValviDor.Model.Core.Interfaces;
using PlatformCommon.Stamp;

namespace ValviDor.Model.PDF.Core
{
	/// <summary>
	/// Makes stamps as PDF files in the stamp folder: one page of the stamp's size, framed in the
	/// line colour, with the subject in the text colour. The templates are the stamps already in
	/// the folder; they are read in a document list of their own, apart from the open documents.
	/// </summary>
	public class PDFStampCreator : IStampCreator
	{
		private const string STAMP_EXTENSION = ".pdf";
		private const string STAMP_FONT = "Helvetica";

		private readonly Documents _documents;
		private readonly Documents _templates = new Documents(null);
		private readonly string _folder;

		public PDFStampCreator(Documents pDocuments, string pFolder)
		{
			_documents = pDocuments;
			_folder = pFolder;
		}

		public IList<string> GetTemplateNames()
		{
			return StampUtil.GetStampList(_folder).Select(Path.GetFileNameWithoutExtension).ToList();
		}

		public bool TryGetTemplateSize(string pTemplateName, out float pWidth, out float pHeight)
		{
			pWidth = 0;
			pHeight = 0;
			Document template = OpenTemplate(pTemplateName);
			if (template == null || template.Pages.Count == 0)
			{
				return false;
			}
			BBRectangleF box = template.Pages[0].MediaBox;
			pWidth = box.Width;
			pHeight = box.Height;
			return true;
		}

		public string CreateStamp(string pSubject, string pAuthor, float pWidth, float pHeight, float pOpacity, BBColor pTextColor, BBColor pLineColor)
		{
			Directory.CreateDirectory(_folder);
			string path = GetFreePath(pSubject);

			Document stamp = _documents.CreateTempDocument(path);

			var builder = new ReportBuilder(stamp);
			builder.NewPage(pWidth, pHeight);
			// the temp document's blank first page goes: the stamp file holds the stamp's page alone
			stamp.DocCatalog.Pages.Delete(new List<int> { 0 }, false, false, true);
			builder.PCB.SetOpacity(Math.Max(0f, Math.Min(1f, pOpacity)));
			builder.PCB.SetStrokeRGB(pLineColor);
			builder.PCB.Rectangle(new BBRectangleF(0, 0, pWidth, pHeight));
			builder.PCB.Stroke();
			builder.PCB.SetFillRGB(pTextColor);
			builder.PCB.BeginText();
			builder.TextShow(STAMP_FONT, string.Empty, "Bold", pHeight / 2, pSubject);
			builder.PCB.EndText();

			stamp.DocumentInfo.Subject = pSubject;
			stamp.DocumentInfo.Author = pAuthor;
			stamp.SaveAs(path);
			StampUtil.StampAdded();
			return path;
		}

		private Document OpenTemplate(string pTemplateName)
		{
			if (string.IsNullOrEmpty(pTemplateName))
			{
				return null;
			}
			string path = Path.Combine(_folder, pTemplateName + STAMP_EXTENSION);
			Documents.DocumentOpenResultEnu result;
			Document template = _templates.Open(path, true, out result, false);
			return result == Documents.DocumentOpenResultEnu.Open ? template : null;
		}

		/// <summary>
		/// The stamp's file takes the subject as its name, numbered when that name is taken.
		/// </summary>
		private string GetFreePath(string pSubject)
		{
			string name = string.Join("_", pSubject.Split(Path.GetInvalidFileNameChars()));
			string path = Path.Combine(_folder, name + STAMP_EXTENSION);
			for (int i = 2; File.Exists(path); i++)
			{
				path = Path.Combine(_folder, name + " (" + i + ")" + STAMP_EXTENSION);
			}
			return path;
		}
	}
}
