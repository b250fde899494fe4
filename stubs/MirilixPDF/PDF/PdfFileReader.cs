// Stand-in for the PDF engine: reads the page tree (/Count, /MediaBox) of a PDF file as plain text, and each page's own content (its content streams and resources).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF
{
	/// <summary>
	/// Finds the page objects of an uncompressed page tree, and each page's own content. Pages the file keeps in compressed object
	/// streams cannot be read here and are not invented: such a file yields the root /Count pages with
	/// no size.
	/// </summary>
	internal static class PdfFileReader
	{
		static readonly Regex s_oObject = new Regex (@"(\d+)\s+\d+\s+obj\b(.*?)\bendobj", RegexOptions.Singleline);
		static readonly Regex s_oBox = new Regex (@"/MediaBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");
		static readonly Regex s_oRotate = new Regex (@"/Rotate\s+(-?\d+)");
		static readonly Regex s_oCount = new Regex (@"/Count\s+(\d+)");
		static readonly Regex s_oParent = new Regex (@"/Parent\s+(\d+)\s+\d+\s+R");

		public static bool IsPdf (string pPath)
		{
			try {
				using (var s = File.OpenRead (pPath)) {
					var head = new byte [5];
					return s.Read (head, 0, 5) == 5 && Encoding.ASCII.GetString (head) == "%PDF-";
				}
			} catch {
				return false;
			}
		}

		/// <summary>The size, rotation and dictionary of each page, in file order; pObjects gets the file's objects by number,
		/// decrypted by the file's security handler where one is given.</summary>
		public static List<(BBRectangleF Box, int Rotate, string Body, string Number)> ReadPages (byte[] pBytes, out Dictionary<string, string> pObjects,
			Mirilix.PDF.Security.StandardSecurity pSecurity = null)
		{
			var text = Encoding.Latin1.GetString (pBytes);
			var objects = pObjects = new Dictionary<string, string> ();
			foreach (Match m in s_oObject.Matches (text))
				objects [m.Groups [1].Value] = m.Groups [2].Value;
			// cross-reference streams and the security handler's own dictionary are not encrypted
			foreach (var kv in pSecurity == null ? new List<KeyValuePair<string, string>> () : objects.ToList ())
				if (kv.Key != pSecurity.Number && !Regex.IsMatch (kv.Value, @"/Type\s*/XRef\b"))
					objects [kv.Key] = pSecurity.Transform (int.Parse (kv.Key), kv.Value, false);
			// Objects kept in compressed object streams (PDF 1.5) are read out of them too.
			foreach (var body in objects.Values.ToList ()) {
				if (Regex.IsMatch (body, @"/Type\s*/ObjStm\b"))
					ReadObjectStream (body, objects);
			}

			// The pages in page-tree order: from the root /Pages node down its /Kids.
			var pages = new List<(BBRectangleF, int, string, string)> ();
			int rootCount = 0;
			string root = null;
			foreach (var kv in objects) {
				if (Regex.IsMatch (kv.Value, @"/Type\s*/Pages\b") && !s_oParent.IsMatch (kv.Value)) {
					root = kv.Key;
					var c = s_oCount.Match (kv.Value);
					if (c.Success)
						rootCount = int.Parse (c.Groups [1].Value);
					break;
				}
			}
			if (root != null)
				AddKids (root, objects, pages, new HashSet<string> ());
			for (int i = pages.Count; i < rootCount; i++)
				pages.Add ((BBRectangleF.Empty, 0, string.Empty, null));
			return pages;
		}

		static readonly Regex s_oKids = new Regex (@"/Kids\s*\[([^\]]*)\]");
		static readonly Regex s_oRef = new Regex (@"(\d+)\s+\d+\s+R");

		static void AddKids (string pNode, Dictionary<string, string> pObjects, List<(BBRectangleF, int, string, string)> pPages, HashSet<string> pSeen)
		{
			if (!pSeen.Add (pNode) || !pObjects.TryGetValue (pNode, out var body))
				return;
			if (Regex.IsMatch (body, @"/Type\s*/Page\b")) {
				pPages.Add ((FindBox (body, pObjects), FindRotate (body, pObjects), body, pNode));
				return;
			}
			var kids = s_oKids.Match (body);
			if (!kids.Success)
				return;
			foreach (Match k in s_oRef.Matches (kids.Groups [1].Value))
				AddKids (k.Groups [1].Value, pObjects, pPages, pSeen);
		}

		/// <summary>The page's own content: its content streams decoded and joined, and its resources (its own or its
		/// parent's), which name the file's objects; null for a page with no content.</summary>
		public static OwnContent ReadContent (string pPageBody, Dictionary<string, string> pObjects)
		{
			var contents = Regex.Match (pPageBody, @"/Contents\s*(\[[^\]]*\]|\d+\s+\d+\s+R)");
			if (!contents.Success)
				return null;
			// an array of streams, in the page or in an object of its own
			string list = contents.Groups [1].Value;
			if (list [0] != '[' && pObjects.TryGetValue (s_oRef.Match (list).Groups [1].Value, out var array) && array.TrimStart ().StartsWith ("["))
				list = array;
			var data = new StringBuilder ();
			foreach (Match r in s_oRef.Matches (list))
				if (pObjects.TryGetValue (r.Groups [1].Value, out var body))
					data.Append (StreamData (body)).Append ('\n');
			string resources = null;
			for (int depth = 0; pPageBody != null && resources == null && depth < 32; depth++) {
				resources = Value (pPageBody, "Resources");
				var p = s_oParent.Match (pPageBody);
				pPageBody = p.Success && pObjects.TryGetValue (p.Groups [1].Value, out var parent) ? parent : null;
			}
			var own = resources == null ? null : s_oRef.Match (resources);
			if (own != null && own.Success && own.Index == 0 && pObjects.TryGetValue (own.Groups [1].Value, out var dict))
				resources = dict;
			return new OwnContent (data.ToString (), resources ?? "<< >>", pObjects);
		}

		/// <summary>The value under the key in a dictionary's text: a reference, a dictionary, an array or a plain token; null for none.</summary>
		internal static string Value (string pBody, string pKey)
		{
			var m = Regex.Match (pBody, "/" + pKey + @"(?![\w.#-])\s*");
			if (!m.Success)
				return null;
			int start = m.Index + m.Length, i = start;
			var r = s_oRef.Match (pBody, start);
			if (r.Success && r.Index == start)
				return r.Value;
			if (i < pBody.Length && (pBody [i] == '<' || pBody [i] == '[')) {
				int depth = 0;
				do {
					char c = pBody [i++];
					depth += c == '<' || c == '[' ? 1 : c == '>' || c == ']' ? -1 : 0;
				} while (depth > 0 && i < pBody.Length);
			} else
				while (i < pBody.Length && (i == start || !char.IsWhiteSpace (pBody [i]) && "/<>[]()".IndexOf (pBody [i]) < 0))
					i++;
			return pBody.Substring (start, i - start);
		}

		/// <summary>A stream object's data (up to its direct /Length, else to the end of line before endstream), inflated
		/// where it is Flate-compressed; empty for data that cannot be read.</summary>
		internal static string StreamData (string pBody)
		{
			var start = Regex.Match (pBody, @">>\s*stream\r?\n");
			int end = pBody.LastIndexOf ("endstream", StringComparison.Ordinal);
			if (!start.Success || end < start.Index + start.Length)
				return string.Empty;
			int from = start.Index + start.Length;
			string head = pBody.Substring (0, start.Index), data = pBody.Substring (from, DataLength (head, pBody, from, end));
			if (!Regex.IsMatch (head, @"/Filter\s*\[?\s*/FlateDecode\b"))
				return data;
			return Inflate (data) ?? string.Empty;
		}

		/// <summary>How long a stream's data from pFrom is: its dictionary's (pHead) direct /Length where that ends before
		/// endstream (at pEnd), else up to the end of line before it.</summary>
		internal static int DataLength (string pHead, string pObject, int pFrom, int pEnd)
		{
			var length = Regex.Match (pHead, @"/Length\s+(\d+)(?!\s+\d+\s+R)");
			int count = pEnd - pFrom;
			return length.Success && int.Parse (length.Groups [1].Value) <= count ? int.Parse (length.Groups [1].Value) : pObject.Substring (pFrom, count).TrimEnd ('\r', '\n').Length;
		}

		/// <summary>Flate-compressed data (as Latin-1 characters) inflated; null where it is not Flate data.</summary>
		internal static string Inflate (string pData)
		{
			try {
				using (var z = new ZLibStream (new MemoryStream (Encoding.Latin1.GetBytes (pData)), CompressionMode.Decompress))
				using (var outStream = new MemoryStream ()) {
					z.CopyTo (outStream);
					return Encoding.Latin1.GetString (outStream.ToArray ());
				}
			} catch (InvalidDataException) {
				return null;
			}
		}

		static readonly Regex s_oStream = new Regex (@"stream\r?\n", RegexOptions.Singleline);

		/// <summary>Adds the objects of a Flate-compressed object stream: its header lists N pairs of object number and
		/// offset, the offsets counted from /First.</summary>
		static void ReadObjectStream (string pBody, Dictionary<string, string> pObjects)
		{
			if (!Regex.IsMatch (pBody, @"/Filter\s*/FlateDecode\b"))
				return;
			var start = s_oStream.Match (pBody);
			var end = pBody.LastIndexOf ("endstream", StringComparison.Ordinal);
			var n = Regex.Match (pBody, @"/N\s+(\d+)");
			var first = Regex.Match (pBody, @"/First\s+(\d+)");
			if (!start.Success || end < 0 || !n.Success || !first.Success)
				return;
			string data = Inflate (pBody.Substring (start.Index + start.Length, end - start.Index - start.Length));
			if (data == null)
				return;
			int count = int.Parse (n.Groups [1].Value), firstOffset = int.Parse (first.Groups [1].Value);
			var header = data.Substring (0, Math.Min (firstOffset, data.Length)).Split ((char[])null, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < count && 2 * i + 1 < header.Length; i++) {
				int from = firstOffset + int.Parse (header [2 * i + 1]);
				int to = 2 * i + 3 < header.Length ? firstOffset + int.Parse (header [2 * i + 3]) : data.Length;
				if (from >= 0 && from <= to && to <= data.Length && !pObjects.ContainsKey (header [2 * i]))
					pObjects [header [2 * i]] = data.Substring (from, to - from);
			}
		}

		static BBRectangleF FindBox (string pBody, Dictionary<string, string> pObjects)
		{
			for (int depth = 0; pBody != null && depth < 32; depth++) {
				var m = s_oBox.Match (pBody);
				if (m.Success) {
					float l = F (m.Groups [1].Value), b = F (m.Groups [2].Value), r = F (m.Groups [3].Value), t = F (m.Groups [4].Value);
					return BBRectangleF.FromLTRB (Math.Min (l, r), Math.Min (b, t), Math.Max (l, r), Math.Max (b, t));
				}
				var p = s_oParent.Match (pBody);
				pBody = p.Success && pObjects.TryGetValue (p.Groups [1].Value, out var parent) ? parent : null;
			}
			return BBRectangleF.Empty;
		}

		static int FindRotate (string pBody, Dictionary<string, string> pObjects)
		{
			for (int depth = 0; pBody != null && depth < 32; depth++) {
				var m = s_oRotate.Match (pBody);
				if (m.Success)
					return ((int.Parse (m.Groups [1].Value) % 360) + 360) % 360;
				var p = s_oParent.Match (pBody);
				pBody = p.Success && pObjects.TryGetValue (p.Groups [1].Value, out var parent) ? parent : null;
			}
			return 0;
		}

		/// <summary>The engine's own annotations under the page's key (those written with /BBType and /BBData): type name, data,
		/// the object number of its layer (/OC; null when none), its review states (/BBStates; null when none) and its
		/// modified and creation dates (/M, /CreationDate; null when none), its object number and that of the markup it
		/// answers (/IRT; null when none).</summary>
		public static List<(string Type, string Data, string Layer, string States, DateTime? Modified, DateTime? Created, string Number, string Irt)> ReadAnnotations (string pPageBody, Dictionary<string, string> pObjects, string pKey = "Annots")
		{
			var list = new List<(string, string, string, string, DateTime?, DateTime?, string, string)> ();
			var annots = Regex.Match (pPageBody, "/" + pKey + @"\s*\[([^\]]*)\]");
			if (!annots.Success)
				return list;
			foreach (Match r in s_oRef.Matches (annots.Groups [1].Value)) {
				if (!pObjects.TryGetValue (r.Groups [1].Value, out var body))
					continue;
				var type = Regex.Match (body, @"/BBType\s*/(\w+)");
				var data = TextOf (body, "BBData");
				var layer = Regex.Match (body, @"/OC\s+(\d+)\s+\d+\s+R");
				var irt = Regex.Match (body, @"/IRT\s+(\d+)\s+\d+\s+R");
				if (type.Success && data != null)
					list.Add ((type.Groups [1].Value, data, layer.Success ? layer.Groups [1].Value : null, TextOf (body, "BBStates"), Date (TextOf (body, "M")), Date (TextOf (body, "CreationDate")),
						r.Groups [1].Value, irt.Success ? irt.Groups [1].Value : null));
			}
			return list;
		}

		/// <summary>A link's action (/A) of each kind the writer gives: a URI, a page of the document (its /D names the page,
		/// one of pPageNumbers), a page of another file (/F; its /D gives the page's index), a file to launch (/F); null for none.</summary>
		public static Mirilix.PDF.Actions.AAction ReadAction (string pBody, Document pDocument, List<string> pPageNumbers)
		{
			string a = Regex.Match (pBody, @"/A\s*<<(.*?)>>", RegexOptions.Singleline).Groups [1].Value;
			// a string's UTF-8 bytes
			string Utf8 (string pKey) => TextOf (a, pKey) is string t ? Encoding.UTF8.GetString (Encoding.Latin1.GetBytes (t)) : null;
			var d = Regex.Match (a, @"/D\s*\[\s*(\d+)(\s+\d+\s+R)?\s*/(\w+)([^\]]*)\]");
			var n = d.Groups [4].Value.Split ((char[]) null, StringSplitOptions.RemoveEmptyEntries).Select (v => float.TryParse (v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0)
				.Concat (new float [4]).ToArray ();
			// the view, as the action's Edit methods take it
			void View (Action<BBPointF, float> pXYZ, Action pFit, Action<float> pFitH, Action<BBRectangleF> pFitR)
			{
				switch (d.Groups [3].Value) {
				case "XYZ": pXYZ (new BBPointF (n [0], n [1]), n [2]); break;
				case "FitH": pFitH (n [0]); break;
				case "FitR": pFitR (BBRectangleF.FromLTRB (n [0], n [1], n [2], n [3])); break;
				default: pFit (); break;
				}
			}
			switch (Regex.Match (a, @"/S\s*/(\w+)").Groups [1].Value) {
			case "URI": return new Mirilix.PDF.Actions.ActionURI (pDocument) { URI = Utf8 ("URI") };
			case "Launch": return new Mirilix.PDF.Actions.ActionLaunch (pDocument) { FileName = Utf8 ("F") };
			case "GoTo":
				int index = d.Groups [2].Success ? pPageNumbers.IndexOf (d.Groups [1].Value) : -1;
				if (index < 0)
					return null;
				var go = new Mirilix.PDF.Actions.ActionGoTo (pDocument);
				var page = pDocument.Pages [index];
				View ((p, z) => go.EditXYZ (page, p, z), () => go.EditFit (page), t => go.EditFitH (page, t), r => go.EditFitR (page, r));
				return go;
			case "GoToR":
				if (!d.Success || d.Groups [2].Success)
					return null;
				var remote = new Mirilix.PDF.Actions.ActionGoToR (pDocument) { FileName = Utf8 ("F"), RemotePageIndex = int.Parse (d.Groups [1].Value) };
				View ((p, z) => remote.EditXYZ (null, p, z), () => remote.EditFit (null), t => remote.EditFitH (null, t), r => remote.EditFitR (null, r));
				return remote;
			}
			return null;
		}

		/// <summary>The measure, PDF's rectilinear measure dictionary, that the object's /Measure names (null for none): its ratio
		/// (/R, "1 in = 10 ft") gives the base and target, the X axis's number formats (/X) the target unit, its links and the
		/// precision, and the first one's /C (the target unit in a point) the base unit's size; one measure per object read (pRead).</summary>
		public static Mirilix.PDF.Measurement.Measure ReadMeasure (string pBody, Dictionary<string, string> pObjects, Dictionary<string, Mirilix.PDF.Measurement.Measure> pRead)
		{
			var r = Regex.Match (pBody, @"/Measure\s+(\d+)\s+\d+\s+R");
			if (!r.Success || !pObjects.TryGetValue (r.Groups [1].Value, out var body))
				return null;
			if (pRead.TryGetValue (r.Groups [1].Value, out var read))
				return read;
			var ratio = Regex.Match (TextOf (body, "R") ?? "", @"^\s*(\S+)\s*(.*?)\s*=\s*(\S+)\s*(.*?)\s*$");
			var x = Regex.Match (body, @"/X\s*\[(.*?)\]", RegexOptions.Singleline);
			var formats = Regex.Matches (x.Groups [1].Value, "<<(.*?)>>", RegexOptions.Singleline).Select (m => m.Groups [1].Value).ToList ();
			if (!ratio.Success || formats.Count == 0)
				return null;
			var target = Unit (formats [0]);
			foreach (var link in formats.Skip (1))
				target.AddLink (new Mirilix.Types.Core.Measurements.NumberFormat ((float) Number (link, "C"), TextOf (link, "U"), Regex.IsMatch (link, @"/F\s*/F\b")));
			float b = F (ratio.Groups [1].Value), t = F (ratio.Groups [3].Value);
			var baseUnit = new Mirilix.Types.Core.Measurements.MeasureUnit (ratio.Groups [2].Value, (float) (t / (b * Number (formats [0], "C"))), target.Precision);
			return pRead [r.Groups [1].Value] = new Mirilix.PDF.Measurement.Measure (b, baseUnit, t, target, target.Precision) { DepthUnit = ReadUnit (body, "BBDepthUnit") };
		}

		/// <summary>The unit of the number format dictionary under the key (a depth unit, /BBDepthUnit); null for none.</summary>
		public static Mirilix.Types.Core.Measurements.MeasureUnit ReadUnit (string pBody, string pKey)
		{
			var format = Regex.Match (pBody, "/" + pKey + @"\s*<<(.*?)>>", RegexOptions.Singleline);
			return format.Success ? Unit (format.Groups [1].Value) : null;
		}

		/// <summary>The unit of a number format dictionary the writer gives: its /U, its size /BBPoints, its precision /D.</summary>
		static Mirilix.Types.Core.Measurements.MeasureUnit Unit (string pFormat)
			=> new Mirilix.Types.Core.Measurements.MeasureUnit (TextOf (pFormat, "U"), (float) Number (pFormat, "BBPoints"), (int) Math.Round (Math.Log10 (Math.Max (1, Number (pFormat, "D")))));

		/// <summary>A page's view ports (/VP): name, box, measure, and whether it is the whole page's.</summary>
		public static List<(string Name, BBRectangleF Rect, Mirilix.PDF.Measurement.Measure Measure, bool WholePage)> ReadViewPorts (string pPageBody, Dictionary<string, string> pObjects,
			Dictionary<string, Mirilix.PDF.Measurement.Measure> pRead)
		{
			var ports = new List<(string, BBRectangleF, Mirilix.PDF.Measurement.Measure, bool)> ();
			var vp = Regex.Match (pPageBody, @"/VP\s*\[([^\]]*)\]");
			foreach (Match r in vp.Success ? s_oRef.Matches (vp.Groups [1].Value) : Enumerable.Empty<Match> ()) {
				var box = Regex.Match (pObjects.TryGetValue (r.Groups [1].Value, out var body) ? body : "", @"/BBox\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");
				if (!box.Success)
					continue;
				float l = F (box.Groups [1].Value), y = F (box.Groups [2].Value), rt = F (box.Groups [3].Value), y2 = F (box.Groups [4].Value);
				ports.Add ((TextOf (body, "Name"), BBRectangleF.FromLTRB (Math.Min (l, rt), Math.Min (y, y2), Math.Max (l, rt), Math.Max (y, y2)), ReadMeasure (body, pObjects, pRead),
					Regex.IsMatch (body, @"/BBWholePage\s+true")));
			}
			return ports;
		}

		/// <summary>The number under the key; 0 for none.</summary>
		static double Number (string pBody, string pKey)
		{
			var m = Regex.Match (pBody, "/" + pKey + @"\s+([-\d.]+)");
			return m.Success ? double.Parse (m.Groups [1].Value, CultureInfo.InvariantCulture) : 0;
		}

		/// <summary>The page labels of the catalog's /PageLabels (a flat /Nums array): a label per page index, null
		/// where the page's label is its number.</summary>
		public static string[] ReadPageLabels (Dictionary<string, string> pObjects, int pCount)
		{
			var labels = new string [pCount];
			var catalog = Catalog (pObjects);
			var nums = catalog == null ? Match.Empty : Regex.Match (catalog, @"/PageLabels\s*<<\s*/Nums\s*\[(.*?)\]\s*>>", RegexOptions.Singleline);
			if (!nums.Success)
				return labels;
			var ranges = Regex.Matches (nums.Groups [1].Value, @"(\d+)\s*<<(.*?)>>", RegexOptions.Singleline).Cast<Match> ().ToList ();
			for (int k = 0; k < ranges.Count; k++) {
				int start = int.Parse (ranges [k].Groups [1].Value), end = k + 1 < ranges.Count ? int.Parse (ranges [k + 1].Groups [1].Value) : pCount;
				string dict = ranges [k].Groups [2].Value, prefix = TextOf (dict, "P") ?? "";
				var st = Regex.Match (dict, @"/St\s+(\d+)");
				bool numbered = Regex.IsMatch (dict, @"/S\s*/");
				for (int i = start; i < end && i < pCount; i++) {
					string label = prefix + (numbered ? ((st.Success ? int.Parse (st.Groups [1].Value) : 1) + i - start).ToString () : "");
					labels [i] = label == (i + 1).ToString () ? null : label;
				}
			}
			return labels;
		}

		/// <summary>The outline's items under the catalog's /Outlines: title, the index of the page its /Dest shows
		/// (-1 when none), its style (/F) and colour (/C, RGB from 0 to 1; null when none) and the item's children.</summary>
		public static List<(string Title, int Page, int Flags, float[] Color, object Children)> ReadOutline (Dictionary<string, string> pObjects, List<string> pPageNumbers)
		{
			var catalog = Catalog (pObjects);
			var root = catalog == null ? Match.Empty : Regex.Match (catalog, @"/Outlines\s+(\d+)\s+\d+\s+R");
			return root.Success && pObjects.TryGetValue (root.Groups [1].Value, out var body) ? OutlineItems (body, pObjects, pPageNumbers, 0) : new List<(string, int, int, float[], object)> ();
		}

		static List<(string, int, int, float[], object)> OutlineItems (string pParent, Dictionary<string, string> pObjects, List<string> pPageNumbers, int pDepth)
		{
			var items = new List<(string, int, int, float[], object)> ();
			var next = Regex.Match (pParent, @"/First\s+(\d+)\s+\d+\s+R");
			var seen = new HashSet<string> ();
			while (next.Success && pDepth < 32 && seen.Add (next.Groups [1].Value) && pObjects.TryGetValue (next.Groups [1].Value, out var item)) {
				var dest = Regex.Match (item, @"/Dest\s*\[\s*(\d+)\s+\d+\s+R");
				var flags = Regex.Match (item, @"/F\s+(\d+)");
				var color = Regex.Match (item, @"/C\s*\[\s*([-\d.]+)\s+([-\d.]+)\s+([-\d.]+)\s*\]");
				items.Add ((TextOf (item, "Title") ?? "", dest.Success ? pPageNumbers.IndexOf (dest.Groups [1].Value) : -1, flags.Success ? int.Parse (flags.Groups [1].Value) : 0,
					color.Success ? new [] { F (color.Groups [1].Value), F (color.Groups [2].Value), F (color.Groups [3].Value) } : null, OutlineItems (item, pObjects, pPageNumbers, pDepth + 1)));
				next = Regex.Match (item, @"/Next\s+(\d+)\s+\d+\s+R");
			}
			return items;
		}

		/// <summary>The layers of the catalog's /OCProperties by object number: name, whether shown (not in the default
		/// configuration's /OFF) and whether locked, in /OCGs order; and their order (the default configuration's /Order,
		/// else /OCGs order): each with the one it is nested under (null at the top), the one before the array it is in.</summary>
		public static List<(string Number, string Name, bool Visible, bool Locked)> ReadLayers (Dictionary<string, string> pObjects, out List<(string Number, string Parent)> pOrder)
		{
			pOrder = new List<(string, string)> ();
			var layers = new List<(string, string, bool, bool)> ();
			// the properties in the catalog, or in an object of their own
			string catalog = Catalog (pObjects) ?? "";
			var own = Regex.Match (catalog, @"/OCProperties\s+(\d+)\s+\d+\s+R");
			string oc = own.Success && pObjects.TryGetValue (own.Groups [1].Value, out var body) ? body : catalog;
			HashSet<string> Refs (string pKey)
			{
				var m = Regex.Match (oc, "/" + pKey + @"\s*\[([^\]]*)\]");
				return new HashSet<string> (m.Success ? s_oRef.Matches (m.Groups [1].Value).Select (r => r.Groups [1].Value) : Enumerable.Empty<string> ());
			}
			var groups = Regex.Match (oc, @"/OCGs\s*\[([^\]]*)\]");
			if (!groups.Success)
				return layers;
			HashSet<string> off = Refs ("OFF"), locked = Refs ("Locked");
			foreach (Match r in s_oRef.Matches (groups.Groups [1].Value)) {
				string n = r.Groups [1].Value;
				layers.Add ((n, pObjects.TryGetValue (n, out var group) ? TextOf (group, "Name") ?? "" : "", !off.Contains (n), locked.Contains (n)));
			}
			// the /Order array's tokens (its labels, text strings, skipped): an array after a group holds those nested under it
			var parents = new Stack<string> ();
			string last = null;
			var order = Regex.Match (oc, @"/Order\s*\[");
			foreach (Match t in order.Success ? Regex.Matches (oc.Substring (order.Index + order.Length - 1), @"\((?:\\.|[^\\)])*\)|<[^<>]*>|\[|\]|(\d+)\s+\d+\s+R") : Enumerable.Empty<Match> ()) {
				if (t.Groups [1].Success) {
					pOrder.Add ((last = t.Groups [1].Value, parents.Peek ()));
					continue;
				}
				if (t.Value == "[")
					parents.Push (last ?? (parents.Count > 0 ? parents.Peek () : null));
				else if (t.Value == "]") {
					parents.Pop ();
					if (parents.Count == 0)
						break;
				}
				last = null;
			}
			if (pOrder.Count == 0)
				pOrder.AddRange (layers.Select (l => (l.Item1, (string) null)));
			return layers;
		}

		/// <summary>The entries of the trailer's information dictionary (/Info) that are text strings, by name.</summary>
		public static Dictionary<string, string> ReadInfo (byte[] pBytes, Dictionary<string, string> pObjects)
		{
			var info = new Dictionary<string, string> ();
			var r = Regex.Match (Encoding.Latin1.GetString (pBytes), @"/Info\s+(\d+)\s+\d+\s+R", RegexOptions.RightToLeft);
			if (r.Success && pObjects.TryGetValue (r.Groups [1].Value, out var body))
				foreach (Match m in Regex.Matches (body, @"/([^\s/<>\[\]()]+)\s*[<(]"))
					info [Uri.UnescapeDataString (m.Groups [1].Value.Replace ('#', '%'))] = TextOf (body.Substring (m.Index), Regex.Escape (m.Groups [1].Value));
			return info;
		}

		internal static string Catalog (Dictionary<string, string> pObjects) => pObjects.Values.FirstOrDefault (b => Regex.IsMatch (b, @"/Type\s*/Catalog\b"));

		/// <summary>A text string under the key: hex (UTF-16BE with its mark, else Latin-1) or literal with its escapes.</summary>
		internal static string TextOf (string pBody, string pKey)
		{
			var hex = Regex.Match (pBody, "/" + pKey + @"\s*<([0-9A-Fa-f\s]*)>");
			if (hex.Success) {
				var digits = Regex.Replace (hex.Groups [1].Value, @"\s", "");
				var bytes = Enumerable.Range (0, digits.Length / 2).Select (i => Convert.ToByte (digits.Substring (2 * i, 2), 16)).ToArray ();
				return bytes.Length >= 2 && bytes [0] == 0xFE && bytes [1] == 0xFF ? Encoding.BigEndianUnicode.GetString (bytes, 2, bytes.Length - 2) : Encoding.Latin1.GetString (bytes);
			}
			var lit = Regex.Match (pBody, "/" + pKey + @"\s*\(((?:\\.|[^\\)])*)\)", RegexOptions.Singleline);
			return lit.Success ? Regex.Replace (lit.Groups [1].Value, @"\\(.)", m => m.Groups [1].Value == "n" ? "\n" : m.Groups [1].Value) : null;
		}

		static float F (string s) => float.Parse (s, CultureInfo.InvariantCulture);

		/// <summary>The boxes of an annotation's /QuadPoints, four corners (eight numbers) each.</summary>
		public static IEnumerable<BBRectangleF> ReadQuadPoints (string pBody)
		{
			var n = Regex.Match (pBody, @"/QuadPoints\s*\[([^\]]*)\]").Groups [1].Value.Split ((char[]) null, StringSplitOptions.RemoveEmptyEntries).Select (F).ToList ();
			for (int i = 0; i + 8 <= n.Count; i += 8) {
				var x = new [] { n [i], n [i + 2], n [i + 4], n [i + 6] };
				var y = new [] { n [i + 1], n [i + 3], n [i + 5], n [i + 7] };
				yield return BBRectangleF.FromLTRB (x.Min (), y.Min (), x.Max (), y.Max ());
			}
		}

		/// <summary>A date in the PDF form the writer gives (D:YYYYMMDDHHmmSS+HH'mm') as local time; null for none.</summary>
		internal static DateTime? Date (string pDate)
			=> pDate == null ? null : DateTimeOffset.ParseExact (pDate.TrimEnd ('\'').Replace ('\'', ':'), "'D:'yyyyMMddHHmmsszzz", CultureInfo.InvariantCulture).LocalDateTime;
	}
}
