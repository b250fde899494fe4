// Stand-in for the PDF engine: a page's own content and where it lies, snapping to a page's content or markups, erasing content, and saving a PDF/A copy.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Measurement.Vector;

namespace Mirilix.PDF
{
	/// <summary>A page's own content as its file gave it: its content streams decoded and joined, its resources' dictionary
	/// and the objects of its file (decrypted) that the resources name.</summary>
	internal sealed class OwnContent
	{
		public OwnContent (string pStream, string pResources, Dictionary<string, string> pObjects)
		{
			Stream = pStream;
			Resources = pResources;
			Objects = pObjects;
		}

		public string Stream { get; }
		public string Resources { get; }
		public Dictionary<string, string> Objects { get; }
	}

	public partial class Page
	{
		/// <summary>The page's own content from its file; null for a page made blank or built by the stand-in.</summary>
		internal OwnContent OwnContent { get; set; }

		/// <summary>With content snap on (pSnapContent), snaps the point to the nearest point of the page's own content (a glyph
		/// box's corners, a path piece's points, as ContentPlaces reads them) within 8 screen points at the view's scale (pScale,
		/// screen points to a PDF point); each is an end point. False, the point unmoved, when none is that near.</summary>
		public bool TrySnapContent (BBPointF pPoint, PDFVectorDataSnapAngle pSnapAngle, bool pSnapContent, bool pSnapToSourceOnly, int pDocRotation, float pScale, float pBaseScale, out BBPointF pSnapped, out bool pEndPoint)
		{
			pSnapped = pPoint;
			pEndPoint = pSnapContent && Nearest (ContentPoints, pPoint, pScale, out pSnapped);
			return pEndPoint;
		}

		/// <summary>The points of the page's own content (each glyph box's corners, each path piece's points), read once for
		/// each content the page has, as snapping asks for them at each move of the mouse.</summary>
		List<BBPointF> ContentPoints {
			get {
				if (m_oContentPoints == null || m_oPointsOf != OwnContent) {
					var points = new List<BBPointF> ();
					if (OwnContent != null)
						ContentPlaces.Rewrite (OwnContent, place => { points.AddRange (place); return false; });
					(m_oContentPoints, m_oPointsOf) = (points, OwnContent);
				}
				return m_oContentPoints;
			}
		}
		List<BBPointF> m_oContentPoints;
		OwnContent m_oPointsOf;

		/// <summary>The point nearest pPoint of those given within 8 screen points at the view's scale (pScale, screen points to
		/// a PDF point); false, pPoint itself, when none is that near.</summary>
		static bool Nearest (IEnumerable<BBPointF> pPoints, BBPointF pPoint, float pScale, out BBPointF pSnapped)
		{
			pSnapped = pPoint;
			double nearest = 8 / pScale;
			bool found = false;
			foreach (var q in pPoints) {
				double d = Math.Sqrt ((q.X - pPoint.X) * (q.X - pPoint.X) + (q.Y - pPoint.Y) * (q.Y - pPoint.Y));
				if (d <= nearest)
					(nearest, pSnapped, found) = (d, q, true);
			}
			return found;
		}

		/// <summary>Snaps the point to the nearest point of a markup shown on the page (a line's ends and a polygon's or
		/// polyline's vertices, another markup's corners) or of the points given, within 8 screen points at the view's scale
		/// (pScale, screen points to a PDF point); false, the point unmoved, when none is that near. No assists are drawn.</summary>
		public bool TrySnapAnnotation (SnapTypeEnum pSnapType, PDFVectorDataSnapAngle pSnapAngle, List<PolyPointItem> pAdditionalPoints, BBPointF pPoint, BBPointF pGridPoint, float pScale, out BBPointF pSnapped, out List<BBPointF> pAssists, out bool pAssistsClipped)
		{
			pAssists = new List<BBPointF> ();
			pAssistsClipped = false;
			var points = Annotations.OfType<AnnotationMarkup> ().Where (a => !a.Hidden)
				.SelectMany (a => a is AnnotationPolyBase poly ? poly.GetPoints () : new [] { a.Rect.TopLeft, a.Rect.TopRight, a.Rect.BottomRight, a.Rect.BottomLeft })
				.Concat ((pAdditionalPoints ?? new List<PolyPointItem> ()).Select (q => q.Point));
			return Nearest (points, pPoint, pScale, out pSnapped);
		}

		/// <summary>Takes out of the page's own content what lies inside the region (PDF space): each glyph shown and each path
		/// piece whose place has its centre inside; false when nothing lies there.</summary>
		public bool EraseContent (List<BBPointF> pPoints, int pEraseID)
		{
			var left = OwnContent == null ? null : ContentPlaces.Rewrite (OwnContent, place => ContentPlaces.Inside (pPoints, place));
			if (left == null)
				return false;
			OwnContent = new OwnContent (left, OwnContent.Resources, OwnContent.Objects);
			return true;
		}
	}

	public partial class Document
	{
		/// <summary>Saves to the path as SaveAs does; the stand-in writes no PDF/A conversion.</summary>
		public bool SaveAsPDFA (string pPath, SaveTypeEnum pSaveType, int pProgressID) => SaveAs (pPath);
	}
}

namespace Mirilix.PDF
{
	/// <summary>Reads a content stream as PDF draws it, far enough to know where each glyph shown and each path piece lies on
	/// the page (PDF space): the transformation (cm, q/Q), the text state (Tf, Tc, Tw, Tz, TL, Ts) and position (BT, Td, TD, Tm,
	/// T*), the text shown (Tj, TJ, ', "; widths estimated as Helvetica's, a Type0 font's codes two bytes of half an em) and
	/// the path pieces (re, and the segments of m, l, c, v, y, h).</summary>
	internal static class ContentPlaces
	{
		/// <summary>The stream without the glyphs and path pieces whose place (a glyph box's or a piece's points) pRemove
		/// picks: a glyph left out leaves its advance (as TJ spacing), a segment becomes a move, so what follows stays in place;
		/// null when none is picked.</summary>
		public static string Rewrite (OwnContent pContent, Func<BBPointF[], bool> pRemove)
		{
			string s = pContent.Stream;
			var edits = new List<(int Start, int End, string Text)> ();
			var operands = new List<(int Start, int End, char Kind)> ();
			var ctm = new BBMatrix ();
			BBMatrix tm = new BBMatrix (), tlm = new BBMatrix ();
			float size = 0, tc = 0, tw = 0, th = 1, tl = 0, rise = 0;
			bool twoByte = false;
			var saved = new Stack<(BBMatrix, float, float, float, float, float, float, bool)> ();
			BBPointF current = BBPointF.Empty, start = BBPointF.Empty;
			string T (int k) => s.Substring (operands [operands.Count - k].Start, operands [operands.Count - k].End - operands [operands.Count - k].Start);
			float N (int k) => operands.Count >= k && float.TryParse (T (k), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
			BBPointF P (int k) => new BBPointF (N (k), N (k - 1));
			bool Piece (params BBPointF[] pPoints) => pRemove (pPoints.Select (ctm.TransformPoint).ToArray ());
			void Move (float pX, float pY)
			{
				tlm.Multiply (new BBMatrix (1, 0, 0, 1, pX, pY));
				tm = tlm.Clone ();
			}
			foreach (var t in Tokens (s)) {
				string op = t.Kind == 'o' ? s.Substring (t.Start, t.End - t.Start) : null;
				if (op == null || op == "true" || op == "false" || op == "null") {
					operands.Add (t);
					continue;
				}
				int from = operands.Count > 0 ? operands [0].Start : t.Start;
				switch (op) {
				case "q": saved.Push ((ctm.Clone (), size, tc, tw, th, tl, rise, twoByte)); break;
				case "Q": if (saved.Count > 0) (ctm, size, tc, tw, th, tl, rise, twoByte) = saved.Pop (); break;
				case "cm": ctm.Multiply (new BBMatrix (N (6), N (5), N (4), N (3), N (2), N (1))); break;
				case "BT": tm = new BBMatrix (); tlm = new BBMatrix (); break;
				case "Tf":
					size = N (1);
					twoByte = operands.Count >= 2 && Regex.IsMatch (Resolve (pContent, PdfFileReader.Value (Resolve (pContent, PdfFileReader.Value (pContent.Resources, "Font")) ?? "", Regex.Escape (T (2).Substring (1)))) ?? "", @"/Subtype\s*/Type0\b");
					break;
				case "Tc": tc = N (1); break;
				case "Tw": tw = N (1); break;
				case "Tz": th = N (1) / 100; break;
				case "TL": tl = N (1); break;
				case "Ts": rise = N (1); break;
				case "Td": Move (N (2), N (1)); break;
				case "TD": tl = -N (1); Move (N (2), N (1)); break;
				case "Tm": tlm = new BBMatrix (N (6), N (5), N (4), N (3), N (2), N (1)); tm = tlm.Clone (); break;
				case "T*": Move (0, -tl); break;
				case "Tj": case "TJ": case "'": case "\"":
					if (op == "\"") {
						tw = N (3);
						tc = N (2);
					}
					if (op.Length == 1)
						Move (0, -tl);
					var shown = new StringBuilder ();
					bool removed = false;
					float space = 0;
					string run = "";
					void Flush ()
					{
						if (run.Length > 0)
							shown.Append ('(').Append (Regex.Replace (run, @"[()\\\r\n]", m => m.Value == "\r" ? "\\r" : m.Value == "\n" ? "\\n" : "\\" + m.Value)).Append (')');
						if (space != 0)
							shown.Append (' ').Append (space.ToString ("0.###", CultureInfo.InvariantCulture)).Append (' ');
						(run, space) = ("", 0);
					}
					foreach (var e in operands.Where (o => o.Kind == '(' || o.Kind == '<' || o.Kind == 'n' && op == "TJ")) {
						string text = s.Substring (e.Start, e.End - e.Start);
						if (e.Kind == 'n') {
							float n = float.Parse (text, CultureInfo.InvariantCulture);
							tm.Multiply (new BBMatrix (1, 0, 0, 1, -n / 1000 * size * th, 0));
							if (run.Length > 0)
								Flush ();
							space += n;
							continue;
						}
						string codes = e.Kind == '(' ? Literal (text) : Hex (text);
						for (int i = 0; i < codes.Length; i += twoByte ? 2 : 1) {
							string code = codes.Substring (i, Math.Min (twoByte ? 2 : 1, codes.Length - i));
							float w = twoByte ? 0.5f : code [0] >= 32 && code [0] < 127 ? s_vWidths [code [0] - 32] / 1000f : 0.556f;
							var trm = new BBMatrix (size * th, 0, 0, size, 0, rise);
							trm.Multiply (tm, BBMatrixOrder.Append);
							trm.Multiply (ctm, BBMatrixOrder.Append);
							var box = new [] { new BBPointF (0, -0.2f), new BBPointF (w, -0.2f), new BBPointF (w, 0.8f), new BBPointF (0, 0.8f) };
							float advance = (w * size + tc + (code == " " ? tw : 0)) * th;
							if (size * th != 0 && pRemove (box.Select (trm.TransformPoint).ToArray ())) {
								removed = true;
								if (run.Length > 0)
									Flush ();
								space -= advance / (size * th) * 1000;
							} else {
								if (space != 0)
									Flush ();
								run += code;
							}
							tm.Multiply (new BBMatrix (1, 0, 0, 1, advance, 0));
						}
					}
					Flush ();
					if (removed)
						edits.Add ((from, t.End, (op == "\"" ? T (3) + " Tw " + T (2) + " Tc T* " : op == "'" ? "T* " : "") + "[" + shown.ToString ().Trim () + "] TJ"));
					break;
				case "m": current = start = P (2); break;
				case "l":
					if (Piece (current, P (2)))
						edits.Add ((from, t.End, T (2) + " " + T (1) + " m"));
					current = P (2);
					break;
				case "c": case "v": case "y":
					var curve = op == "c" ? new [] { current, P (6), P (4), P (2) } : op == "v" ? new [] { current, current, P (4), P (2) } : new [] { current, P (4), P (2), P (2) };
					if (Piece (curve))
						edits.Add ((from, t.End, T (2) + " " + T (1) + " m"));
					current = P (2);
					break;
				case "h":
					if (Piece (current, start))
						edits.Add ((from, t.End, ""));
					current = start;
					break;
				case "re":
					float x = N (4), y = N (3), rw = N (2), rh = N (1);
					if (Piece (new BBPointF (x, y), new BBPointF (x + rw, y), new BBPointF (x + rw, y + rh), new BBPointF (x, y + rh)))
						edits.Add ((from, t.End, ""));
					current = start = new BBPointF (x, y);
					break;
				}
				operands.Clear ();
			}
			if (edits.Count == 0)
				return null;
			var left = new StringBuilder ();
			int at = 0;
			foreach (var e in edits) {
				left.Append (s, at, e.Start - at).Append (e.Text);
				at = e.End;
			}
			return left.Append (s, at, s.Length - at).ToString ();
		}

		/// <summary>Whether the centre of the place's bounds lies inside the polygon (even-odd).</summary>
		public static bool Inside (List<BBPointF> pPolygon, BBPointF[] pPlace)
		{
			float x = (pPlace.Min (p => p.X) + pPlace.Max (p => p.X)) / 2, y = (pPlace.Min (p => p.Y) + pPlace.Max (p => p.Y)) / 2;
			bool inside = false;
			for (int i = 0, j = pPolygon.Count - 1; i < pPolygon.Count; j = i++)
				if ((pPolygon [i].Y > y) != (pPolygon [j].Y > y) && x < pPolygon [j].X + (y - pPolygon [j].Y) * (pPolygon [i].X - pPolygon [j].X) / (pPolygon [i].Y - pPolygon [j].Y))
					inside = !inside;
			return inside;
		}

		/// <summary>The object a value names, or the value itself.</summary>
		static string Resolve (OwnContent pContent, string pValue)
		{
			var r = pValue == null ? null : Regex.Match (pValue, @"^(\d+)\s+\d+\s+R$");
			return r != null && r.Success && pContent.Objects.TryGetValue (r.Groups [1].Value, out var body) ? body : pValue;
		}

		/// <summary>Helvetica's widths of the characters from space to tilde, in thousandths of an em.</summary>
		static readonly int[] s_vWidths = {
			278, 278, 355, 556, 556, 889, 667, 191, 333, 333, 389, 584, 278, 333, 278, 278, 556, 556, 556, 556, 556, 556, 556, 556, 556, 556,
			278, 278, 584, 584, 584, 556, 1015, 667, 667, 722, 722, 667, 611, 778, 722, 278, 500, 667, 556, 833, 722, 778, 667, 778, 722, 667,
			611, 722, 667, 944, 667, 667, 611, 278, 278, 278, 469, 556, 333, 556, 556, 500, 556, 556, 278, 556, 556, 222, 222, 500, 222, 833,
			556, 556, 556, 556, 333, 500, 278, 556, 500, 722, 500, 500, 500, 334, 260, 334, 584 };

		/// <summary>The tokens of a content stream: number or operator ('o', told apart by the caller), name ('/'), literal
		/// string ('('), hex string ('<'), array and dictionary brackets; an inline image's data is skipped.</summary>
		static IEnumerable<(int Start, int End, char Kind)> Tokens (string s)
		{
			for (int i = 0; i < s.Length;) {
				char c = s [i];
				if (char.IsWhiteSpace (c) || c == '\0') {
					i++;
					continue;
				}
				if (c == '%') {
					while (i < s.Length && s [i] != '\n' && s [i] != '\r')
						i++;
					continue;
				}
				int start = i;
				char kind = c;
				if (c == '(') {
					for (int depth = 0; i < s.Length; i++) {
						if (s [i] == '\\')
							i++;
						else if (s [i] == '(')
							depth++;
						else if (s [i] == ')' && --depth == 0)
							break;
					}
					i++;
				} else if (c == '<' || c == '>') {
					bool twice = i + 1 < s.Length && s [i + 1] == c;
					i = twice ? i + 2 : c == '<' ? s.IndexOf ('>', i) + 1 : i + 1;
					if (i == 0)
						i = s.Length;
					kind = twice ? (c == '<' ? 'd' : 'D') : c;
				} else if ("[]{}".IndexOf (c) >= 0)
					i++;
				else {
					i++;
					while (i < s.Length && !char.IsWhiteSpace (s [i]) && "()<>[]{}/%".IndexOf (s [i]) < 0)
						i++;
					kind = c == '/' ? '/' : char.IsDigit (c) || c == '-' || c == '+' || c == '.' ? 'n' : 'o';
				}
				yield return (start, Math.Min (i, s.Length), kind);
				// an inline image's data runs from after ID to EI
				if (kind == 'o' && i - start == 2 && s [start] == 'I' && s [start + 1] == 'D') {
					var end = Regex.Match (s.Substring (i), @"\sEI(?=\s|$)");
					i = end.Success ? i + end.Index + 1 : s.Length;
				}
			}
		}

		/// <summary>A literal string's bytes (as Latin-1 characters), its escapes read.</summary>
		static string Literal (string pText)
		{
			var sb = new StringBuilder ();
			for (int i = 1; i < pText.Length - 1; i++) {
				char c = pText [i];
				if (c != '\\' || i + 1 >= pText.Length - 1) {
					sb.Append (c);
					continue;
				}
				c = pText [++i];
				int octal = 0, k = 0;
				for (; k < 3 && i + k < pText.Length - 1 && pText [i + k] >= '0' && pText [i + k] <= '7'; k++)
					octal = octal * 8 + pText [i + k] - '0';
				if (k > 0) {
					sb.Append ((char) (octal & 255));
					i += k - 1;
				} else if (c == '\r' || c == '\n') {
					if (c == '\r' && i + 1 < pText.Length - 1 && pText [i + 1] == '\n')
						i++;
				} else
					sb.Append (c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c == 'b' ? '\b' : c == 'f' ? '\f' : c);
			}
			return sb.ToString ();
		}

		/// <summary>A hex string's bytes (as Latin-1 characters); an odd last digit is followed by 0.</summary>
		static string Hex (string pText)
		{
			string digits = Regex.Replace (pText, "[^0-9A-Fa-f]", "");
			if (digits.Length % 2 == 1)
				digits += "0";
			return Encoding.Latin1.GetString (Convert.FromHexString (digits));
		}
	}
}
