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
		public bool Selected { get; set; }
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
		public bool IsTextSelected => Characters.Exists (c => c.Selected);
		/// <summary>The metrics of the selection ClearTextSelectedFlag cleared, for its callers that read them right after it.</summary>
		List<PDFTextSelectionMetric> m_oKeptMetrics;

		/// <summary>The selected characters, a line end as CR LF.</summary>
		public string GetSelectedText () => string.Concat (Characters.Where (c => c.Selected).Select (c => c.SpecialType == PDFTextChar.SpecialTypeEnum.NewLine ? "\r\n" : c.Unicode));

		/// <summary>Clears the selection; its metrics stay until this turn of the main loop ends (see GetSelectedTextMetrics).</summary>
		public void ClearTextSelectedFlag ()
		{
			if (!IsTextSelected)
				return;
			m_oKeptMetrics = GetSelectedTextMetrics ();
			System.Threading.SynchronizationContext.Current?.Post (_ => m_oKeptMetrics = null, null);
			foreach (var c in Characters)
				c.Selected = false;
		}

		/// <summary>The selected text's metrics, one per run of selected characters on one line: its baseline's start and end, the
		/// font's ascent and descent, the characters' boxes; with none selected, those of the selection just cleared.</summary>
		public List<PDFTextSelectionMetric> GetSelectedTextMetrics ()
		{
			if (!IsTextSelected && m_oKeptMetrics != null)
				return m_oKeptMetrics;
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
		/// run of letters shown on one line; none where PdfPig cannot read the file. PdfPig gives a turned page's letters as the
		/// page is shown: they are turned back into PDF space.</summary>
		internal static PDFTextData Read (Page pPage, byte[] pPdf, int pNumber)
		{
			var data = new PDFTextData (pPage);
			if (pPdf == null)
				return data;
			var letters = new List<(string Value, int Sequence, BBPointF Start, BBPointF End, BBRectangleF Box)> ();
			try {
				using (var pdf = UglyToad.PdfPig.PdfDocument.Open (pPdf)) {
					var page = pdf.GetPage (pNumber);
					var shown = new Page (null, new BBRectangleF (0, 0, (float) page.MediaBox.Bounds.Width, (float) page.MediaBox.Bounds.Height)) { Rotate = page.Rotation.Value };
					BBPointF Turn (UglyToad.PdfPig.Core.PdfPoint p) => shown.ConvertToPDF ((float) p.X, (float) p.Y);
					foreach (var l in page.Letters) {
						var corners = new [] { l.GlyphRectangleLoose.BottomLeft, l.GlyphRectangleLoose.TopRight, l.GlyphRectangleLoose.TopLeft, l.GlyphRectangleLoose.BottomRight }.Select (Turn).ToList ();
						letters.Add ((l.Value, l.TextSequence, Turn (l.StartBaseLine), Turn (l.EndBaseLine),
							BBRectangleF.FromLTRB (corners.Min (c => c.X), corners.Min (c => c.Y), corners.Max (c => c.X), corners.Max (c => c.Y))));
					}
				}
			} catch (Exception) {
				return data;
			}
			APDFTextCommand command = null;
			(string Value, int Sequence, BBPointF Start, BBPointF End, BBRectangleF Box) last = default;
			foreach (var letter in letters) {
				// a new line: another text shown that does not go on along the last one's baseline
				if (command == null || letter.Sequence != last.Sequence && (Math.Abs (letter.Start.Y - last.End.Y) > 1 || letter.Start.X < last.End.X - 1)) {
					data.EndLine (command, last.End);
					var next = new APDFTextCommand (data);
					if (command != null)
						command.Next = next;
					command = next;
				}
				// text along the baseline spans its advance, other text its glyph box
				var rect = Math.Abs (letter.End.Y - letter.Start.Y) < 0.01 && letter.End.X > letter.Start.X
					? new BBRectangleF (letter.Start.X, letter.Box.Y, letter.End.X - letter.Start.X, letter.Box.Height) : letter.Box;
				// a letter of several characters (a ligature) shares its box among them
				for (int i = 0; i < letter.Value.Length; i++)
					data.Add (command, letter.Value [i], letter.Start, letter.End,
						new BBRectangleF (rect.X + rect.Width * i / letter.Value.Length, rect.Y, rect.Width / letter.Value.Length, rect.Height), false);
				last = letter;
			}
			data.EndLine (command, last.End);
			return data;
		}

		/// <summary>Ends the command's line with a line end after its last letter (where a point past the line's end finds it).</summary>
		void EndLine (APDFTextCommand pCommand, BBPointF pEnd)
		{
			if (pCommand != null)
				Add (pCommand, '\n', pEnd, pEnd, new BBRectangleF (pEnd.X, Characters [Characters.Count - 1].Rect.Y, 0, Characters [Characters.Count - 1].Rect.Height), true);
		}

		void Add (APDFTextCommand pCommand, char pChar, BBPointF pStart, BBPointF pEnd, BBRectangleF pRect, bool pLineEnd)
		{
			var c = new PDFTextChar { Char = pChar, Rect = pRect, TextCommand = pCommand, m_oBaseStart = pStart, m_oBaseEnd = pEnd,
				m_fAscent = pRect.Bottom - pStart.Y, m_fDescent = pStart.Y - pRect.Top, SpecialType = pLineEnd ? PDFTextChar.SpecialTypeEnum.NewLine : pChar == ' ' ? PDFTextChar.SpecialTypeEnum.Space : PDFTextChar.SpecialTypeEnum.None };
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
