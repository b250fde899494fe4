// Stand-in for the PDF engine: reads the page tree (/Count, /MediaBox) of a PDF file as plain text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF
{
	/// <summary>
	/// Finds the page objects of an uncompressed page tree. Pages the file keeps in compressed object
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

		/// <summary>The size and rotation of each page, in file order.</summary>
		public static List<(BBRectangleF Box, int Rotate)> ReadPages (string pPath)
		{
			var text = Encoding.Latin1.GetString (File.ReadAllBytes (pPath));
			var objects = new Dictionary<string, string> ();
			foreach (Match m in s_oObject.Matches (text))
				objects [m.Groups [1].Value] = m.Groups [2].Value;

			var pages = new List<(BBRectangleF, int)> ();
			int rootCount = 0;
			foreach (var body in objects.Values) {
				if (Regex.IsMatch (body, @"/Type\s*/Pages\b")) {
					if (!s_oParent.IsMatch (body)) {
						var c = s_oCount.Match (body);
						if (c.Success)
							rootCount = int.Parse (c.Groups [1].Value);
					}
					continue;
				}
				if (!Regex.IsMatch (body, @"/Type\s*/Page\b"))
					continue;
				pages.Add ((FindBox (body, objects), FindRotate (body, objects)));
			}
			for (int i = pages.Count; i < rootCount; i++)
				pages.Add ((BBRectangleF.Empty, 0));
			return pages;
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

		static float F (string s) => float.Parse (s, CultureInfo.InvariantCulture);
	}
}
