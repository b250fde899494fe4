// Stand-in for the PDF engine: the rich-text editor's layout (DeviceRTRenderer's lines, character positions and cursor).
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace Mirilix.PDF.Fonts.RichText.Renderers
{
	/// <summary>One laid-out line: its characters (a line return stays on the line it ends), where it starts and its rectangle.</summary>
	public partial class RTLine : List<RTChar>
	{
		public BBPointF Location { get; set; }
		public BBRectangleF RectangleF { get; set; }
		/// <summary>The largest character size on the line (the empty line's: the size it was laid out with).</summary>
		public float MaxFontSize { get; set; }
		/// <summary>The line's offset from its top to the baseline the font tables give; the stand-in reads no font tables, so none (0).</summary>
		public float MaxLineOffset { get; set; }
	}

	/// <summary>Lines run down from the rectangle's top (Y grows downward, as the editor reads them); a character is
	/// 0.6 of its size wide (the stand-in's font metric) and a line as high as its largest character.</summary>
	public partial class DeviceRTRenderer
	{
		readonly Dictionary<RTChar, BBRectangleF> m_oCharRects = new Dictionary<RTChar, BBRectangleF> ();
		List<RTLine> m_vLines;

		const float WidthPerSize = 0.6f;

		/// <summary>With the rich text's automatic font size, the largest whole size (up to its default) at which
		/// the text fits the rectangle's height; otherwise none.</summary>
		public float? AutoFontSize
		{
			get {
				if (m_oRichText == null || !m_oRichText.AutoFontSize)
					return null;
				float size = Math.Max (1f, (float)Math.Floor (m_oRichText.DefaultFontSize));
				while (size > 1f && LayoutHeight (Layout (size, null)) > RectangleF.Height)
					size -= 1f;
				return size;
			}
		}

		public List<RTLine> WordWrappedLines => m_vLines ??= Layout (AutoFontSize, m_oCharRects);

		/// <summary>Lays the text out again from its characters as they are now.</summary>
		public void ForceWordWrap ()
		{
			m_vLines = null;
			m_oCharRects.Clear ();
			_ = WordWrappedLines;
		}

		/// <summary>A character's top-left corner as laid out; the rectangle's corner for one not in the text.</summary>
		public BBPointF GetCharacterPosition (RTChar pChar)
		{
			ForceWordWrap ();
			return m_oCharRects.TryGetValue (pChar, out var r) ? new BBPointF (r.X, r.Y) : new BBPointF (RectangleF.X, RectangleF.Y);
		}

		public float GetCharWidth (RTChar pChar)
		{
			if (pChar == null || pChar.Char == '\r' || pChar.Char == '\n')
				return 0f;
			return SizeOf (pChar, AutoFontSize) * WidthPerSize;
		}

		/// <summary>Where the cursor stands in empty text: the first line's start for the justification, and the
		/// vertical justification of one line of the size given; the margin flag moves nothing here.</summary>
		public BBPointF GetInitialCursorPosition (Annotation.JustificationEnu pJustification, PDFRichText.VJustificationEnu pVJustification, float pFontSize, AFontItem pFontItem, bool pMarginSet)
		{
			float x = GetJustificationPosition (pJustification);
			float y = RectangleF.Y;
			if (pVJustification == PDFRichText.VJustificationEnu.Center)
				y += (RectangleF.Height - pFontSize) / 2f;
			else if (pVJustification == PDFRichText.VJustificationEnu.Bottom)
				y += RectangleF.Height - pFontSize;
			return new BBPointF (x, y);
		}

		/// <summary>The X at which an empty line starts for the justification.</summary>
		public float GetJustificationPosition (Annotation.JustificationEnu pJustification)
		{
			if (pJustification == Annotation.JustificationEnu.Center)
				return RectangleF.X + RectangleF.Width / 2f;
			if (pJustification == Annotation.JustificationEnu.Right)
				return RectangleF.X + RectangleF.Width;
			return RectangleF.X;
		}

		/// <summary>More text fits unless the text is laid out by the rectangle (DisplayRange) and its lines already fill its height.</summary>
		public bool CanAdd => WordWrapMode != WordWrapModeEnu.DisplayRange || RectangleF.Height <= 0 || LayoutHeight (WordWrappedLines) < RectangleF.Height;

		/// <summary>A line return fits where one more line of the default size does.</summary>
		public bool CanAddLineReturn => WordWrapMode != WordWrapModeEnu.DisplayRange || RectangleF.Height <= 0
			|| LayoutHeight (WordWrappedLines) + (AutoFontSize ?? m_oRichText?.DefaultFontSize ?? 12f) <= RectangleF.Height;

		/// <summary>In a rectangle-bound layout, takes off the characters past its height; true when any were taken off.</summary>
		public bool TrimExtraText ()
		{
			if (m_oRichText == null || WordWrapMode != WordWrapModeEnu.DisplayRange || RectangleF.Height <= 0)
				return false;
			ForceWordWrap ();
			int keep = 0;
			foreach (var line in m_vLines) {
				if (line.RectangleF.Y + line.RectangleF.Height - RectangleF.Y > RectangleF.Height)
					break;
				keep += line.Count;
			}
			if (keep >= m_oRichText.Count)
				return false;
			m_oRichText.Delete (keep, m_oRichText.Count - keep);
			ForceWordWrap ();
			return true;
		}

		/// <summary>Draws nothing (the stand-in renders no text).</summary>
		public void Render (APDFGraphics pGraphics, RenderModeEnu pRenderMode) { }

		float SizeOf (RTChar pChar, float? pSize)
		{
			if (pSize.HasValue)
				return pSize.Value;
			foreach (var style in new [] { PDFRichText.RichTextStyleSetEnu.FontSize, PDFRichText.RichTextStyleSetEnu.FONTSIZE })
				if (pChar.Styles.TryGetValue (style, out var v) && v is float f)
					return f;
			return m_oRichText?.DefaultFontSize ?? 12f;
		}

		static float LayoutHeight (List<RTLine> pLines)
		{
			float h = 0;
			foreach (var line in pLines)
				h += line.RectangleF.Height;
			return h;
		}

		/// <summary>Breaks the text into lines at line returns and, wrapping by word or character, where a line would pass the rectangle's width.</summary>
		List<RTLine> Layout (float? pSize, Dictionary<RTChar, BBRectangleF> pRects)
		{
			var lines = new List<RTLine> ();
			var line = new RTLine ();
			bool wrap = RectangleF.Width > 0 && (WordWrapMode == WordWrapModeEnu.Word || WordWrapMode == WordWrapModeEnu.DisplayRange || WordWrapMode == WordWrapModeEnu.Character);
			float width = 0;
			int count = m_oRichText?.Count ?? 0;
			for (int i = 0; i < count; i++) {
				RTChar c = m_oRichText [i];
				float w = c.Char == '\r' || c.Char == '\n' ? 0f : SizeOf (c, pSize) * WidthPerSize;
				if (wrap && line.Count > 0 && width + w > RectangleF.Width && c.Char != ' ' && w > 0) {
					int cut = line.Count;
					if (WordWrapMode != WordWrapModeEnu.Character) {
						int space = line.FindLastIndex (x => x.Char == ' ');
						if (space >= 0)
							cut = space + 1;
					}
					var rest = line.GetRange (cut, line.Count - cut);
					line.RemoveRange (cut, line.Count - cut);
					lines.Add (line);
					line = new RTLine ();
					line.AddRange (rest);
					width = 0;
					foreach (var r in rest)
						width += SizeOf (r, pSize) * WidthPerSize;
				}
				line.Add (c);
				width += w;
				if (c.Char == '\r' || c.Char == '\n') {
					lines.Add (line);
					line = new RTLine ();
					width = 0;
				}
			}
			lines.Add (line);

			float y = RectangleF.Y;
			foreach (var l in lines) {
				float height = l.Count == 0 ? (pSize ?? m_oRichText?.DefaultFontSize ?? 12f) : 0f;
				float lineWidth = 0;
				foreach (var c in l) {
					height = Math.Max (height, SizeOf (c, pSize));
					lineWidth += c.Char == '\r' || c.Char == '\n' ? 0f : SizeOf (c, pSize) * WidthPerSize;
				}
				float x = RectangleF.X;
				var just = l.Count > 0 && l [0].Styles.TryGetValue (PDFRichText.RichTextStyleSetEnu.TEXTJUSTIFICATION, out var j) && j is Annotation.JustificationEnu e ? e : Annotation.JustificationEnu.Left;
				if (just == Annotation.JustificationEnu.Center)
					x += (RectangleF.Width - lineWidth) / 2f;
				else if (just == Annotation.JustificationEnu.Right)
					x += RectangleF.Width - lineWidth;
				l.Location = new BBPointF (x, y);
				l.RectangleF = new BBRectangleF (x, y, lineWidth, height);
				l.MaxFontSize = height;
				if (pRects != null) {
					float cx = x;
					foreach (var c in l) {
						float w = c.Char == '\r' || c.Char == '\n' ? 0f : SizeOf (c, pSize) * WidthPerSize;
						pRects [c] = new BBRectangleF (cx, y, w, height);
						cx += w;
					}
				}
				y += height;
			}
			return lines;
		}
	}
}
