// Stand-in for the PDF engine: a page's text (PDFTextData); the stand-in cannot read page text, so a page has none and search finds nothing.
using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Fonts.TextData
{
	public partial class PDFTextChar
	{
		public char Char { get; set; }
		public BBRectangleF Rect { get; set; }
		public bool Selected { get; set; }
		public PDFTextChar Next { get; set; }
		public PDFTextChar Previous { get; set; }
		public SpecialTypeEnum SpecialType { get; set; }
	}

	/// <summary>The bounds of the selected text, line by line.</summary>
	public partial class PDFTextSelectionMetric
	{
		public List<BBRectangleF> Rects { get; } = new List<BBRectangleF> ();
		public string Text { get; set; } = string.Empty;
	}

	public partial class PDFTextData
	{
		public enum CharacterOrderEnum { Unknown, Forwards, Reverse, Starts, After, Before }

		public PDFTextData (Page pPage) { Page = pPage; }

		public Page Page { get; }
		public List<PDFTextChar> Characters { get; } = new List<PDFTextChar> ();
		public bool IsTextSelected => Characters.Exists (c => c.Selected);

		public string GetSelectedText ()
		{
			var chars = new List<char> ();
			foreach (var c in Characters)
				if (c.Selected)
					chars.Add (c.Char);
			return new string (chars.ToArray ());
		}

		/// <summary>The selected text's metrics, one per run of selected characters.</summary>
		public List<PDFTextSelectionMetric> GetSelectedTextMetrics ()
		{
			var list = new List<PDFTextSelectionMetric> ();
			PDFTextSelectionMetric m = null;
			foreach (var c in Characters) {
				if (!c.Selected) { m = null; continue; }
				if (m == null) { m = new PDFTextSelectionMetric { StartPoint = c.Rect.BottomLeft }; list.Add (m); }
				m.Rects.Add (c.Rect);
				m.Text += c.Char;
				m.EndPoint = c.Rect.BottomRight;
			}
			return list;
		}

		public void ClearSelection ()
		{
			foreach (var c in Characters)
				c.Selected = false;
		}

		/// <summary>Positions where the text occurs in the page's characters.</summary>
		public List<int> Search (string pText, bool pMatchCase)
		{
			var found = new List<int> ();
			if (string.IsNullOrEmpty (pText))
				return found;
			var chars = new char [Characters.Count];
			for (int i = 0; i < chars.Length; i++)
				chars [i] = Characters [i].Char;
			var text = new string (chars);
			var cmp = pMatchCase ? System.StringComparison.Ordinal : System.StringComparison.OrdinalIgnoreCase;
			for (int i = text.IndexOf (pText, cmp); i >= 0; i = text.IndexOf (pText, i + 1, cmp))
				found.Add (i);
			return found;
		}
	}
}
