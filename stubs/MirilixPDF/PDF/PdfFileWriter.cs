// Stand-in for the PDF engine: writes a document as a PDF file (page tree, annotations, measures and view ports, header and footer records, page labels, bookmarks, the information dictionary; each page's own content and the content built onto it), encrypted when it has passwords.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.OptionalContent;
using Mirilix.PDF.Outlines;

namespace Mirilix.PDF
{
	/// <summary>
	/// Writes the page tree (sizes, rotation), each page's annotations (the standard keys, a text markup's /QuadPoints, a link's action /A, a stamp its /AP (cut from a page, or placed from a stamp file), plus /BBType and /BBData,
	/// the engine's own keys that carry the annotation's properties as Annotation.GetData gives them (a markup's captures, names and bytes, among them), its modified date /M,
	/// a markup's /CreationDate, the markup a reply answers (/IRT) and its review states, "model=state" lines (each with its date and author after tabs) under
	/// /BBStates; a measurement's scale as its /Measure and its depth unit under /BBDepthUnit; markups flattened
	/// recoverably are kept the same way under the page's /BBFlattened, the headers and footers applied to it as their record
	/// under /BBHeaderFooter, each on its layer by /OC; its view ports, /VP, the whole page's marked /BBWholePage), the layers (the catalog's /OCProperties: each /OCG's name, which
	/// are hidden and locked, and their order and nesting, /Order), the custom markup columns (the catalog's /BBColumns), the page
	/// labels set on pages, the outline and the document's information (/Info). Each page's own content is written back with its resources and the objects they
	/// name, copied from the file the page came from; content built onto a page (a report's text and graphics, with its fonts and opacities) is added to it, and pages overlaid on it are drawn as forms, each placed by its matrix and marked with its layer.
	/// </summary>
	internal static class PdfFileWriter
	{
		static readonly CultureInfo s_oInv = CultureInfo.InvariantCulture;

		public static void Write (Document pDocument, string pPath, bool pCompress = false) => File.WriteAllBytes (pPath, ToBytes (pDocument, pDocument.Security, pCompress));

		/// <summary>The document as a PDF, its streams Flate-compressed where asked, else plain; encrypted by the security handler
		/// where one is given.</summary>
		public static byte[] ToBytes (Document pDocument, Mirilix.PDF.Security.StandardSecurity pSecurity = null, bool pCompress = false)
		{
			var objects = new List<string> { null, null };
			int Add (string body) { objects.Add (body); return objects.Count; }
			var pages = pDocument.Pages.ToList ();
			// page objects first, so their numbers are known to the outline
			int firstPage = objects.Count + 1;
			foreach (var p in pages)
				objects.Add (null);
			// the layers, so their numbers are known to the annotations on them
			var layers = new Dictionary<OCGroup, int> ();
			foreach (var g in pDocument.DocCatalog.OCProperties?.GetOCGroups () ?? new List<OCGroup> ())
				if (!layers.ContainsKey (g))
					layers [g] = Add ("<< /Type /OCG /Name " + Text (g.Name ?? "") + " >>");
			// the annotations' numbers, known to the replies that answer them (/IRT)
			var numbers = pages.SelectMany (p => p.Annotations).Distinct ().ToDictionary (a => a, a => Add (null));
			// each measure once, named by the view ports and markups that share it
			var measures = new Dictionary<Measure, int> ();
			// each object of a page's own content once, by the objects of its file and its number there
			var copied = new Dictionary<(object, string), int> ();
			int MeasureNumber (Measure m) => measures.TryGetValue (m, out int n) ? n : measures [m] = Add (MeasureBody (m));
			// a form of a page's content, with its resources and the objects they name, over the box
			int Form (OwnContent own, BBRectangleF box) => Add ("<< /Type /XObject /Subtype /Form /BBox " + Box (box) + " /Resources "
				+ Copy (own.Resources, own.Objects, objects, copied) + " /Length " + own.Stream.Length + " >>\nstream\n" + own.Stream + "\nendstream");
			// a stamp made from an area of a page (SetPageAsStamp) shows it, a stamp placed from a stamp file that file's first
			// page: its normal appearance is a form of that page's content over the area or the page (its BBox)
			string Appearance (Annotation a)
			{
				if (!(a is AnnotationBRXStamp s) || string.IsNullOrEmpty (s.ContentPDF) && !PdfFileReader.IsPdf (s.BRXFileName))
					return "";
				var read = PdfFileReader.ReadPages (string.IsNullOrEmpty (s.ContentPDF) ? File.ReadAllBytes (s.BRXFileName) : Convert.FromBase64String (s.ContentPDF), out var source);
				var own = read.Count == 0 ? null : PdfFileReader.ReadContent (read [0].Body, source);
				return own == null ? "" : " /AP << /N " + Form (own, s.BBox) + " 0 R >>";
			}
			// a link's action, after its appearance
			string Linked (Annotation a) => Appearance (a) + (a is AnnotationHyperlink link ? Action (link.ActionClick, pages, firstPage) : "");
			for (int i = 0; i < pages.Count; i++) {
				var p = pages [i];
				var annots = p.Annotations.Select (a => { objects [numbers [a] - 1] = AnnotationBody (a, firstPage + i, layers, numbers, MeasureNumber, Linked); return numbers [a]; }).ToList ();
				var flattened = p.Flattened.Select (a => Add (AnnotationBody (a, firstPage + i, layers, numbers, MeasureNumber, Linked))).ToList ();
				var ports = (p.ViewPortWholePage == null ? p.ViewPorts : p.ViewPorts.Prepend (p.ViewPortWholePage)).Select (v => Add ("<< /Type /Viewport /BBox " + Box (v.Rect)
					+ (v.Name != null ? " /Name " + Text (v.Name) : "") + (v.Measure != null ? " /Measure " + MeasureNumber (v.Measure) + " 0 R" : "")
					+ (v == p.ViewPortWholePage ? " /BBWholePage true" : "") + " >>")).ToList ();
				objects [firstPage + i - 1] = "<< /Type /Page /Parent 2 0 R /MediaBox " + Box (p.MediaBox) + " /CropBox " + Box (p.CropBox)
					+ " /Rotate " + p.Rotate + Refs ("Annots", annots) + Refs ("BBFlattened", flattened) + Refs ("VP", ports) + Content (p, Add, objects, copied, Form, layers)
					+ (p.HeaderFooterXML != null ? " /BBHeaderFooter " + Text (p.HeaderFooterXML) : "") + " >>";
			}
			var catalog = new StringBuilder ("<< /Type /Catalog /Pages 2 0 R");
			string labels = Labels (pages);
			if (labels != null)
				catalog.Append (" /PageLabels << /Nums [").Append (labels).Append ("] >>");
			if (pDocument.DocCatalog.BSIColumns?.Count > 0) {
				var xml = new StringBuilder ();
				using (var writer = System.Xml.XmlWriter.Create (xml, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
					pDocument.DocCatalog.BSIColumns.SaveToXml (writer);
				catalog.Append (" /BBColumns ").Append (Text (xml.ToString ()));
			}
			if (layers.Count > 0) {
				string Groups (IEnumerable<OCGroup> g) => "[" + string.Join (" ", g.Select (x => layers [x] + " 0 R")) + "]";
				// the layers in the document's order, those nested under one in an array after it
				string Order (OCOrder o) => "[" + string.Join (" ", o.Children.Where (c => c.OCGroup != null && layers.ContainsKey (c.OCGroup))
					.Select (c => layers [c.OCGroup] + " 0 R" + (c.Children.Count > 0 ? " " + Order (c) : ""))) + "]";
				catalog.Append (" /OCProperties << /OCGs ").Append (Groups (layers.Keys)).Append (" /D << /Order ").Append (Order (pDocument.DocCatalog.OCProperties.DefaultConfiguration.Order))
					.Append (" /OFF ").Append (Groups (layers.Keys.Where (g => !g.Visible))).Append (" /Locked ").Append (Groups (layers.Keys.Where (g => g.Locked))).Append (" >> >>");
			}
			var outline = pDocument.DocCatalog.Outline;
			if (outline != null && outline.Children.Count > 0) {
				int root = Add (null);
				var (first, last) = AddOutlineItems (outline.Children, root, objects, pages, firstPage);
				objects [root - 1] = "<< /Type /Outlines /First " + first + " 0 R /Last " + last + " 0 R /Count " + outline.Children.Count + " >>";
				catalog.Append (" /Outlines ").Append (root).Append (" 0 R");
			}
			objects [0] = catalog.Append (" >>").ToString ();
			objects [1] = "<< /Type /Pages /Kids [" + string.Join (" ", pages.Select ((p, i) => (firstPage + i) + " 0 R")) + "] /Count " + pages.Count + " >>";

			// the information dictionary: the built-in entries set, then the custom ones
			var entries = pDocument.DocumentInfo.GetBuiltAllInInfo ().Concat (pDocument.DocumentInfo.CustomInfo).Where (kv => kv.Value != null).ToList ();
			int info = entries.Count == 0 ? 0 : Add ("<< " + string.Join (" ", entries.Select (kv => Name (kv.Key) + " " + Text (kv.Value))) + " >>");
			int encrypt = pSecurity == null ? 0 : Add (pSecurity.Dictionary);
			var pdf = new StringBuilder ("%PDF-1.7\n");
			var offsets = new List<int> ();
			for (int i = 0; i < objects.Count; i++) {
				offsets.Add (pdf.Length);
				string body = Stream (objects [i], pCompress);
				pdf.Append (i + 1).Append (" 0 obj\n").Append (pSecurity == null || i + 1 == encrypt ? body : pSecurity.Transform (i + 1, body, true)).Append ("\nendobj\n");
			}
			int xref = pdf.Length;
			pdf.Append ("xref\n0 ").Append (objects.Count + 1).Append ("\n0000000000 65535 f \n");
			foreach (int offset in offsets)
				pdf.Append (offset.ToString ("D10")).Append (" 00000 n \n");
			pdf.Append ("trailer\n<< /Size ").Append (objects.Count + 1).Append (" /Root 1 0 R");
			if (info > 0)
				pdf.Append (" /Info ").Append (info).Append (" 0 R");
			if (pSecurity != null)
				pdf.Append (" /Encrypt ").Append (encrypt).Append (" 0 R /ID [<").Append (Convert.ToHexString (pSecurity.ID)).Append ("> <").Append (Convert.ToHexString (pSecurity.ID)).Append (">]");
			pdf.Append (" >>\nstartxref\n").Append (xref).Append ("\n%%EOF\n");
			return Encoding.Latin1.GetBytes (pdf.ToString ());
		}

		/// <summary>The page's content stream and resources: its own content, with the objects its resources name, then the
		/// content built onto it, with its fonts and graphics states (opacities) added to the resources; the pages overlaid on it as forms (pForm) drawn behind or
		/// in front, each placed by its matrix (cm) and marked with its layer (/OC).</summary>
		static string Content (Page pPage, Func<string, int> pAdd, List<string> pObjects, Dictionary<(object, string), int> pCopied,
			Func<OwnContent, BBRectangleF, int> pForm, Dictionary<OCGroup, int> pLayers)
		{
			var own = pPage.OwnContent;
			if (pPage.Content.Length == 0 && own == null && pPage.Overlaid.Count == 0)
				return "";
			string built = pPage.Content.ToString ();
			string content = own == null ? built : built.Length == 0 ? own.Stream : "q\n" + own.Stream + "\nQ\n" + built;
			var forms = pPage.Overlaid.Select ((o, i) => (Name: "BBOverlay" + i, Form: pForm (o.Content, o.Box), o.Place, Layer: o.Layer != null && pLayers.TryGetValue (o.Layer, out int l) ? l : 0, o.Behind)).ToList ();
			string Draw (bool pBehind) => string.Concat (forms.Where (f => f.Behind == pBehind).Select (f => (f.Layer > 0 ? "/OC /" + f.Name + " BDC " : "")
				+ "q " + string.Join (" ", f.Place.Elements.Select (N)) + " cm /" + f.Name + " Do Q" + (f.Layer > 0 ? " EMC" : "") + "\n"));
			if (forms.Count > 0)
				content = Draw (true) + "q\n" + content + "\nQ\n" + Draw (false);
			int stream = pAdd ("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
			// the entries added to the resources' dictionaries: the built fonts and graphics states, the overlaid forms and their layers
			var added = new Dictionary<string, string> {
				["Font"] = string.Join (" ", pPage.ContentFonts.Select (f => "/" + f.Key + " " + pAdd ("<< /Type /Font /Subtype /Type1 /BaseFont /" + f.Value.Replace (" ", "") + " >>") + " 0 R")),
				["ExtGState"] = string.Join (" ", pPage.ContentGStates.Select (g => "/" + g.Key + " " + pAdd ("<< /Type /ExtGState /CA " + N (g.Value) + " /ca " + N (g.Value) + " >>") + " 0 R")),
				["XObject"] = string.Join (" ", forms.Select (f => "/" + f.Name + " " + f.Form + " 0 R")),
				["Properties"] = string.Join (" ", forms.Where (f => f.Layer > 0).Select (f => "/" + f.Name + " " + f.Layer + " 0 R")) };
			string resources = own?.Resources ?? "<< >>";
			// an own dictionary in place of its reference, to take the entries added
			foreach (var key in added.Keys.Where (k => added [k].Length > 0)) {
				string value = PdfFileReader.Value (resources, key);
				var r = Regex.Match (value ?? "", @"^(\d+)\s+\d+\s+R$");
				if (r.Success && own.Objects.TryGetValue (r.Groups [1].Value, out var dictionary))
					resources = Replace (resources, key, value, dictionary);
			}
			if (own != null)
				resources = Copy (resources, own.Objects, pObjects, pCopied);
			foreach (var key in added.Keys.Where (k => added [k].Length > 0)) {
				string value = PdfFileReader.Value (resources, key);
				resources = value == null ? resources.Insert (resources.IndexOf ("<<", StringComparison.Ordinal) + 2, " /" + key + " << " + added [key] + " >>")
					: Replace (resources, key, value, value.Insert (value.LastIndexOf (">>", StringComparison.Ordinal), added [key] + " "));
			}
			return " /Contents " + stream + " 0 R /Resources " + resources;
		}

		/// <summary>The dictionary's text with the value under the key replaced.</summary>
		static string Replace (string pDictionary, string pKey, string pValue, string pNew)
		{
			int at = pDictionary.IndexOf (pValue, pDictionary.IndexOf ("/" + pKey, StringComparison.Ordinal), StringComparison.Ordinal);
			return pDictionary.Substring (0, at) + pNew + pDictionary.Substring (at + pValue.Length);
		}

		/// <summary>The text with each object it names (outside stream data) copied once from its file's objects into this
		/// file's, renumbered; a page or page tree it names becomes null.</summary>
		static string Copy (string pText, Dictionary<string, string> pSource, List<string> pObjects, Dictionary<(object, string), int> pCopied)
		{
			var data = Regex.Match (pText, @">>\s*stream\r?\n");
			int end = data.Success ? data.Index : pText.Length;
			return Regex.Replace (pText.Substring (0, end), @"(?<![\d.])(\d+)\s+\d+\s+R\b", m => {
				string number = m.Groups [1].Value;
				if (!pSource.TryGetValue (number, out var body) || Regex.IsMatch (body, @"/Type\s*/Pages?\b"))
					return "null";
				if (!pCopied.TryGetValue ((pSource, number), out int n)) {
					pObjects.Add (null);
					n = pCopied [(pSource, number)] = pObjects.Count;
					pObjects [n - 1] = Copy (body, pSource, pObjects, pCopied);
				}
				return n + " 0 R";
			}) + pText.Substring (end);
		}

		static string AnnotationBody (Annotation a, int pPage, Dictionary<OCGroup, int> pLayers, Dictionary<Annotation, int> pNumbers, Func<Measure, int> pMeasure,
			Func<Annotation, string> pAppearance)
		{
			var r = a.Rect;
			var sb = new StringBuilder ("<< /Type /Annot /Subtype /").Append (Subtype (a)).Append (" /P ").Append (pPage).Append (" 0 R /Rect ")
				.Append (Box (r)).Append (" /NM ").Append (Text (a.NameID));
			if (a.Contents != null)
				sb.Append (" /Contents ").Append (Text (a.Contents));
			if (a.Subject != null)
				sb.Append (" /Subj ").Append (Text (a.Subject));
			if (a.Title != null)
				sb.Append (" /T ").Append (Text (a.Title));
			if (a.Icon != null)
				sb.Append (" /Name /").Append (a.Icon);
			if (a.OptionalContentGroup != null && pLayers.TryGetValue (a.OptionalContentGroup, out int layer))
				sb.Append (" /OC ").Append (layer).Append (" 0 R");
			sb.Append (" /C ").Append (Rgb (a.Color)).Append (" /CA ").Append (N (a.Opacity)).Append (" /M (").Append (Date (a.ModDate)).Append (')');
			if (a is AnnotationMarkup m) {
				sb.Append (" /CreationDate (").Append (Date (m.CreationDate)).Append (')');
				if (m.InReplyTo != null && pNumbers.TryGetValue (m.InReplyTo, out int irt))
					sb.Append (" /IRT ").Append (irt).Append (" 0 R");
				if (m.States.Count > 0)
					sb.Append (" /BBStates ").Append (Text (string.Join ("\n", m.States.Select (st => st.StateModel + "=" + st.State + "\t" + Date (st.ModDate) + "\t" + st.Title))));
				if (m.Measure != null)
					sb.Append (" /Measure ").Append (pMeasure (m.Measure)).Append (" 0 R");
				if (m.DepthUnit != null)
					sb.Append (" /BBDepthUnit ").Append (Unit (m.DepthUnit, m.DepthUnit.FirstMeasureUnit.Conversion, m.DepthUnit.Precision));
			}
			// a text markup's quadrilaterals, each corner upper left, upper right, lower left, lower right
			if (a is AnnotationTextMarkup t && t.QuadRects.Count > 0)
				sb.Append (" /QuadPoints [").Append (string.Join (" ", t.QuadRects.Select (q => string.Join (" ", new [] { q.Left, q.Bottom, q.Right, q.Bottom, q.Left, q.Top, q.Right, q.Top }.Select (N))))).Append (']');
			return sb.Append (pAppearance (a)).Append (" /BBType /").Append (a.Type).Append (" /BBData ").Append (Text (a.GetData ())).Append (" >>").ToString ();
		}

		/// <summary>A link's action dictionary (/A) of each kind the link dialog makes, as PDF 32000 12.6.4 gives it: a URI, a
		/// page of this document (/D: the page's reference and its view), a page of another file (/F; the page by its index) or
		/// a file to launch; nothing for another.</summary>
		static string Action (AAction pAction, List<Page> pPages, int pFirstPage)
		{
			switch (pAction) {
			case ActionURI u: return " /A << /S /URI /URI " + Literal (u.URI ?? "") + " >>";
			case ActionLaunch l: return " /A << /S /Launch /F " + Literal (l.FileName ?? "") + " >>";
			case ActionGoTo g when pPages.Contains (g.Page):
				return " /A << /S /GoTo /D " + Dest (g.Destination, (pFirstPage + pPages.IndexOf (g.Page)) + " 0 R") + " >>";
			case ActionGoToR r when r.Destination.Page != null || r.RemotePageIndex >= 0:
				return " /A << /S /GoToR /F " + Literal (r.FileName ?? "") + " /D " + Dest (r.Destination, (r.Destination.Page?.Index ?? r.RemotePageIndex).ToString ()) + " >>";
			}
			return "";
		}

		/// <summary>A destination array: the page (a reference, or an index in another file) and its view with its numbers.</summary>
		static string Dest (Destination d, string pPage)
			=> "[" + pPage + " /" + new [] { "XYZ", "Fit", "FitH", "FitBH", "FitR" } [(int) d.DesintationType] + string.Concat (d.Params.Select (p => " " + N (p))) + "]";

		/// <summary>A PDF literal string of the text's UTF-8 bytes; its backslashes, parentheses and '>' escaped.</summary>
		static string Literal (string s) => "(" + Regex.Replace (Encoding.Latin1.GetString (Encoding.UTF8.GetBytes (s)), @"[\\()>]", @"\$0") + ")";

		/// <summary>PDF's rectilinear measure dictionary: the ratio shown (/R), the X axis's units (/X: the target unit, whose /C
		/// turns points into it at the measure's scale, and its further links), distances (/D) and areas (/A) in the target
		/// unit, each with the measure's precision; a unit's size in points is the engine's own /BBPoints, the depth unit /BBDepthUnit.</summary>
		static string MeasureBody (Measure m)
		{
			var t = m.TargetUnit;
			var sb = new StringBuilder ("<< /Type /Measure /Subtype /RL /R ").Append (Text (m.DisplayRatio)).Append (" /X [").Append (Unit (t, m.ScaleFactor, m.Precision));
			for (int i = 1; i < t.Count; i++)
				sb.Append (' ').Append (NumberFormat (t [i].Unit, t [i].Conversion, m.Precision, t [i].Fraction));
			sb.Append ("] /D [").Append (NumberFormat (t.Name, 1, m.Precision, false)).Append ("] /A [").Append (NumberFormat ("sq " + t.Name, 1, m.Precision, false)).Append (']');
			if (m.DepthUnit != null)
				sb.Append (" /BBDepthUnit ").Append (Unit (m.DepthUnit, m.DepthUnit.FirstMeasureUnit.Conversion, m.Precision));
			return sb.Append (" >>").ToString ();
		}

		/// <summary>A unit's first number format, pC of it in a point, with its size in points.</summary>
		static string Unit (Mirilix.Types.Core.Measurements.MeasureUnit pUnit, double pC, int pPrecision) => NumberFormat (pUnit.Name, pC, pPrecision, false, pUnit.PointsPerUnit);

		/// <summary>A number format dictionary: pC of the unit in one of the one before it (the first: in a point), shown in decimals
		/// (/D 10 to the precision) or fractions; with the unit's size in points where given.</summary>
		static string NumberFormat (string pUnit, double pC, int pPrecision, bool pFraction, float pPoints = 0)
			=> "<< /Type /NumberFormat /U " + Text (pUnit ?? "") + " /C " + D (pC) + " /F /" + (pFraction ? "F" : "D") + " /D " + D (Math.Pow (10, Math.Max (0, pPrecision)))
				+ (pPoints > 0 ? " /BBPoints " + D (pPoints) : "") + " >>";

		/// <summary>The PDF subtype of the annotation's kind (its class is named after it).</summary>
		static string Subtype (Annotation a)
		{
			switch (a) {
			case AnnotationMeasureArea _: return "Polygon";
			case AnnotationMeasurePerimeter _: return "PolyLine";
			case AnnotationHyperlink _: return "Link";
			case AnnotationBRXStamp _: return "Stamp";
			case AnnotationUnderline { Mode: AnnotationUnderline.UnderlineModeEnum.Squiggly }: return "Squiggly";
			}
			string name = a.GetType ().Name.Replace ("Annotation", "");
			return new [] { "Line", "Ink", "FreeText", "Text", "Polygon", "PolyLine", "Square", "Circle", "FileAttachment", "Caret", "Redact", "Highlight", "Underline", "StrikeOut", "Popup" }
				.FirstOrDefault (s => s.Equals (name, StringComparison.OrdinalIgnoreCase)) ?? "Square";
		}

		/// <summary>One /Nums entry where a page's label is its own, and a decimal range where numbering goes on after one.</summary>
		static string Labels (List<Page> pPages)
		{
			var nums = new StringBuilder ();
			bool own = false;
			for (int i = 0; i < pPages.Count; i++) {
				string label = pPages [i].OwnLabel;
				if (label != null)
					nums.Append (i).Append (" << /P ").Append (Text (label)).Append (" >> ");
				else if (own)
					nums.Append (i).Append (" << /S /D /St ").Append (i + 1).Append (" >> ");
				own = label != null;
			}
			return nums.Length == 0 ? null : nums.ToString ().TrimEnd ();
		}

		static (int First, int Last) AddOutlineItems (List<OutlineItem> pItems, int pParent, List<string> pObjects, List<Page> pPages, int pFirstPage)
		{
			var numbers = pItems.Select (i => { pObjects.Add (null); return pObjects.Count; }).ToList ();
			for (int i = 0; i < pItems.Count; i++) {
				var item = pItems [i];
				var sb = new StringBuilder ("<< /Title ").Append (Text (item.Title ?? "")).Append (" /Parent ").Append (pParent).Append (" 0 R");
				if (i > 0)
					sb.Append (" /Prev ").Append (numbers [i - 1]).Append (" 0 R");
				if (i < pItems.Count - 1)
					sb.Append (" /Next ").Append (numbers [i + 1]).Append (" 0 R");
				if (item.Flags != Mirilix.Types.Core.Enums.OutlineItemFlagEnu.None)
					sb.Append (" /F ").Append ((int) item.Flags);
				if (item.Color is BBColor c)
					sb.Append (" /C ").Append (Rgb (c));
				if (item.Children.Count > 0) {
					var (first, last) = AddOutlineItems (item.Children, numbers [i], pObjects, pPages, pFirstPage);
					sb.Append (" /First ").Append (first).Append (" 0 R /Last ").Append (last).Append (" 0 R /Count ").Append (item.IsOpen ? item.Children.Count : -item.Children.Count);
				}
				if (item.Action is ActionGoTo go && go.Page != null && pPages.Contains (go.Page)) {
					sb.Append (" /Dest [").Append (pFirstPage + pPages.IndexOf (go.Page)).Append (" 0 R ");
					sb.Append (go.Fit == DestinationFitEnu.XYZ ? "/XYZ " + N (go.Left) + " " + N (go.Top) + " " + N (go.Zoom) : "/Fit").Append (']');
				}
				pObjects [numbers [i] - 1] = sb.Append (" >>").ToString ();
			}
			return (numbers [0], numbers [numbers.Count - 1]);
		}

		/// <summary>A stream object with its data Flate-compressed (a compressed save, Publish As Compressed) or plain (any other
		/// save: Flate data is inflated); any other object, and a stream under another filter, as it is.</summary>
		static string Stream (string pObject, bool pCompress)
		{
			var start = Regex.Match (pObject ?? "", @"\A(<<.*?>>)\s*stream\r?\n", RegexOptions.Singleline);
			int stop = start.Success ? pObject.LastIndexOf ("endstream", StringComparison.Ordinal) : -1;
			string head = start.Groups [1].Value;
			var filter = Regex.Match (head, @"/Filter\s*(/\w+|\[[^\]]*\])");
			bool flate = filter.Success && filter.Groups [1].Value.Trim ('[', ']', ' ') == "/FlateDecode" && !head.Contains ("/DecodeParms");
			if (stop < start.Length || (pCompress ? filter.Success : !flate))
				return pObject;
			string data = pObject.Substring (start.Length, PdfFileReader.DataLength (head, pObject, start.Length, stop));
			if (pCompress) {
				var compressed = new MemoryStream ();
				using (var z = new System.IO.Compression.ZLibStream (compressed, System.IO.Compression.CompressionLevel.Optimal, true))
					z.Write (Encoding.Latin1.GetBytes (data));
				data = Encoding.Latin1.GetString (compressed.ToArray ());
			} else if ((data = PdfFileReader.Inflate (data)) == null)
				return pObject;
			head = pCompress ? "<< /Filter /FlateDecode" + head.Substring (2) : head.Remove (filter.Index, filter.Length);
			head = Regex.Replace (head, @"/Length\s+\d+(\s+\d+\s+R)?", "/Length " + data.Length);
			return head + "\nstream\n" + data + "\nendstream" + pObject.Substring (stop + 9);
		}

		/// <summary>A key with an array of references; nothing for none.</summary>
		static string Refs (string pKey, List<int> pNumbers) => pNumbers.Count == 0 ? "" : " /" + pKey + " [" + string.Join (" ", pNumbers.Select (n => n + " 0 R")) + "]";

		static string Box (BBRectangleF r) => "[" + N (r.Left) + " " + N (r.Top) + " " + N (r.Right) + " " + N (r.Bottom) + "]";

		/// <summary>A colour as a PDF RGB array (each part from 0 to 1).</summary>
		static string Rgb (BBColor c) => "[" + N (c.R / 255f) + " " + N (c.G / 255f) + " " + N (c.B / 255f) + "]";

		static string N (float f) => f.ToString ("0.######", s_oInv);
		/// <summary>A number to the full precision of a double, as PDF writes numbers (no exponent).</summary>
		static string D (double d) => d.ToString ("0.###############", s_oInv);

		/// <summary>A date in the PDF form: D:YYYYMMDDHHmmSS and its offset from UT, +HH'mm'.</summary>
		static string Date (DateTime d) => "D:" + new DateTimeOffset (d).ToString ("yyyyMMddHHmmsszzz", s_oInv).Replace (':', '\'') + "'";

		/// <summary>A PDF name: its UTF-8 bytes, those other than regular characters written as #XX.</summary>
		static string Name (string s) => "/" + string.Concat (Encoding.UTF8.GetBytes (s).Select (b => b > 32 && b < 127 && "()<>[]{}/%#".IndexOf ((char) b) < 0 ? ((char) b).ToString () : "#" + b.ToString ("X2")));

		/// <summary>A PDF text string: UTF-16BE with its byte order mark, written in hex.</summary>
		internal static string Text (string s)
		{
			var sb = new StringBuilder ("<FEFF");
			foreach (var b in Encoding.BigEndianUnicode.GetBytes (s))
				sb.Append (b.ToString ("X2"));
			return sb.Append ('>').ToString ();
		}
	}
}
