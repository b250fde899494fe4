// Stand-in for the PDF engine: the shorter and longer forms of engine calls that callers use beside the ones declared with each type.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.PDF.Sequences;
using Mirilix.Types.Core.Enums;

namespace Mirilix.PDF.PDFGraphics.Rendering
{
	public partial class APDFGraphics
	{
		public void DrawImage (object pImage, BBRectangleF pRect) => DrawImage (pImage, pRect, true);
		public void DrawImage (object pImage, float x, float y, float pWidth, float pHeight) => DrawImage (pImage, new BBRectangleF (x, y, pWidth, pHeight), true);
		public void DrawLine (IPDFPen pPen, float x1, float y1, float x2, float y2) => DrawLine (pPen, new BBPointF (x1, y1), new BBPointF (x2, y2));
		public void FillRectangle (IPDFBrush pBrush, float x, float y, float pWidth, float pHeight) => FillRectangle (pBrush, new BBRectangleF (x, y, pWidth, pHeight));

		/// <summary>A brush that tiles the surface, scaled; it keeps the surface and scale (nothing is filled).</summary>
		public IPDFBrush CreateBrush (IRenderSurface pSurface, float pScaleX, float pScaleY) => new PDFTextureBrush (pSurface, pScaleX, pScaleY);
	}

	/// <summary>A brush tiling a render surface.</summary>
	public partial class PDFTextureBrush : PDFBrush
	{
		public PDFTextureBrush (IRenderSurface pSurface, float pScaleX, float pScaleY) : base (BBColor.Transparent)
		{
			Surface = pSurface; ScaleX = pScaleX; ScaleY = pScaleY;
		}

		public IRenderSurface Surface { get; }
		public float ScaleX { get; }
		public float ScaleY { get; }
	}

	public partial class PDFGraphicsPath
	{
		/// <summary>The arc of the ellipse in the rectangle at (x, y) of that size.</summary>
		public void AddArc (float x, float y, float pWidth, float pHeight, float pStartAngle, float pSweepAngle)
			=> AddArc (new BBRectangleF (x, y, pWidth, pHeight), pStartAngle, pSweepAngle);
	}
}

namespace Mirilix.Apple.PDF
{
	public partial class PDFGraphicsPathCG
	{
		public PDFGraphicsPathCG () { }

		/// <summary>A path made from a CoreGraphics path: its bounds are taken as the path's points.</summary>
		public PDFGraphicsPathCG (CoreGraphics.CGPath pPath)
		{
			var b = pPath?.BoundingBox ?? CoreGraphics.CGRect.Empty;
			AddRectangle (new BBRectangleF ((float) b.X, (float) b.Y, (float) b.Width, (float) b.Height));
		}
	}
}

namespace Mirilix.Core.Graphics
{
	public partial class BBMatrix
	{
		/// <summary>The matrix that maps the source rectangle onto the destination rectangle.</summary>
		public BBMatrix (BBRectangle pSource, BBRectangleF pDestination)
			: this (new BBRectangleF (pSource.X, pSource.Y, pSource.Width, pSource.Height),
				new [] { pDestination.TopLeft, pDestination.TopRight, pDestination.BottomLeft })
		{
		}
	}
}

namespace Mirilix.PDF.Annotations
{
	public partial class Annotation
	{
		/// <summary>Moves each point through the annotation's matrix, in place.</summary>
		public void ThroughTheAAMatrix (BBPointF[] pPoints)
		{
			for (int i = 0; i < (pPoints?.Length ?? 0); i++)
				pPoints [i] = ThroughTheAAMatrix (pPoints [i]);
		}

		/// <summary>Moves each point back through the annotation's matrix, in place.</summary>
		public void BackThroughTheAAMatrix (List<PolyPointItem> pPoints)
		{
			foreach (var p in pPoints ?? new List<PolyPointItem> ())
				p.Point = BackThroughTheAAMatrix (p.Point);
		}

		/// <summary>Moves the annotation to the point (pCenter: the point is its centre); the flags only matter for grouped moves.</summary>
		public void MoveTo (BBPointF pPoint, bool pMultiSelect, bool pRebuild) => MoveTo (pPoint);

		/// <summary>The box around the annotations (their control points' box when pControlPoints).</summary>
		public static BBRectangleF FindBoundingBoxControlPoints (IEnumerable<Annotation> pAnnotations, bool pControlPoints, bool pIncludeGroup)
			=> pControlPoints
				? FindBoundingBoxControlPoints ((pAnnotations ?? Enumerable.Empty<Annotation> ()).Where (a => a != null).SelectMany (a => a.ControlPoints.Select (c => c.PointF)))
				: FindBoundingBoxControlPoints (pAnnotations);
	}

	public partial class AnnotationMarkup
	{
		public void ReformatMeasure (bool pRebuild) => ReformatMeasure ();
	}

	public partial class AnnotationLine
	{
		public void SetLinePoints (BBPointF pStart, BBPointF pEnd) => SetLinePoints (pStart, pEnd, true);
	}

	public partial class AnnotationMeasureCount
	{
		/// <summary>The outline of a count symbol at the point. The stand-in has no symbol shapes: the outline is the point alone.</summary>
		public static List<BBPointF> BuildPoints (MeasureCountStyleEnum pStyle, BBPointF pCenter, float pScale, int pRotation, object pCustom)
			=> new List<BBPointF> { pCenter };
	}

	public partial class PageAnnotations
	{
		/// <summary>Creates an annotation of the type on this page from its data (none: the type's defaults) and adds it.</summary>
		public Annotation Add (AnnotationTypeEnu pType, string pData)
		{
			var a = Add (pType);
			if (pData != null)
				a.SetData (pData, true, false);
			return a;
		}

		/// <summary>Deletes the annotation; pKeepData only matters to the real undo store.</summary>
		public bool Delete (Annotation pAnnotation, bool pKeepData) => Delete (pAnnotation);
	}
}

namespace Mirilix.PDF.Fonts.RichText
{
	public partial class PDFRichText
	{
		/// <summary>Rich text of the host; the stand-in reads no style sheet, so the default style and flags change nothing.</summary>
		public PDFRichText (Annotation pHost, string pDefaultStyle, bool pFlag1, bool pFlag2) : this (pHost) { }

		public IRichTextCopyItem Copy () => Copy (0, GetFlatText ().Length);
		public void Delete (int pPosition) => Delete (pPosition, 1);
		public void InsertUnsafe (int pPosition, RTChar pChar) => InsertUnsafe (pPosition, pChar, true);
	}
}

namespace Mirilix.PDF.Fonts.RichText
{
	public partial class PDFRichText : IEnumerable<RTChar>
	{
		public IEnumerator<RTChar> GetEnumerator () => m_oChars.GetEnumerator ();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => GetEnumerator ();
	}
}

namespace Mirilix.Types.Core.Interfaces
{
	/// <summary>A hatch pattern as the program's lists hold it.</summary>
	public interface IHatchPattern
	{
	}
}

namespace Mirilix.PDF.Fonts.TextData.TextCommand
{
	public partial class APDFTextCommand
	{
		public bool IsVisible (BBRectangleF pRect) => Bounds.IntersectsWith (pRect);
	}
}

namespace Mirilix.PDF.Measurement
{
	public partial class Measure
	{
		/// <summary>The volume of an area (scaled) taken to a depth (scaled).</summary>
		public string FormatVolumeScaled (double pArea, double pDepth) => FormatVolumeScaled (pArea * pDepth);
	}
}

namespace Mirilix.PDF.Dependencies
{
	public partial interface IInvoker
	{
		void Invoke (Delegate pMethod, params object[] pArgs);
	}

	partial class DirectInvoker
	{
		public void Invoke (Delegate pMethod, params object[] pArgs) => pMethod?.DynamicInvoke (pArgs);
	}
}

namespace Mirilix.PDF
{
	public partial class Document
	{
		public void TransactionCancel () => TransactionCancel (true);

		/// <summary>Ends the transaction under the text; the image (the change's thumbnail) only matters to the real undo list.</summary>
		public void TransactionEnd (string pText, Mirilix.PDF.Dependencies.ADrawImage pImage) => TransactionEnd (pText, (object) null);

		public bool SaveAs (string pPath, SaveTypeEnum pSaveType, int pProgressID) => SaveAs (pPath);
	}

	public partial class Documents
	{
		public Documents () : this (null) { }
		public void Close (Document pDocument) => Close (pDocument, false);
	}

	public partial class Page
	{
		public string PageLabel () => PageLabel (false);

		/// <summary>The page's label; with none set, the prefix followed by its number from one.</summary>
		public string PageLabel (string pPrefix) => m_sLabel ?? pPrefix + (Index + 1);

		public bool UnloadPage (bool pForce) => UnloadPage (pForce, true);
		public void AbortDrawing (bool pWait) { }
		public void AbortDrawing (bool pWait, bool pAll) { }
	}

	public partial class Pages
	{
		/// <summary>Inserts a blank page of that size in inches at the index.</summary>
		public bool Insert (int pIndex, float pWidthInches, float pHeightInches, int pCount, Page.PageStyleEnum pStyle)
			=> Insert (pIndex, pWidthInches, pHeightInches, pCount, pStyle, null, Mirilix.PDF.PDFTypes.ImageTypeEnum.ImageUnknown);

		/// <summary>Inserts pCount blank pages of that size in inches at the index (no background image is drawn).</summary>
		public bool Insert (int pIndex, float pWidthInches, float pHeightInches, int pCount, Page.PageStyleEnum pStyle, object pImage, Mirilix.PDF.PDFTypes.ImageTypeEnum pImageType)
		{
			if (pIndex < 0 || pIndex > Count || pCount < 1)
				return false;
			for (int i = 0; i < pCount; i++)
				Insert (pIndex + i, new Page (m_oDocument, pWidthInches * 72f, pHeightInches * 72f));
			m_oDocument?.Documents?.AnnounceNewDocument (m_oDocument);
			return true;
		}

		/// <summary>Inserts all pages of the document at the index.</summary>
		public bool Insert (int pIndex, Document pSource) => Insert (pIndex, pSource, Enumerable.Range (0, pSource?.Pages.Count ?? 0).ToList (), false, false, false, false, false, 0, false);

		/// <summary>Inserts the listed pages of the document at the index.</summary>
		public bool Insert (int pIndex, Document pSource, List<int> pPages) => Insert (pIndex, pSource, pPages, false, false, false, false, false, 0, false);

		/// <summary>Inserts copies of the listed pages of the source (their size, rotation, content and annotations' data) at the index.</summary>
		public bool Insert (int pIndex, Document pSource, List<int> pPages, bool pIncludeBookmarks, bool pIncludeFileAttach, bool pMergeDocProp, bool pMergeLayers, bool pUseFileNameAsPageLabel, int pProgressID, bool pFlag6)
		{
			if (pSource == null || pPages == null || pIndex < -1)
				return false;
			// -1 inserts after the last page
			int at = pIndex < 0 ? Count : Math.Min (pIndex, Count);
			foreach (int n in pPages) {
				if (n < 0 || n >= pSource.Pages.Count)
					continue;
				var src = pSource.Pages [n];
				var copy = src.CopyTo (m_oDocument);
				Insert (at++, copy);
				foreach (var a in src.Annotations.ToList ())
					copy.Annotations.Add (a.TYPE.ToString (), a.GetData (false), true, false);
			}
			m_oDocument?.Documents?.AnnounceNewDocument (m_oDocument);
			return true;
		}

		/// <summary>Deletes the listed pages (by index).</summary>
		public bool Delete (List<int> pPages) => Delete (pPages, false, false, false);

		public bool Delete (List<int> pPages, bool pFlag1, bool pFlag2, bool pFlag3)
		{
			var pages = pPages?.Where (i => i >= 0 && i < Count).Distinct ().OrderByDescending (i => i).ToList ();
			// a document keeps at least one page: deleting them all is refused
			if (pages == null || pages.Count >= Count)
				return false;
			foreach (int i in pages)
				Delete (i);
			return true;
		}

		/// <summary>Moves the listed pages, in their order, to before the page now at pTo.</summary>
		public bool Move (int pTo, List<int> pPages, bool pMoveOutlines)
		{
			if (pPages == null || pPages.Count == 0)
				return false;
			var target = pTo >= 0 && pTo < Count ? this [pTo] : null;
			var moving = pPages.Where (i => i >= 0 && i < Count).Distinct ().Select (i => this [i]).ToList ();
			foreach (var p in moving)
				Delete (p);
			int at = target == null || moving.Contains (target) ? Math.Min (pTo, Count) : IndexOf (target);
			foreach (var p in moving)
				Insert (at++, p);
			return true;
		}
	}
}

namespace Mirilix.PDF.Sequences
{
	public partial class BSISequences
	{
		/// <summary>The sequence item with the ID (the page does not narrow it in the stand-in).</summary>
		public bool TryFindUniqueInstance (Page pPage, string pSequenceID, out BSISequenceItem pItem) => TryFindUniqueInstance (pSequenceID, out pItem);
	}
}

namespace Mirilix.PDF.Actions
{
	public partial class ActionGoToR
	{
		public bool TryLoadRemoteDocument (out Document pDocument, object pOwner)
		{
			pDocument = null;
			return TryLoadRemoteDocument (ref pDocument);
		}
	}
}

namespace Mirilix.PDF.PDFTypes
{
	public enum ImageTypeEnum { Unknown, ImageUnknown, Normal, DCT, Flate }
}

namespace Mirilix.PDF.PDFGraphics.ColorSpace.Patterns.Hatch
{
	public partial class HatchPattern
	{
		/// <summary>One drawn part of the pattern's tile.</summary>
		public partial class HatchElement
		{
			/// <summary>Draws the element over a tile of that size; the stand-in draws nothing.</summary>
			public void Draw (APDFGraphics pGraphics, IPDFPen pPen, float pWidth, float pHeight) { }
		}

		readonly List<HatchElement> m_oElements = new List<HatchElement> ();

		/// <summary>The elements of the pattern's tile (none are read by the stand-in).</summary>
		public IEnumerator<HatchElement> GetEnumerator () => m_oElements.GetEnumerator ();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => GetEnumerator ();

		/// <summary>A pattern with no lines, under its name and shown name.</summary>
		public HatchPattern (string pName, string pDisplayName) : this (pName, 0f, 0f, 0f) { }

		/// <summary>A pattern read from a hatch-set file's element. The stand-in does not know the hatch-set format, so it reads none.</summary>
		public HatchPattern (System.Xml.Linq.XElement pElement) : this (null, 0f, 0f, 0f)
		{
			throw new NotSupportedException ("Hatch-set files cannot be read by the PDF engine stand-in.");
		}
	}
}
