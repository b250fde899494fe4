// Stand-in for the PDF engine: a page's text (PDFTextData), its letters and their places as PdfPig (0.1.16) reads them from the page's content.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Fonts.TextData.TextCommand;

namespace Mirilix.PDF.Fonts.TextData
{
	public partial class PDFTextChar
	{
		public char Char { get; set; }
		/// <summary>The character's box in PDF points: its advance along the baseline, from the font's descent to its ascent.</summary>
		public BBRectangleF Rect { get; set; }
		/// <summary>The first character selected after the text's selected flag was cleared begins a new selection.</summary>
		public bool Selected {
			get => m_bSelected;
			set {
				var data = TextCommand?.PDFTextData;
				if (value && data != null && !data.m_bTextSelected) {
					data.m_bTextSelected = true;
					foreach (var c in data.Characters)
						c.m_bSelected = false;
				}
				m_bSelected = value;
			}
		}
		bool m_bSelected;
		/// <summary>The start and end of its baseline and the font's ascent and descent above and below it, in PDF points.</summary>
		internal BBPointF m_oBaseStart, m_oBaseEnd;
		internal float m_fAscent, m_fDescent;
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
		/// <summary>The characters in the order shown, each text command's ending in a line end (SpecialType NewLine).</summary>
		public List<PDFTextChar> Characters { get; } = new List<PDFTextChar> ();
		/// <summary>Cleared by ClearTextSelectedFlag: the characters keep their selected flags (and the metrics read from them), yet
		/// the page has no selected text until a character is selected again.</summary>
		internal bool m_bTextSelected;
		public bool IsTextSelected => m_bTextSelected && Characters.Exists (c => c.Selected);

		/// <summary>The selected characters, a line end as CR LF.</summary>
		public string GetSelectedText () => string.Concat (Characters.Where (c => c.Selected).Select (c => c.SpecialType == PDFTextChar.SpecialTypeEnum.NewLine ? "\r\n" : c.Unicode));

		/// <summary>The selected text's metrics, one per run of selected characters on one line: its baseline's start and end, the
		/// font's ascent and descent, the characters' boxes.</summary>
		public List<PDFTextSelectionMetric> GetSelectedTextMetrics ()
		{
			var list = new List<PDFTextSelectionMetric> ();
			PDFTextSelectionMetric m = null;
			foreach (var c in Characters) {
				if (!c.Selected || c.SpecialType == PDFTextChar.SpecialTypeEnum.NewLine) { m = null; continue; }
				if (m == null) { m = new PDFTextSelectionMetric { StartPoint = c.m_oBaseStart }; list.Add (m); }
				m.Rects.Add (c.Rect);
				m.Text += c.Char;
				m.EndPoint = c.m_oBaseEnd;
				m.Ascent = Math.Max (m.Ascent, c.m_fAscent);
				m.Descent = Math.Max (m.Descent, c.m_fDescent);
			}
			return list;
		}

		/// <summary>The text of page pNumber (from one) of the PDF, as PdfPig reads it: each letter with its box, one text command per
		/// run of letters shown on one line; none where PdfPig cannot read the file.</summary>
		internal static PDFTextData Read (Page pPage, byte[] pPdf, int pNumber)
		{
			var data = new PDFTextData (pPage);
			if (pPdf == null)
				return data;
			List<UglyToad.PdfPig.Content.Letter> letters;
			try {
				using (var pdf = UglyToad.PdfPig.PdfDocument.Open (pPdf))
					letters = pdf.GetPage (pNumber).Letters.ToList ();
			} catch (Exception) {
				return data;
			}
			APDFTextCommand command = null;
			UglyToad.PdfPig.Content.Letter last = null;
			foreach (var letter in letters) {
				// a new line: another text shown that does not go on along the last one's baseline
				if (last == null || letter.TextSequence != last.TextSequence && (Math.Abs (letter.StartBaseLine.Y - last.EndBaseLine.Y) > 1 || letter.StartBaseLine.X < last.EndBaseLine.X - 1)) {
					data.EndLine (command, last);
					var next = new APDFTextCommand (data);
					if (command != null)
						command.Next = next;
					command = next;
				}
				var box = letter.GlyphRectangleLoose;
				var rect = letter.TextOrientation == UglyToad.PdfPig.Content.TextOrientation.Horizontal
					? new BBRectangleF ((float) letter.StartBaseLine.X, (float) box.Bottom, (float) (letter.EndBaseLine.X - letter.StartBaseLine.X), (float) (box.Top - box.Bottom))
					: new BBRectangleF ((float) box.Left, (float) box.Bottom, (float) box.Width, (float) box.Height);
				// a letter of several characters (a ligature) shares its box among them
				for (int i = 0; i < letter.Value.Length; i++)
					data.Add (command, letter.Value [i], letter.StartBaseLine, letter.EndBaseLine,
						new BBRectangleF (rect.X + rect.Width * i / letter.Value.Length, rect.Y, rect.Width / letter.Value.Length, rect.Height), false);
				last = letter;
			}
			data.EndLine (command, last);
			return data;
		}

		/// <summary>Ends the command's line with a line end after its last letter (where a point past the line's end finds it).</summary>
		void EndLine (APDFTextCommand pCommand, UglyToad.PdfPig.Content.Letter pLast)
		{
			if (pCommand != null)
				Add (pCommand, '\n', pLast.EndBaseLine, pLast.EndBaseLine, new BBRectangleF ((float) pLast.EndBaseLine.X, Characters [Characters.Count - 1].Rect.Y, 0, Characters [Characters.Count - 1].Rect.Height), true);
		}

		void Add (APDFTextCommand pCommand, char pChar, UglyToad.PdfPig.Core.PdfPoint pStart, UglyToad.PdfPig.Core.PdfPoint pEnd, BBRectangleF pRect, bool pLineEnd)
		{
			var c = new PDFTextChar { Char = pChar, Rect = pRect, TextCommand = pCommand, m_oBaseStart = new BBPointF ((float) pStart.X, (float) pStart.Y), m_oBaseEnd = new BBPointF ((float) pEnd.X, (float) pEnd.Y),
				m_fAscent = pRect.Bottom - (float) pStart.Y, m_fDescent = (float) pStart.Y - pRect.Top, SpecialType = pLineEnd ? PDFTextChar.SpecialTypeEnum.NewLine : PDFTextChar.SpecialTypeEnum.None };
			if (Characters.Count > 0) {
				c.Previous = Characters [Characters.Count - 1];
				c.Previous.Next = c;
			}
			Characters.Add (c);
			pCommand.Chars.Add (c);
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
