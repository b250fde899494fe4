// Stand-in for the PDF engine: a document's annotations as one collection, with comment import, export and rebuild.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Mirilix.PDF.Annotations;

namespace Mirilix.PDF
{
	/// <summary>All annotations of a document's pages. Comments are exported as FDF (.fdf) or as a markup XML file (.bax,
	/// .xml), each annotation with its page, class and data (Annotation.GetData); importing reads either back, or the
	/// annotations of a PDF file, onto the pages of the same index; an FDF or XML file that is not one is reported. Rebuilding from text parses nothing and reports false.</summary>
	public partial class DocumentAnnotations : IEnumerable<Annotation>
	{
		readonly Document m_oDocument;
		readonly IEnumerable<Annotation> m_oAnnotations;

		public DocumentAnnotations (Document pDocument, IEnumerable<Annotation> pAnnotations)
		{
			m_oDocument = pDocument;
			m_oAnnotations = pAnnotations;
		}

		public bool ImportComments (string pPath, bool pFlag1, bool pFlag2, HandlerPromptPassword pPromptPassword)
		{
			List<(int Page, string Class, string Id, string Data)> items;
			try {
				string ext = Path.GetExtension (pPath).ToLowerInvariant ();
				if (ext == ".pdf") {
					var source = Document.FromFile (m_oDocument.Documents, pPath);
					items = source.Pages.SelectMany (p => p.Annotations.Select (a => (p.Index, a.GetType ().FullName, a.NameID, a.GetData ()))).ToList ();
				} else if (ext == ".fdf")
					items = ReadFdf (File.ReadAllText (pPath, Encoding.Latin1));
				else {
					var root = XDocument.Load (pPath).Root;
					if (root.Name != "Markups" || root.Elements ("Markup").Any (e => e.Attribute ("Page") == null))
						throw new FormatException ("Not a markup XML file.");
					items = root.Elements ("Markup").Select (e => ((int)e.Attribute ("Page"), (string)e.Attribute ("Class"), (string)e.Attribute ("ID"), e.Value)).ToList ();
				}
			} catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Xml.XmlException || ex is FormatException) {
				m_oDocument.Documents?.RaiseDocError (m_oDocument, ex.Message);
				return false;
			}
			var ids = new HashSet<string> (this.Select (a => a.NameID));
			foreach (var item in items) {
				if (item.Page < 0 || item.Page >= m_oDocument.Pages.Count || (item.Id != null && ids.Contains (item.Id)))
					continue;
				var a = m_oDocument.Pages [item.Page].Annotations.Add (item.Class, item.Data, true, false);
				if (a == null)
					continue;
				a.NameID = item.Id ?? a.NameID;
				m_oDocument.Documents?.RaiseAnnotationAdd (a);
			}
			m_oDocument.DoDirtyUpdate (items.Count > 0);
			return true;
		}

		public bool ExportComments (string pPath, bool pFlag1, bool pFlag2)
		{
			var list = this.Where (a => a.Page != null).ToList ();
			try {
				if (Path.GetExtension (pPath).Equals (".fdf", StringComparison.OrdinalIgnoreCase))
					File.WriteAllText (pPath, WriteFdf (list), Encoding.Latin1);
				else
					new XDocument (new XElement ("Markups", new XAttribute ("Document", m_oDocument.FileName),
						list.Select (a => new XElement ("Markup", new XAttribute ("Page", a.Page.Index), new XAttribute ("Class", a.GetType ().FullName),
							new XAttribute ("ID", a.NameID), a.GetData ())))).Save (pPath);
			} catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) {
				m_oDocument.Documents?.RaiseDocError (m_oDocument, ex.Message);
				return false;
			}
			return true;
		}

		public bool Rebuild (string pText) => false;

		static string PdfString (string s) => "(" + Regex.Replace (s ?? string.Empty, @"[\\()\n\r]", m => m.Value == "\n" ? "\\n" : m.Value == "\r" ? "\\r" : "\\" + m.Value) + ")";

		/// <summary>An FDF file: its /Annots, one object each, with the standard keys and the data under /BBData.</summary>
		string WriteFdf (List<Annotation> pList)
		{
			var inv = CultureInfo.InvariantCulture;
			var sb = new StringBuilder ("%FDF-1.2\n1 0 obj\n<< /FDF << /F ").Append (PdfString (m_oDocument.FileName)).Append (" /Annots [");
			sb.Append (string.Join (" ", pList.Select ((a, i) => (i + 2) + " 0 R"))).Append ("] >> >>\nendobj\n");
			for (int i = 0; i < pList.Count; i++) {
				var a = pList [i];
				var r = a.Rect;
				sb.Append (i + 2).Append (" 0 obj\n<< /Type /Annot /Subtype /").Append (a.GetType ().Name.Replace ("Annotation", ""))
					.Append (" /Page ").Append (a.Page.Index).Append (" /Rect [").Append (string.Format (inv, "{0} {1} {2} {3}", r.Left, r.Top, r.Right, r.Bottom))
					.Append ("] /NM ").Append (PdfString (a.NameID)).Append (" /Contents ").Append (PdfString (a.Contents)).Append (" /Subj ").Append (PdfString (a.Subject))
					.Append (" /BBClass ").Append (PdfString (a.GetType ().FullName)).Append (" /BBData ").Append (PdfString (a.GetData ())).Append (" >>\nendobj\n");
			}
			return sb.Append ("trailer\n<< /Root 1 0 R >>\n%%EOF\n").ToString ();
		}

		static List<(int, string, string, string)> ReadFdf (string pText)
		{
			if (!pText.StartsWith ("%FDF", StringComparison.Ordinal))
				throw new FormatException ("Not an FDF file.");
			var items = new List<(int, string, string, string)> ();
			foreach (Match m in Regex.Matches (pText, @"/Type\s*/Annot\b(.*?)endobj", RegexOptions.Singleline)) {
				string body = m.Groups [1].Value;
				string subtype = Regex.Match (body, @"/Subtype\s*/(\w+)").Groups [1].Value;
				var page = Regex.Match (body, @"/Page\s+(\d+)");
				string data = ReadString (body, "/BBData");
				if (data == null) {
					var rect = Regex.Match (body, @"/Rect\s*\[([^\]]*)\]").Groups [1].Value.Split ((char[])null, StringSplitOptions.RemoveEmptyEntries)
						.Select (f => float.Parse (f, CultureInfo.InvariantCulture)).ToArray ();
					data = rect.Length == 4 ? string.Format (CultureInfo.InvariantCulture, "Rect={0},{1},{2},{3}\n", rect [0], rect [1], rect [2] - rect [0], rect [3] - rect [1]) : "";
					data += "Contents=" + ReadString (body, "/Contents") + "\n";
				}
				items.Add ((page.Success ? int.Parse (page.Groups [1].Value) : 0, ReadString (body, "/BBClass") ?? subtype, ReadString (body, "/NM"), data));
			}
			return items;
		}

		/// <summary>The literal string after the key, its escapes undone; null when the key is not there.</summary>
		static string ReadString (string pBody, string pKey)
		{
			var m = Regex.Match (pBody, Regex.Escape (pKey) + @"\s*\(");
			if (!m.Success)
				return null;
			var sb = new StringBuilder ();
			int depth = 0;
			for (int i = m.Index + m.Length; i < pBody.Length; i++) {
				char c = pBody [i];
				if (c == '\\' && i + 1 < pBody.Length) {
					char n = pBody [++i];
					sb.Append (n == 'n' ? '\n' : n == 'r' ? '\r' : n == 't' ? '\t' : n);
				} else if (c == ')' && depth == 0)
					break;
				else {
					depth += c == '(' ? 1 : c == ')' ? -1 : 0;
					sb.Append (c);
				}
			}
			return sb.ToString ();
		}

		public IEnumerator<Annotation> GetEnumerator () => m_oAnnotations.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}
}
