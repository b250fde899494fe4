// Stand-in for the PDF engine: rich text (PDFRichText, its characters, styles, elements and renderers).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Fonts.RichText
{
	/// <summary>One character with the style it was written in.</summary>
	public partial class RTChar
	{
		public RTChar (char pChar) { Char = pChar; }
		public char Char { get; set; }
		public Dictionary<PDFRichText.RichTextStyleSetEnu, object> Styles { get; } = new Dictionary<PDFRichText.RichTextStyleSetEnu, object> ();
		public override string ToString () => Char.ToString ();
	}

	/// <summary>A style applied to a range of characters (Start inclusive, End exclusive).</summary>
	public partial class RichTextStyleItem
	{
		public RichTextStyleItem (PDFRichText.RichTextStyleSetEnu pStyle, object pValue, int pStart, int pEnd)
		{
			StyleEnu = pStyle; Value = pValue; Start = pStart; End = pEnd;
		}
		public PDFRichText.RichTextStyleSetEnu StyleEnu { get; }
		/// <summary>The style's value (as Value).</summary>
		public object Style => Value;
		public object Value { get; }
		public int Start { get; }
		public int End { get; }
	}

	/// <summary>Text and styles taken from rich text, to paste or undo.</summary>
	public partial interface IRichTextCopyItem
	{
		string Text { get; }
		List<RichTextStyleItem> Styles { get; }
	}

	public partial class RichTextCopyItem : IRichTextCopyItem
	{
		public string Text { get; set; } = string.Empty;
		public List<RichTextStyleItem> Styles { get; set; } = new List<RichTextStyleItem> ();
	}

	/// <summary>Rich text: its characters, each with its styles; styles set with no range apply to all the text and to text added later.</summary>
	public partial class PDFRichText
	{
		public enum RichTextStyleSetEnu { TextColor, Font, FontStyle, FontSize, Underline, StrikeThrough, Subscript, Superscript, Justification, LineHeight, TEXTJUSTIFICATION, UNORDERED_LIST, INTERIMSELECTED_TEXTCOLOR, TEXTCOLOR, FONTSIZE, FontSizePts, Courier, Color, VAlign, FontColor, Strikeout }
		public enum VJustificationEnu { Top, Center, Bottom }

		public partial class TextChangeArgs : EventArgs
		{
			public TextChangeArgs (string pText) { Text = pText; }
			public string Text { get; }
		}

		public delegate void HandlerTextChange (TextChangeArgs pArgs);

		readonly List<RTChar> m_oChars = new List<RTChar> ();

		void InsertChar (int pPosition, RTChar pChar) => m_oChars.Insert (pPosition, pChar);

		public PDFRichText () { }
		public PDFRichText (Mirilix.PDF.Annotations.Annotation pHost) { Host = pHost; }

		public event HandlerTextChange OnTextChange;
		public event Action<RichTextStyleItem> OnStyleAdded;

		/// <summary>The annotation or form field the text belongs to.</summary>
		/// <summary>The annotation the text belongs to.</summary>
		public Mirilix.PDF.Annotations.Annotation Host { get; set; }
		public List<RichTextStyleItem> StyleQueue { get; } = new List<RichTextStyleItem> ();
		public Dictionary<RichTextStyleSetEnu, object> DefaultStyles { get; } = new Dictionary<RichTextStyleSetEnu, object> ();
		/// <summary>The default style's font size (12 until one is set).</summary>
		public float DefaultFontSize { get => DefaultStyles.TryGetValue (RichTextStyleSetEnu.FontSize, out var s) ? Convert.ToSingle (s) : 12f; set => DefaultStyles [RichTextStyleSetEnu.FontSize] = value; }
		public BBColor DefaultColor { get; set; } = BBColor.Black;
		public bool AutoFontSize { get; set; }
		public bool Multiline { get; set; } = true;

		public int Count => m_oChars.Count;
		public RTChar this [int i] => m_oChars [i];
		public int IndexOf (RTChar pChar) => m_oChars.IndexOf (pChar);

		public string GetFlatText () => new string (m_oChars.Select (c => c.Char).ToArray ());

		/// <summary>Replaces the text; the new characters keep the styles of the first character replaced (else the default styles).</summary>
		public void LoadFlatText (string pText)
		{
			Delete (0, m_oChars.Count, false);
			Insert (0, pText ?? string.Empty);
		}

		public void Insert (int pPosition, string pText) => Insert (pPosition, pText, true);
		public void Insert (int pPosition, char pChar) => Insert (pPosition, pChar.ToString (), true);
		public void Insert (int pPosition, char pChar, bool pRaiseEvent) => Insert (pPosition, pChar.ToString (), pRaiseEvent);

		public void Insert (int pPosition, string pText, bool pRaiseEvent)
		{
			pPosition = Math.Clamp (pPosition, 0, m_oChars.Count);
			// new characters join the element of the character before them (else after them), with its styles, or the body's
			// last span with the default styles
			var near = pPosition > 0 ? m_oChars [pPosition - 1] : m_oChars.FirstOrDefault ();
			var parent = near?.Parent
				?? Body.Children.LastOrDefault ()?.Children.OfType<Elements.TextElement> ().LastOrDefault () ?? (Elements.TextElement)AddSpan ().Children [0];
			var chars = (pText ?? string.Empty).Select (ch => {
				var c = new RTChar (ch) { Parent = parent };
				foreach (var kv in near?.Styles ?? DefaultStyles)
					c.Styles [kv.Key] = kv.Value;
				return c;
			});
			m_oChars.InsertRange (pPosition, chars);
			Regroup ();
			if (pRaiseEvent)
				OnTextChange?.Invoke (new TextChangeArgs (GetFlatText ()));
		}

		public void Delete (int pStart, int pLength, bool pRaiseEvent = true)
		{
			pStart = Math.Clamp (pStart, 0, m_oChars.Count);
			pLength = Math.Clamp (pLength, 0, m_oChars.Count - pStart);
			// a text emptied keeps the styles of its first character as the default for the text typed next
			if (pLength > 0 && pLength == m_oChars.Count)
				foreach (var kv in m_oChars [0].Styles)
					DefaultStyles [kv.Key] = kv.Value;
			m_oChars.RemoveRange (pStart, pLength);
			if (pRaiseEvent)
				OnTextChange?.Invoke (new TextChangeArgs (GetFlatText ()));
		}

		/// <summary>Sets a style on all the text and as a default for new text.</summary>
		public void SetStyle (RichTextStyleSetEnu pStyle, object pValue) => SetStyle (pStyle, pValue, 0, m_oChars.Count, true);

		/// <summary>Sets a style on the characters from pStart up to pEnd; true when the range held any. On a text with no
		/// characters, the style becomes the default for new text.</summary>
		public bool SetStyle (RichTextStyleSetEnu pStyle, object pValue, int pStart, int pEnd) => SetStyle (pStyle, pValue, pStart, pEnd, false);

		bool SetStyle (RichTextStyleSetEnu pStyle, object pValue, int pStart, int pEnd, bool pDefault)
		{
			if (pDefault || m_oChars.Count == 0)
				DefaultStyles [pStyle] = pValue;
			int s = Math.Clamp (Math.Min (pStart, pEnd), 0, m_oChars.Count), e = Math.Clamp (Math.Max (pStart, pEnd), 0, m_oChars.Count);
			for (int i = s; i < e; i++)
				m_oChars [i].Styles [pStyle] = pValue;
			if (e > s)
				Regroup ();
			var item = new RichTextStyleItem (pStyle, pValue, s, e);
			StyleQueue.Add (item);
			OnStyleAdded?.Invoke (item);
			return e > s;
		}

		/// <summary>The last value queued for the style.</summary>
		public bool LookupItemInStyleQueue (RichTextStyleSetEnu pStyle, out object pValue)
		{
			var item = StyleQueue.LastOrDefault (s => s.StyleEnu == pStyle);
			pValue = item?.Value;
			if (item == null && DefaultStyles.TryGetValue (pStyle, out var d))
				pValue = d;
			return pValue != null;
		}

		/// <summary>The text and styles of a range.</summary>
		public IRichTextCopyItem Copy (int pStart, int pEnd)
		{
			int s = Math.Clamp (Math.Min (pStart, pEnd), 0, m_oChars.Count), e = Math.Clamp (Math.Max (pStart, pEnd), 0, m_oChars.Count);
			var item = new RichTextCopyItem { Text = GetFlatText ().Substring (s, e - s) };
			for (int i = s; i < e; i++)
				foreach (var kv in m_oChars [i].Styles)
					item.Styles.Add (new RichTextStyleItem (kv.Key, kv.Value, i - s, i - s + 1));
			return item;
		}

		public override string ToString () => GetFlatText ();
	}
}

namespace Mirilix.PDF.Fonts.RichText.Elements
{
	/// <summary>A node of the rich text's element tree (body, paragraphs, spans).</summary>
	public abstract partial class AElement
	{
		public AElement Parent { get; set; }
		public List<AElement> Children { get; } = new List<AElement> ();
		public float Margin { get; set; }
		public virtual string Text => string.Concat (Children.Select (c => c.Text));
	}

	public partial class TextElement : AElement
	{
		public TextElement (string pText) { Value = pText; }
		public string Value { get; set; }
		public override string Text => Value ?? string.Empty;
	}
}

namespace Mirilix.PDF.Fonts.RichText.Renderers
{
	/// <summary>Lays rich text out into lines; the stand-in has no font metrics and draws nothing.</summary>
	public abstract partial class ARTRenderer
	{
		public enum WordWrapModeEnu { None, NoWordWrap, Word, Character, Narrow, DisplayRange }
		public enum DisplayModeEnu { Screen, DisplayNormal, FormField, Normal_Measure, Final, FreeText, LeaderLine, Print }

		public WordWrapModeEnu WordWrapMode { get; set; } = WordWrapModeEnu.Word;
		public DisplayModeEnu DisplayMode { get; set; } = DisplayModeEnu.Screen;
	}
}
