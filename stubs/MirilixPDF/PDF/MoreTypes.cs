// Stand-in for the PDF engine: smaller engine types callers name (line styles, font items, search results, layer orders and configurations, script events, stamps, sound annotations, report fonts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;

namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>A line style as the program's lists hold it.</summary>
	public interface ILineStyle
	{
	}
}

namespace Mirilix.Fonts
{
	/// <summary>A font known by its family.</summary>
	public interface IFontItem
	{
		string FamilyName { get; }
	}
}

namespace Mirilix.PDF.Fonts.TextData.SearchResult
{
	/// <summary>A match found outside the page text (file name, document properties), shown as its prefix and text.</summary>
	public partial class PDFSearchResultGeneric : APDFSearchResult
	{
		readonly string m_sText;

		public PDFSearchResultGeneric (Page pPage, string pPrefix, string pText, string pTerms, bool pCaseSensitive) : base (pPage)
		{
			m_sText = pPrefix + pText;
		}

		public override string Text => m_sText;
	}

	/// <summary>A match in an annotation's text.</summary>
	public partial class PDFAnnotationResult : APDFSearchResult
	{
		public PDFAnnotationResult (Annotation pAnnotation) : base (pAnnotation?.Page) { Annotation = pAnnotation; }
		public Annotation Annotation { get; }
		public override string Text => Annotation?.Contents ?? string.Empty;
	}

	/// <summary>A match in a form field's value.</summary>
	public partial class PDFFormFieldResult : APDFSearchResult
	{
		public PDFFormFieldResult (AnnotationWidget pWidget) : base (pWidget?.Page) { Widget = pWidget; }
		public AnnotationWidget Widget { get; }
		public override string Text => Widget?.FormField?.Value ?? string.Empty;
	}
}

namespace Mirilix.PDF.OptionalContent
{
	/// <summary>A named configuration of the document's layers.</summary>
	public partial class OCConfiguration
	{
		public string Name { get; set; }
		/// <summary>The root of the layer order this configuration shows.</summary>
		public OCOrder Order { get; set; } = new OCOrder ();
	}

	/// <summary>An entry of the layer order: the group it shows, and the entries nested under it.</summary>
	public partial class OCOrder
	{
		public OCGroup OCGroup { get; set; }
		public List<OCOrder> Children { get; } = new List<OCOrder> ();
	}

	/// <summary>A document's layers: its groups and its default configuration.</summary>
	public partial class OCProperties
	{
		readonly List<OCGroup> m_vGroups = new List<OCGroup> ();

		public OCProperties () { Configurations.Add (DefaultConfiguration); }

		public OCConfiguration DefaultConfiguration { get; set; } = new OCConfiguration ();

		/// <summary>The document's layer configurations, the default one first.</summary>
		public List<OCConfiguration> Configurations { get; } = new List<OCConfiguration> ();

		public List<OCGroup> GetOCGroups () => m_vGroups;
	}
}

namespace Mirilix.PDF.JavaScript
{
	/// <summary>The event a document script runs for.</summary>
	public partial class JavaScriptEvent
	{
	}
}

namespace Mirilix.PDF.Stamp
{
	/// <summary>A stamp file opened to paint it.</summary>
	public partial class StampWrapper : IDisposable
	{
		readonly string m_sPath;

		public StampWrapper (string pPath) { m_sPath = pPath; }
		public StampWrapper (string pPath, object pOwner) : this (pPath) { }

		/// <summary>Opens the stamp's file: false (not found) when there is none.</summary>
		public bool Open (ref Documents.DocumentOpenResultEnu pResult)
		{
			pResult = File.Exists (m_sPath) ? Documents.DocumentOpenResultEnu.Open : Documents.DocumentOpenResultEnu.NotFound;
			return pResult == Documents.DocumentOpenResultEnu.Open;
		}

		/// <summary>Paints the stamp at that size; the stand-in draws nothing.</summary>
		public void Paint (APDFGraphics pGraphics, int pWidth, int pHeight) { }

		public void Dispose () { }
	}
}

namespace Mirilix.PDF.Annotations
{
	/// <summary>A sound annotation.</summary>
	public partial class AnnotationSound : AnnotationMarkup
	{
	}
}

namespace Mirilix.PDF.Fonts.Builders
{
	/// <summary>A font a report builder lays text out with.</summary>
	public interface IBuilderFont
	{
		Mirilix.Fonts.AFont Font { get; }
		/// <summary>The text encoded for a content stream's text-showing operator in this font.</summary>
		string EncodeStringForContentStream (string pText);
		/// <summary>Registers the font as a resource of the page; its resource name.</summary>
		string AddDependency (Page pPage);
	}
}

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	/// <summary>The points of a poly shape, as measurements take them.</summary>
	public partial class PDFPolyPointList : System.Collections.Generic.List<PolyPointItem>
	{
		public PDFPolyPointList (System.Collections.Generic.IEnumerable<PolyPointItem> pPoints) : base (pPoints ?? new PolyPointItem [0]) { }
	}
}

namespace Mirilix.PDF
{
	/// <summary>A document as the engine's services see it.</summary>
	public interface IDocument
	{
		Mirilix.PDF.Security.DocSecurityFlags DocSecurityFlags { get; }
	}

	public partial class Document : IDocument
	{
	}
}

namespace Mirilix.PDF.Fonts
{
	/// <summary>The direction text is written in.</summary>
	public enum WritingModeEnum { Horizontal, Vertical }
}

namespace Mirilix.PDF.Measurement
{
	/// <summary>Slope measurements: the kinds of measurement they report, as bits.</summary>
	public static partial class Slope
	{
		[Flags]
		public enum MeasureTypeBitsOther : uint { MEAS_TYPE_SLOPE = 1, MEAS_TYPE_RISE_DROP = 2 }
	}
}

namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>A bookmark as shown in the bookmarks tree.</summary>
	public interface IBookmarkVisual
	{
	}
}

namespace Mirilix.PDF
{
	using Mirilix.Core.Graphics;
	using Mirilix.PDF.Fonts.RichText;
	using Mirilix.PDF.Fonts.TextData;
	using Mirilix.PDF.Fonts.TextData.TextCommand;

	/// <summary>Dragging a measurement's caption text: which text command of the caption the mouse is on, and where it goes.</summary>
	public static partial class MeasurementHelpers
	{
		/// <summary>Finds the caption's text command under the point. The stand-in reads no caption text, so none is found: the command is cleared and the segment is -1.</summary>
		public static void UpdateDragCommand (BBPointF pPoint, PDFRichText pRichText, PDFTextData pTextData, Annotation pAnnotation, ref APDFTextCommand pCommand, ref int pSegmentIndex)
		{
			pCommand = null;
			pSegmentIndex = -1;
		}

		/// <summary>Where the dragged caption is: a segment's own caption is not modelled, so the caption position given.</summary>
		public static BBPointF GetDragCaptionPosition (int pSegmentIndex, Annotation pAnnotation, BBPointF pCaptionPosition, APDFTextCommand pCommand) => pCaptionPosition;

		/// <summary>Turns the drag matrix about the point by the page's rotation.</summary>
		public static void UpdateDraggingMatrixWithRotation (BBPointF pPoint, bool pSegmentText, APDFTextCommand pCommand, Page pPage, BBMatrix pMatrix)
		{
			if (pPage != null && pPage.Rotate != 0)
				pMatrix?.RotateAt (pPage.Rotate, pPoint);
		}

		/// <summary>The text under the mouse: the command's characters, shown with the rich text given; unchanged when there is no command.</summary>
		public static void UpdateMouseText (PDFTextData pTextData, APDFTextCommand pCommand, PDFRichText pRichText, ref PDFRichText pMouseRichText, ref string pMouseText)
		{
			if (pCommand == null)
				return;
			pMouseText = new string (pCommand.Chars.Select (c => c.Char).ToArray ());
			pMouseRichText = pRichText;
		}
	}
}

namespace Mirilix.PDF.Fonts.RichText.Renderers
{
	using System.Collections.Generic;
	using Mirilix.Core.Graphics;

	/// <summary>Lays rich text out in a rectangle for the screen, with the engine's font metrics (no glyph tables: 0.6 of the size per character).</summary>
	public partial class DeviceRTRenderer : ARTRenderer
	{
		readonly PDFRichText m_oRichText;

		public DeviceRTRenderer (PDFRichText pRichText, BBRectangleF pRect, DisplayModeEnu pDisplayMode, WordWrapModeEnu pWordWrapMode)
		{
			m_oRichText = pRichText;
			RectangleF = pRect;
			DisplayMode = pDisplayMode;
			WordWrapMode = pWordWrapMode;
		}

		public BBRectangleF RectangleF { get; set; }

		/// <summary>The size the text needs: its lines (broken at line returns and, when wrapping by word, at the rectangle's width) by the widest line.</summary>
		public BBSizeF GetPreferredSize (WordWrapModeEnu pWordWrapMode, bool pDropTrailingWhitespace = true)
		{
			float size = m_oRichText?.DefaultFontSize ?? 12f;
			var font = new Mirilix.PDF.Dependencies.PDFFont ("Helvetica", size);
			var lines = new List<string> ();
			foreach (var raw in (m_oRichText?.GetFlatText () ?? string.Empty).Split ('\n')) {
				string line = pDropTrailingWhitespace ? raw.TrimEnd () : raw;
				bool wrap = (pWordWrapMode == WordWrapModeEnu.Word || pWordWrapMode == WordWrapModeEnu.DisplayRange) && RectangleF.Width > 0;
				if (!wrap) {
					lines.Add (line);
					continue;
				}
				string current = string.Empty;
				foreach (var word in line.Split (' ')) {
					string next = current.Length == 0 ? word : current + " " + word;
					if (current.Length > 0 && font.MeasureText (next).Width > RectangleF.Width) {
						lines.Add (current);
						current = word;
					} else
						current = next;
				}
				lines.Add (current);
			}
			float width = 0;
			foreach (var l in lines)
				width = Math.Max (width, font.MeasureText (l).Width);
			return new BBSizeF (width, lines.Count * size);
		}
	}
}
