// Stand-in for the PDF engine: more of rich text, page text and fonts, as callers use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.Cache.FontItem;
using Mirilix.PDF.Fonts.RichText.Elements;
using Mirilix.PDF.Fonts.RichText.Renderers;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace Mirilix.PDF.Fonts.RichText
{
	public partial class RTChar
	{
		public enum CharTypeEnu { Normal, APPENDED, APPENDED_TEXT }
		public CharTypeEnu CharType { get; set; }
		/// <summary>The text element the character belongs to.</summary>
		public TextElement Parent { get; set; }
	}

	public partial class RichTextStyleItem
	{
		/// <summary>What the style sets and how values are compared; the style itself stands for both.</summary>
		public object Setter => StyleEnu;
		public object Comparer => StyleEnu;

		public void ApplyStyle (AElement pElement) => pElement?.Styles.Add (this);
	}

	public partial interface IRichTextCopyItem
	{
		int TextLength { get; }
	}

	public partial class RichTextCopyItem
	{
		/// <summary>A run of copied text.</summary>
		public partial class RichTextCopyItemItem
		{
			public RichTextCopyItemItem (string pText) { Text = pText; }
			public string Text { get; }
			public List<RichTextStyleItem> Styles { get; set; } = new List<RichTextStyleItem> ();
		}

		public int TextLength => Text?.Length ?? 0;
		public List<RichTextCopyItem> Groups { get; } = new List<RichTextCopyItem> ();

		/// <summary>Appends another item's text and styles (shifted past this item's text).</summary>
		public void AddGroup (RichTextCopyItemItem pItem)
		{
			if (pItem != null)
				Append (pItem.Text, pItem.Styles);
		}

		public void AddGroup (RichTextCopyItem pItem)
		{
			if (pItem == null)
				return;
			Groups.Add (pItem);
			Append (pItem.Text, pItem.Styles);
		}

		void Append (string pText, IEnumerable<RichTextStyleItem> pStyles)
		{
			int offset = TextLength;
			Text += pText;
			Styles.AddRange (pStyles.Select (s => new RichTextStyleItem (s.StyleEnu, s.Value, s.Start + offset, s.End + offset)));
		}
	}

	public partial class PDFRichText
	{
		public event HandlerTextChange OnTextChanged;

		/// <summary>The element tree: a body holding spans of text.</summary>
		public AElement Body { get; } = new BodyElement ();
		public bool RightToLeft { get; set; }
		public float DefaultMargin { get; set; } = 2f;
		public bool DefaultMarginSet { get; set; }
		AFontItem m_oDefaultFontItem;

		/// <summary>Every rich text has a default font: its text's, the font its first character has, else its default style's (until
		/// one is set, the font cache's Helvetica, the item the font lists hold); both callers' forms give it.</summary>
		public AFontItem GetDefaultFontItem (bool pCreate) => (Count > 0 ? this [0].Parent?.FontItem : null) ?? (DefaultStyles.TryGetValue (RichTextStyleSetEnu.Font, out var f) ? f as AFontItem : null) ?? (m_oDefaultFontItem ??=
			Mirilix.PDF.Dependencies.PDFFactory.Worker?.GetFontCache ().FindStandard (Mirilix.PDF.Fonts.Type1.Standard14.Standard14.Standard14Enu.Helvetica) ?? new StandardFontItem ("Helvetica"));

		/// <summary>A new span at the end of the body with one empty text element.</summary>
		public AElement AddSpan ()
		{
			var span = new SpanElement { Parent = Body };
			var text = new TextElement (string.Empty) { Parent = span };
			span.Children.Add (text);
			Body.Children.Add (span);
			return span;
		}

		public void Add (string pText) => Insert (Count, pText);

		public void InsertUnsafe (int pPosition, RTChar pChar, bool pRaise)
		{
			InsertChar (Math.Clamp (pPosition, 0, Count), pChar);
			if (pRaise)
				DoTextChanged (pPosition, 0, 1);
		}

		/// <summary>Inserts the copied text at the position with the styles it was copied with.</summary>
		public void Paste (IRichTextCopyItem pItem, int pPosition)
		{
			if (pItem == null)
				return;
			Insert (pPosition, pItem.Text);
			foreach (var s in pItem.Styles)
				SetStyle (s.StyleEnu, s.Value, pPosition + s.Start, pPosition + s.End);
		}

		public RichTextStyleItem GetRichTextStyleItem (RichTextStyleSetEnu pStyle, object pValue) => new RichTextStyleItem (pStyle, pValue, 0, Count);

		/// <summary>The elements of the characters from pStart up to pEnd.</summary>
		public List<AElement> GetElementsInRange (int pStart, int pEnd)
		{
			var list = new List<AElement> ();
			for (int i = Math.Max (0, pStart); i < Math.Min (pEnd, Count); i++) {
				var p = this [i].Parent;
				if (p != null && !list.Contains (p))
					list.Add (p);
			}
			return list;
		}

		public void DoTextChanged (int pStart, int pRemoved, int pAdded) => OnTextChanged?.Invoke (new TextChangeArgs (GetFlatText ()));

		/// <summary>The text as XML: a body element with the text, its attributes the default styles (and Auto Size when set), a
		/// run of characters of one style set on them in a span whose attributes are those styles.</summary>
		public string SaveXML ()
		{
			var sb = new StringBuilder ();
			using (var w = XmlWriter.Create (sb, new XmlWriterSettings { OmitXmlDeclaration = true })) {
				Action<Dictionary<RichTextStyleSetEnu, object>> styles = pStyles => {
					foreach (var kv in pStyles)
						w.WriteAttributeString (kv.Key.ToString (), kv.Value is BBColor c ? c.ToArgb ().ToString (System.Globalization.CultureInfo.InvariantCulture)
							: kv.Value is AFontItem f ? f.FamilyName
							: Convert.ToString (kv.Value, System.Globalization.CultureInfo.InvariantCulture));
				};
				w.WriteStartElement ("body");
				styles (DefaultStyles);
				if (AutoFontSize)
					w.WriteAttributeString (nameof (AutoFontSize), "True");
				foreach (var run in Runs ()) {
					if (run.Styles.Count > 0) {
						w.WriteStartElement ("span");
						styles (run.Styles);
					}
					w.WriteString (run.Text);
					if (run.Styles.Count > 0)
						w.WriteEndElement ();
				}
				w.WriteEndElement ();
			}
			return sb.ToString ();
		}

		/// <summary>Reads what SaveXML wrote: the text, Auto Size, each span's styles set on its characters, the body's the default styles.</summary>
		public void LoadXML (string pXml)
		{
			var doc = new XmlDocument ();
			doc.LoadXml (pXml);
			// the text read takes none of the styles of the text it replaces
			m_oChars.Clear ();
			DefaultStyles.Clear ();
			LoadFlatText (doc.DocumentElement?.InnerText ?? string.Empty);
			AutoFontSize = doc.DocumentElement.GetAttribute (nameof (AutoFontSize)) == "True";
			int at = 0;
			foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
				int length = node.InnerText.Length;
				foreach (XmlAttribute attr in node.Attributes?.Cast<XmlAttribute> () ?? Enumerable.Empty<XmlAttribute> ()) {
					var style = (RichTextStyleSetEnu)Enum.Parse (typeof (RichTextStyleSetEnu), attr.Name);
					object value = StyleValue (style, attr.Value);
					for (int i = at; i < at + length && i < m_oChars.Count; i++)
						m_oChars [i].Styles [style] = value;
				}
				at += length;
			}
			foreach (XmlAttribute attr in doc.DocumentElement.Attributes)
				if (Enum.TryParse (attr.Name, out RichTextStyleSetEnu style))
					DefaultStyles [style] = StyleValue (style, attr.Value);
			Regroup ();
		}

		/// <summary>A style's value read back, of the type its setters give it (a font the font cache's of that family).</summary>
		static object StyleValue (RichTextStyleSetEnu pStyle, string pText)
		{
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			switch (pStyle) {
			case RichTextStyleSetEnu.FontSize: case RichTextStyleSetEnu.FONTSIZE: case RichTextStyleSetEnu.FontSizePts: case RichTextStyleSetEnu.LineHeight:
				return float.Parse (pText, inv);
			case RichTextStyleSetEnu.FontStyle:
				return Enum.Parse (typeof (Mirilix.PDF.Fonts.Type1.Standard14.Standard14.FontStyleEnu), pText);
			case RichTextStyleSetEnu.Justification:
				return Enum.Parse (typeof (Annotation.JustificationEnu), pText);
			case RichTextStyleSetEnu.VAlign:
				return Enum.Parse (typeof (VJustificationEnu), pText);
			case RichTextStyleSetEnu.TextColor: case RichTextStyleSetEnu.TEXTCOLOR: case RichTextStyleSetEnu.Color: case RichTextStyleSetEnu.FontColor:
				return BBColor.FromArgb (int.Parse (pText, inv));
			case RichTextStyleSetEnu.Font:
				return Mirilix.PDF.Dependencies.PDFFactory.Worker?.GetFontCache ().MatchFont (false, false, pText) ?? new StandardFontItem (pText);
			default:
				bool b;
				return bool.TryParse (pText, out b) ? (object)b : pText;
			}
		}

		/// <summary>Whether any character, or the default style, has a style set, or Auto Size is on.</summary>
		public bool Styled => AutoFontSize || DefaultStyles.Count > 0 || m_oChars.Any (c => c.Styles.Count > 0);

		/// <summary>The runs of characters of the same styles, in order.</summary>
		List<(string Text, Dictionary<RichTextStyleSetEnu, object> Styles)> Runs ()
		{
			var runs = new List<(string Text, Dictionary<RichTextStyleSetEnu, object> Styles)> ();
			foreach (var c in m_oChars) {
				if (runs.Count > 0 && SameStyles (runs [runs.Count - 1].Styles, c.Styles))
					runs [runs.Count - 1] = (runs [runs.Count - 1].Text + c.Char, runs [runs.Count - 1].Styles);
				else
					runs.Add ((c.Char.ToString (), c.Styles));
			}
			return runs;
		}

		static bool SameStyles (Dictionary<RichTextStyleSetEnu, object> a, Dictionary<RichTextStyleSetEnu, object> b) =>
			a.Count == b.Count && a.All (kv => b.TryGetValue (kv.Key, out var v) && Equals (v, kv.Value));

		/// <summary>One text element a run of characters of the same styles, in one span, its properties those styles.</summary>
		void Regroup ()
		{
			Body.Children.Clear ();
			var span = new SpanElement { Parent = Body };
			Body.Children.Add (span);
			int at = 0;
			foreach (var run in Runs ()) {
				var text = new TextElement (run.Text) { Parent = span };
				span.Children.Add (text);
				foreach (var kv in run.Styles)
					Apply (text, kv.Key, kv.Value);
				for (int i = at; i < at + run.Text.Length; i++)
					m_oChars [i].Parent = text;
				at += run.Text.Length;
			}
		}

		static void Apply (AElement pElement, RichTextStyleSetEnu pStyle, object pValue)
		{
			switch (pStyle) {
			case RichTextStyleSetEnu.FontSize: case RichTextStyleSetEnu.FONTSIZE: case RichTextStyleSetEnu.FontSizePts:
				pElement.FontSize = Convert.ToSingle (pValue); break;
			case RichTextStyleSetEnu.FontStyle:
				pElement.FontStyle = (Mirilix.PDF.Fonts.Type1.Standard14.Standard14.FontStyleEnu)pValue; break;
			case RichTextStyleSetEnu.Underline: pElement.Underline = Convert.ToBoolean (pValue); break;
			case RichTextStyleSetEnu.StrikeThrough: case RichTextStyleSetEnu.Strikeout: pElement.LineThrough = Convert.ToBoolean (pValue); break;
			case RichTextStyleSetEnu.Superscript: pElement.Superscript = Convert.ToBoolean (pValue); break;
			case RichTextStyleSetEnu.Subscript: pElement.Subscript = Convert.ToBoolean (pValue); break;
			case RichTextStyleSetEnu.Justification: pElement.Justification = (Annotation.JustificationEnu)pValue; break;
			case RichTextStyleSetEnu.TextColor: case RichTextStyleSetEnu.TEXTCOLOR: case RichTextStyleSetEnu.Color: case RichTextStyleSetEnu.FontColor:
				pElement.Color = (BBColor)pValue; break;
			case RichTextStyleSetEnu.Font:
				if (pValue is AFontItem font) { pElement.FontItem = font; pElement.FontFamily = font.FamilyName; }
				break;
			}
		}

		// Rendering draws nothing.
		public void Render (APDFGraphics pGraphics, ARTRenderer pRenderer, ARTRenderer.RenderModeEnu pMode, ARTRenderer.DisplayModeEnu pDisplay) { }
		public void Render (APDFGraphics pGraphics, BBRectangleF pRect, ARTRenderer.RenderModeEnu pMode, ARTRenderer.DisplayModeEnu pDisplay) { }
		public void RenderOntoPage (ARTRenderer pRenderer, Page pPage, BBRectangleF pRect) { }
	}
}

namespace Mirilix.PDF.Fonts.RichText.Elements
{
	public partial class AElement
	{
		public List<RichTextStyleItem> Styles { get; } = new List<RichTextStyleItem> ();
		public bool MarginSet { get; set; }
		/// <summary>Whether the element makes its text bold by what it is (a bold element), besides its font style.</summary>
		public virtual bool ImplicitBold => false;
		public virtual bool Underline { get; set; }
		public virtual bool LineThrough { get; set; }
		public virtual bool Superscript { get; set; }
		public virtual bool Subscript { get; set; }
		public string FontFamily { get; set; } = "Helvetica";
		public virtual Mirilix.PDF.Fonts.Type1.Standard14.Standard14.FontStyleEnu FontStyle { get; set; }
		public float FontSize { get; set; } = 12f;
		public Annotation.JustificationEnu Justification { get; set; }
		public BBColor Color { get; set; } = BBColor.Black;
		public AFontItem FontItem { get; set; }

		public TextElement AddTextElement ()
		{
			var t = new TextElement (string.Empty) { Parent = this };
			Children.Add (t);
			return t;
		}

		public List<RichTextStyleItem> GetStylesForCopy () => Styles.ToList ();
	}

	public partial class BodyElement : AElement { }

	public partial class SpanElement : AElement { }

	/// <summary>A bold element of the rich text's tree: its text is bold.</summary>
	public partial class BoldElement : AElement
	{
		public BoldElement (PDFRichText pRichText, AElement pParent, string pText) { RichText = pRichText; Parent = pParent; Value = pText; }
		public PDFRichText RichText { get; }
		public string Value { get; set; }
		public override bool ImplicitBold => true;
	}

	public partial class TextElement
	{
		/// <summary>A text element's alignment, as the text form reads it: the element's own justification (Left, Center, Right in both).</summary>
		public new Mirilix.Types.Core.Enums.HorizontalAlignmentEnum Justification
		{
			get => (Mirilix.Types.Core.Enums.HorizontalAlignmentEnum)base.Justification;
			set => base.Justification = (Annotation.JustificationEnu)value;
		}

		public RTChar Add (char pChar)
		{
			Value += pChar;
			return new RTChar (pChar) { Parent = this };
		}

		/// <summary>A new span before this element's span, for the character.</summary>
		public AElement InsertSpanBefore (RTChar pChar)
		{
			var span = new SpanElement { Parent = Parent?.Parent };
			var siblings = Parent?.Parent?.Children;
			if (siblings != null)
				siblings.Insert (Math.Max (0, siblings.IndexOf (Parent)), span);
			return span;
		}
	}
}

namespace Mirilix.PDF.Fonts.RichText.Renderers
{
	public partial class ARTRenderer
	{
		public enum RenderModeEnu { Render, RenderAppearance, SkiaSharp }
	}
}

namespace Mirilix.PDF.Fonts.TextData.TextCommand
{
	/// <summary>A text-showing command of the page's content, with the characters it shows.</summary>
	public partial class APDFTextCommand
	{
		public APDFTextCommand (PDFTextData pData) { PDFTextData = pData; }
		public PDFTextData PDFTextData { get; }
		public APDFTextCommand Next { get; set; }
	}
}

namespace Mirilix.PDF.Fonts.TextData
{
	using Mirilix.PDF.Fonts.TextData.TextCommand;

	public partial class PDFTextChar
	{
		[Flags]
		public enum SpecialTypeEnum { None = 0, Space = 1, Newline = 2, NewLine = 2 }

		public APDFTextCommand TextCommand { get; set; }
		public string Unicode => Char.ToString ();

		/// <summary>The caret line at the character's left edge (or right edge for a phantom cursor after it).</summary>
		public BBPointF[] GetCursor (bool pAfter)
		{
			float x = pAfter ? Rect.Right : Rect.Left;
			return new [] { new BBPointF (x, Rect.Top), new BBPointF (x, Rect.Bottom) };
		}
	}

	public partial class PDFTextSelectionMetric
	{
		public BBPointF StartPoint { get; set; }
		public BBPointF EndPoint { get; set; }
		public float Ascent { get; set; }
		public float Descent { get; set; }
		public BBRectangleF Bounds => Rects.Count == 0 ? BBRectangleF.Empty : Rects.Aggregate (BBRectangleF.Union);

		public void UpdateSelection (IPDFGraphicsPath pPath) { if (pPath != null) Rects.Add (pPath.GetBounds ()); }

		public IPDFGraphicsPath GetPath ()
		{
			var p = new PDFGraphicsPath ();
			foreach (var r in Rects)
				p.AddRectangle (r);
			return p;
		}

		public bool DoQuadPoints (Page pPage) => Rects.Count > 0;
	}

	public partial class PDFTextData
	{
		public PDFTextChar First => Characters.FirstOrDefault ();
		public APDFTextCommand FirstCommand => Characters.FirstOrDefault ()?.TextCommand;

		public CharacterOrderEnum CompareOrder (PDFTextChar pA, PDFTextChar pB)
		{
			int a = Characters.IndexOf (pA), b = Characters.IndexOf (pB);
			if (a < 0 || b < 0)
				return CharacterOrderEnum.Unknown;
			return a < b ? CharacterOrderEnum.Forwards : a > b ? CharacterOrderEnum.Reverse : CharacterOrderEnum.Starts;
		}

		/// <summary>The characters of the word the character is in (up to spaces and line ends).</summary>
		public List<PDFTextChar> GetWord (PDFTextChar pChar)
		{
			int i = Characters.IndexOf (pChar);
			var word = new List<PDFTextChar> ();
			if (i < 0 || char.IsWhiteSpace (pChar.Char))
				return word;
			int s = i, e = i;
			while (s > 0 && !char.IsWhiteSpace (Characters [s - 1].Char)) s--;
			while (e < Characters.Count - 1 && !char.IsWhiteSpace (Characters [e + 1].Char)) e++;
			return Characters.GetRange (s, e - s + 1);
		}

		/// <summary>A link under the point: the word there when it is a web address.</summary>
		public bool TryFindHyperlink (BBPointF pPoint, out string pURL)
		{
			var c = Characters.FirstOrDefault (ch => ch.Rect.Contains (pPoint));
			var word = c == null ? null : new string (GetWord (c).Select (w => w.Char).ToArray ());
			pURL = word != null && (word.StartsWith ("http://", StringComparison.OrdinalIgnoreCase) || word.StartsWith ("https://", StringComparison.OrdinalIgnoreCase) || word.StartsWith ("www.", StringComparison.OrdinalIgnoreCase)) ? word : null;
			return pURL != null;
		}

		/// <summary>Adds to the results each match of the terms in the page's text, its annotations' contents and its form fields' values, as asked; true when any was found.</summary>
		public bool Search (List<Mirilix.PDF.Fonts.TextData.SearchResult.APDFSearchResult> pResults, string pTerms, bool pCaseSensitive, bool pWholeWords, bool pPages, bool pComments, bool pFormFields)
		{
			int before = pResults.Count;
			if (pPages && !string.IsNullOrEmpty (pTerms)) {
				var text = new string (Characters.Select (c => c.Char).ToArray ());
				foreach (int i in Search (pTerms, pCaseSensitive))
					if (!pWholeWords || ((i == 0 || !char.IsLetterOrDigit (text [i - 1])) && (i + pTerms.Length >= text.Length || !char.IsLetterOrDigit (text [i + pTerms.Length]))))
						pResults.Add (new Mirilix.PDF.Fonts.TextData.SearchResult.PDFTextResult (Page, Characters.GetRange (i, pTerms.Length)));
			}
			foreach (var a in Page?.Annotations ?? Enumerable.Empty<Annotation> ()) {
				if (a is AnnotationWidget w) {
					if (pFormFields && StringContains (w.FormField?.Value, pTerms, pCaseSensitive, pWholeWords))
						pResults.Add (new Mirilix.PDF.Fonts.TextData.SearchResult.PDFFormFieldResult (w));
				} else if (pComments && StringContains (a.Contents, pTerms, pCaseSensitive, pWholeWords))
					pResults.Add (new Mirilix.PDF.Fonts.TextData.SearchResult.PDFAnnotationResult (a));
			}
			return pResults.Count > before;
		}

		/// <summary>True when the text holds the terms (as a whole word only when asked).</summary>
		public static bool StringContains (string pText, string pTerms, bool pCaseSensitive, bool pWholeWords)
		{
			if (pText == null || string.IsNullOrEmpty (pTerms))
				return false;
			var cmp = pCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			for (int i = pText.IndexOf (pTerms, cmp); i >= 0; i = pText.IndexOf (pTerms, i + 1, cmp)) {
				bool startOk = i == 0 || !char.IsLetterOrDigit (pText [i - 1]);
				bool endOk = i + pTerms.Length >= pText.Length || !char.IsLetterOrDigit (pText [i + pTerms.Length]);
				if (!pWholeWords || (startOk && endOk))
					return true;
			}
			return false;
		}
	}
}

namespace Mirilix.PDF.Fonts.Cache.FontItem
{
	public partial class AFontItem
	{
		public float Size { get; set; } = 12f;
		/// <summary>No font file is read, so the ascent is taken as 0.8 of the size.</summary>
		public float Ascent => Size * 0.8f;
		public Mirilix.Fonts.AFont Font => new Mirilix.PDF.Dependencies.PDFFont (FamilyName, Size, Bold, Italic);

		public void SaveSettings (XmlWriter pWriter)
		{
			pWriter.WriteStartElement ("Font");
			pWriter.WriteAttributeString ("Family", FamilyName);
			pWriter.WriteAttributeString ("Bold", Bold.ToString ());
			pWriter.WriteAttributeString ("Italic", Italic.ToString ());
			pWriter.WriteEndElement ();
		}

		public static AFontItem FromXML (Documents pDocuments, XmlNode pNode)
		{
			var e = pNode as XmlElement;
			if (e == null)
				return null;
			bool.TryParse (e.GetAttribute ("Bold"), out var bold);
			bool.TryParse (e.GetAttribute ("Italic"), out var italic);
			return new StandardFontItem (e.GetAttribute ("Family"), bold, italic);
		}

		public static AFontItem FromXML (Documents pDocuments, System.Xml.Linq.XElement pNode)
		{
			if (pNode == null)
				return null;
			// SaveSettings writes its own <Font> element inside the one the caller opened.
			pNode = pNode.Element ("Font") ?? pNode;
			bool.TryParse ((string) pNode.Attribute ("Bold"), out var bold);
			bool.TryParse ((string) pNode.Attribute ("Italic"), out var italic);
			return new StandardFontItem ((string) pNode.Attribute ("Family") ?? string.Empty, bold, italic);
		}
	}

	public partial class SystemFontItemCollection
	{
		public IEnumerable<SystemFontItem> FontItems => m_vItems;
	}
}
