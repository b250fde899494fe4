// Stand-in for the PDF engine: ReportBuilder and its content builder, which add report pages to a document (their text, colours and paths are kept as the page's content).
using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Fonts.Builders;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace Mirilix.PDF.Util.Report
{
	/// <summary>Builds a report into a document: each new page is added after its pages; text, images and markups
	/// are placed by the caller's arithmetic and not drawn.</summary>
	public partial class ReportBuilder
	{
		public delegate bool RowHandler (int pRow, BBRectangleF pRect);

		/// <summary>How a table's rows are sized: a row is 4 points plus its line factor times the font size times 1.15.</summary>
		public partial class ReportTableOptions
		{
			public float FontSize { get; set; } = 9f;
			public float LineHeightFactor { get; set; } = 1f;
			public float FirstLineFactor { get; set; } = 1f;
			public bool WordWrapHeaders { get; set; }
			public bool GrayLines { get; set; }
			public bool DrawHorzLines { get; set; }
		}

		readonly Document m_oDocument;
		readonly Dictionary<string, BuilderFont> m_oFonts = new Dictionary<string, BuilderFont> ();
		readonly List<BBPointF> m_vCellLocations = new List<BBPointF> ();

		public ReportBuilder (Document pDocument) { m_oDocument = pDocument; }

		public Page Page { get; private set; }
		public PDFContentBuilder PCB { get; private set; }

		/// <summary>Adds a page of that size in points after the document's pages and builds onto it.</summary>
		public void NewPage (float pWidth, float pHeight)
		{
			Page = new Page (m_oDocument, pWidth, pHeight);
			m_oDocument.DocCatalog.Pages.Add (Page);
			PCB = new PDFContentBuilder (Page);
		}

		/// <summary>A font of the family and style for the text; its resource name on the page (F1, F2, … one per font).</summary>
		public IBuilderFont GetFont (string pFamily, string pStyle, string pWeight, string pText, out string pResourceName)
		{
			string key = pFamily + "/" + pStyle + "/" + pWeight;
			if (!m_oFonts.TryGetValue (key, out var font)) {
				font = new BuilderFont (new Mirilix.PDF.Dependencies.PDFFont (pFamily, 12f, pWeight == "Bold", pStyle == "Italic"), "F" + (m_oFonts.Count + 1), pFamily);
				m_oFonts [key] = font;
			}
			pResourceName = font.AddDependency (Page);
			return font;
		}

		/// <summary>Shows the text at the current text position (nothing is drawn).</summary>
		public void TextShow (string pFamily, string pStyle, string pWeight, float pSize, string pText)
		{
			var font = GetFont (pFamily, pStyle, pWeight, pText, out string res);
			PCB?.SetTextFont (res, pSize);
			PCB?.TextShow (font.EncodeStringForContentStream (pText));
		}

		public void AddImage (IPDFBitmap pImage, BBRectangleF pRect, float pDpi) { }
		public void AddMarkup (AnnotationMarkup pMarkup, BBRectangleF pRect, bool pIncludePageContent, float pBorder, float pPadding) { }

		/// <summary>Finishes the pages built (nothing is left to write in the stand-in).</summary>
		public void PostProcess () { }
		public void EndReport () => PostProcess ();

		/// <summary>Lays the table's rows down from pTop until the next row would pass pBottom (at least one row a page), calling
		/// the handler with each row's rectangle; a row listed in pRowHeights takes that height. The first row not placed, or
		/// the one after a row whose handler said stop.</summary>
		public int DrawTable (ReportTableOptions pOptions, float pLeft, float pTop, float pBottom, float [] pColumnWidths, string [] pHeaders,
			string [,] pData, bool [] pRightAligned, int pStartRow, RowHandler pRowHandler, bool [] pNoOutline, Dictionary<int, float> pRowHeights)
		{
			float width = 0;
			foreach (float w in pColumnWidths ?? new float [0])
				width += w;
			float y = pTop;
			if (pHeaders != null && pHeaders.Length > 0)
				y -= 4f + pOptions.FontSize * 1.15f;
			int rows = pData?.GetLength (0) ?? 0;
			int row = pStartRow;
			for (; row < rows; row++) {
				float factor = row == pStartRow ? pOptions.FirstLineFactor : pOptions.LineHeightFactor;
				float height = pRowHeights != null && pRowHeights.TryGetValue (row, out float h) ? h : 4f + factor * pOptions.FontSize * 1.15f;
				if (row > pStartRow && y - height < pBottom)
					break;
				m_vCellLocations.Clear ();
				float x = pLeft;
				foreach (float w in pColumnWidths ?? new float [0]) {
					m_vCellLocations.Add (new BBPointF (x, y));
					x += w;
				}
				var rect = new BBRectangleF (pLeft, y - height, width, height);
				y -= height;
				if (pRowHandler != null && !pRowHandler (row, rect))
					return row + 1;
			}
			return row;
		}

		/// <summary>The top-left corner of the column's cell in the row being placed.</summary>
		public BBPointF GetCellLocation (int pColumn)
			=> pColumn >= 0 && pColumn < m_vCellLocations.Count ? m_vCellLocations [pColumn] : BBPointF.Empty;

		/// <summary>A font of the report with its resource name; text is encoded as a PDF literal string.</summary>
		class BuilderFont : IBuilderFont
		{
			readonly string m_sResourceName, m_sFamily;

			public BuilderFont (Mirilix.Fonts.AFont pFont, string pResourceName, string pFamily) { Font = pFont; m_sResourceName = pResourceName; m_sFamily = pFamily; }

			public Mirilix.Fonts.AFont Font { get; }

			public string EncodeStringForContentStream (string pText)
			{
				var sb = new StringBuilder ("(");
				foreach (char c in pText ?? string.Empty) {
					if (c == '(' || c == ')' || c == '\\')
						sb.Append ('\\');
					sb.Append (c);
				}
				return sb.Append (')').ToString ();
			}

			/// <summary>The page's font resources name it, by its family.</summary>
			public string AddDependency (Page pPage)
			{
				if (pPage != null)
					pPage.ContentFonts [m_sResourceName] = m_sFamily;
				return m_sResourceName;
			}
		}
	}
}

namespace Mirilix.PDF.PDFGraphics
{
	/// <summary>Builds a page's content: keeps the graphics state (colours, line width, dash) with its stack and the
	/// text position; the text, graphics state and path operators go into the page's content as PDF writes them, an
	/// opacity as a graphics state resource (ExtGState) set with gs.</summary>
	public partial class PDFContentBuilder
	{
		class State
		{
			public BBColor Fill = BBColor.Black, Stroke = BBColor.Black;
			public float LineWidth = 1f;
			public float [] Dash = new float [0];
			public State Clone () => (State)MemberwiseClone ();
		}

		readonly Stack<State> m_oStack = new Stack<State> ();
		State m_oState = new State ();

		public PDFContentBuilder (Page pPage) { Page = pPage; }

		public Page Page { get; }
		public BBColor FillColor => m_oState.Fill;
		public BBColor StrokeColor => m_oState.Stroke;
		public float LineWidth => m_oState.LineWidth;
		public BBPointF TextPosition { get; private set; }
		public string TextFont { get; private set; }
		public float TextSize { get; private set; }

		public void Push () { m_oStack.Push (m_oState.Clone ()); Write ("q"); }
		public void Pop () { if (m_oStack.Count > 0) { m_oState = m_oStack.Pop (); Write ("Q"); } }
		public void SetFillRGB (BBColor pColor) { m_oState.Fill = pColor; Write (Rgb (pColor) + " rg"); }
		public void SetStrokeRGB (BBColor pColor) { m_oState.Stroke = pColor; Write (Rgb (pColor) + " RG"); }
		public void SetLineWidth (float pWidth) { m_oState.LineWidth = pWidth; Write (N (pWidth) + " w"); }
		/// <summary>Strokes and fills what follows at the opacity, from 0 to 1: a graphics state of the page's (/CA and /ca) set with gs.</summary>
		public void SetOpacity (float pOpacity)
		{
			string name = "GS" + (Page.ContentGStates.Count + 1);
			Page.ContentGStates [name] = pOpacity;
			Write ("/" + name + " gs");
		}
		public void SetDashPattern (float [] pDash, float pPhase)
		{
			m_oState.Dash = pDash ?? new float [0];
			Write ("[" + string.Join (" ", Array.ConvertAll (m_oState.Dash, N)) + "] " + N (pPhase) + " d");
		}

		public void BeginText () { TextPosition = BBPointF.Empty; Write ("BT"); }
		public void EndText () => Write ("ET");
		/// <summary>Moves to the start of the next line, offset from the current line's start (PDF's Td).</summary>
		public void TextStartLine (float pX, float pY)
		{
			TextPosition = new BBPointF (TextPosition.X + pX, TextPosition.Y + pY);
			Write (string.Format (System.Globalization.CultureInfo.InvariantCulture, "{0} {1} Td", pX, pY));
		}
		public void SetTextFont (string pResourceName, float pSize)
		{
			TextFont = pResourceName;
			TextSize = pSize;
			Write (string.Format (System.Globalization.CultureInfo.InvariantCulture, "/{0} {1} Tf", pResourceName, pSize));
		}
		public void TextShow (string pEncodedText) => Write (pEncodedText + " Tj");

		void Write (string pOperator) => Page?.Content.Append (pOperator).Append ('\n');
		static string N (float f) => f.ToString ("0.####", System.Globalization.CultureInfo.InvariantCulture);
		/// <summary>A colour's RGB parts, each from 0 to 1.</summary>
		static string Rgb (BBColor c) => N (c.R / 255f) + " " + N (c.G / 255f) + " " + N (c.B / 255f);

		public void MoveTo (float pX, float pY) => Write (N (pX) + " " + N (pY) + " m");
		public void MoveTo (BBPointF pPoint) => MoveTo (pPoint.X, pPoint.Y);
		public void LineTo (float pX, float pY) => Write (N (pX) + " " + N (pY) + " l");
		public void LineTo (BBPointF pPoint) => LineTo (pPoint.X, pPoint.Y);
		public void CurveTo (float pX1, float pY1, float pX2, float pY2, float pX3, float pY3)
			=> Write (string.Join (" ", Array.ConvertAll (new [] { pX1, pY1, pX2, pY2, pX3, pY3 }, N)) + " c");
		public void Rectangle (BBRectangleF pRect) => Write (N (pRect.X) + " " + N (pRect.Y) + " " + N (pRect.Width) + " " + N (pRect.Height) + " re");
		public void Stroke () => Write ("S");
		public void Fill () => Write ("f");
		public void FillStroke () => Write ("B");
		public void CloseFillStroke () => Write ("b");

		/// <summary>Breaks the text into lines that fit pWidth at the font size, the first line pFirstLineUsed narrower;
		/// each line of the text starts a paragraph. Widths by the font renderer's metric.</summary>
		public void WordWrap (string pText, IBuilderFont pFont, float pFontSize, float pWidth, float pFirstLineUsed, ref List<string> pLines, ref List<bool> pStartsNewParagraph)
		{
			pLines = new List<string> ();
			pStartsNewParagraph = new List<bool> ();
			float Measure (string s) => FontRenderer.MeasureStringWidth (pFont.Font, s, (int)pFontSize) * pFontSize;
			foreach (string paragraph in (pText ?? string.Empty).Replace ("\r\n", "\n").Split ('\n')) {
				string current = string.Empty;
				bool first = true;
				foreach (string word in paragraph.Split (' ')) {
					string next = current.Length == 0 ? word : current + " " + word;
					float room = pWidth - (pLines.Count == 0 ? pFirstLineUsed : 0f);
					if (current.Length > 0 && Measure (next) > room) {
						pLines.Add (current);
						pStartsNewParagraph.Add (first);
						first = false;
						current = word;
					} else
						current = next;
				}
				pLines.Add (current);
				pStartsNewParagraph.Add (first);
			}
		}
	}
}

namespace Mirilix.PDF.Fonts.RichText.Renderers
{
	/// <summary>Lays rich text out for a report page's content builder, with the same metric as the screen renderer; draws nothing.</summary>
	public partial class PCBRTRenderer : ARTRenderer
	{
		readonly DeviceRTRenderer m_oLayout;

		public PCBRTRenderer (PDFRichText pRichText, BBRectangleF pRect, PDFContentBuilder pBuilder, DisplayModeEnu pDisplayMode)
		{
			m_oLayout = new DeviceRTRenderer (pRichText, pRect, pDisplayMode, WordWrapMode);
			Builder = pBuilder;
			DisplayMode = pDisplayMode;
		}

		public PDFContentBuilder Builder { get; }

		public BBSizeF GetPreferredSize (WordWrapModeEnu pWordWrapMode) => m_oLayout.GetPreferredSize (pWordWrapMode);
	}
}

namespace Mirilix.PDF
{
	public partial class Page
	{
		/// <summary>The content built onto the page (PDF operators), its fonts and its graphics states' opacities by resource name;
		/// empty for a page read from a file.</summary>
		internal StringBuilder Content { get; } = new StringBuilder ();
		internal Dictionary<string, string> ContentFonts { get; } = new Dictionary<string, string> ();
		internal Dictionary<string, float> ContentGStates { get; } = new Dictionary<string, float> ();

		/// <summary>Takes the page out of its document (the flag asks for no undo step; the stand-in keeps none).</summary>
		public bool Delete (bool pUndo) => Document?.DocCatalog?.Pages.Delete (this) ?? false;
	}
}
