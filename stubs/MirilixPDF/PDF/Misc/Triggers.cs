// Stand-in for the PDF engine: mouse triggers on a page, search results, file-size reduction settings, hatch patterns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;

namespace Mirilix.PDF.Actions
{
	/// <summary>A mouse event at a PDF point that the page's annotations answer.</summary>
	public partial class TriggerItem
	{
		public enum TriggerItemEnu { Description, CurrentMousePosChanged, MOUSE_DOWN_LEFT, Release }

		public TriggerItem (BBPointF pPoint, TriggerItemEnu pType, BBMouseEventArgs pArgs, bool pIsCalibrationInput)
		{
			Point = pPoint; Type = pType; Args = pArgs;
		}

		public BBPointF Point { get; }
		public TriggerItemEnu Type { get; }
		public BBMouseEventArgs Args { get; }
		/// <summary>The annotation that answered the trigger.</summary>
		public Annotation Annotation { get; set; }
	}
}

namespace Mirilix.PDF.Annotations
{
	public partial class PageAnnotations
	{
		/// <summary>The topmost visible annotation under the trigger's point, the selected ones of a group first; null when none.
		/// A release over a link runs the link's action: the platform hears of it through Documents.OnAction. A press on a
		/// link gives no annotation to select and edit unless links are being edited (their outlines shown).</summary>
		public Annotation ProcessTrigger (Mirilix.PDF.Actions.TriggerItem pTrigger, int pRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pShift, bool pCtrl, bool pAlt, List<Annotation> pSelectedInGroup)
		{
			// a selected annotation's handles sit on its edge and a little past it: within their reach (screen points at
			// the view's scale) the point is on that annotation
			float reach = ControlPoint.CONTROL_POINT_SELECTION_RADIUS / (pScaleX > 0 ? pScaleX : 1f);
			var hit = pSelectedInGroup?.LastOrDefault (a => a != null && !a.Hidden && a.Rect.Contains (pTrigger.Point))
				?? this.Reverse ().FirstOrDefault (a => a.IsActive && !a.Hidden && a.ControlPoints.Any (c => BBPointF.Distance (c.PointF, pTrigger.Point) <= reach))
				?? OverAnnotation (pTrigger.Point, pRotation, pScaleX, pBaseScaleX);
			pTrigger.Annotation = hit;
			if (pTrigger.Type == Mirilix.PDF.Actions.TriggerItem.TriggerItemEnu.Release && hit is AnnotationHyperlink link && link.ActionClick != null)
				link.ActionClick.Document?.Documents?.RaiseAction (link.ActionClick, null, false);
			if (hit is AnnotationHyperlink && pTrigger.Type != Mirilix.PDF.Actions.TriggerItem.TriggerItemEnu.Release && !AnnotationHyperlink.SHOW_OUTLINE_MODE)
				return null;
			return hit;
		}
	}
}

namespace Mirilix.PDF.Fonts.TextData.SearchResult
{
	/// <summary>Something a search found on a page.</summary>
	public abstract partial class APDFSearchResult
	{
		protected APDFSearchResult (Page pPage) { Page = pPage; }
		public Page Page { get; }
		public abstract string Text { get; }
		/// <summary>The text shown for the result, the match at MatchStart in it: here the match alone.</summary>
		public virtual string ResultString => Text;
		public virtual int MatchStart => 0;
		public int MatchLength => Text?.Length ?? 0;
		public virtual BBRectangleF GetBounds () => BBRectangleF.Empty;
	}

	/// <summary>Text found on a page: its characters and their bounds.</summary>
	public partial class PDFTextResult : APDFSearchResult
	{
		public PDFTextResult (Page pPage, List<PDFTextChar> pChars) : base (pPage) { Chars = pChars ?? new List<PDFTextChar> (); }
		public List<PDFTextChar> Chars { get; }
		public override string Text => new string (Chars.Select (c => c.Char).ToArray ());
		/// <summary>The characters matched.</summary>
		public List<PDFTextChar> Match => Chars;
		/// <summary>The line the match is on (its text command's characters, but its line end), the match where it is in it.</summary>
		List<PDFTextChar> Line => Chars.Count == 0 || Chars [0].TextCommand == null ? Chars : Chars [0].TextCommand.Chars.Where (c => c.SpecialType != PDFTextChar.SpecialTypeEnum.NewLine).ToList ();
		public override string ResultString => new string (Line.Select (c => c.Char).ToArray ());
		public override int MatchStart => Math.Max (0, Line.IndexOf (Chars.FirstOrDefault ()));
		public BBRectangleF Bounds => Chars.Count == 0 ? BBRectangleF.Empty : Chars.Select (c => c.Rect).Aggregate (BBRectangleF.Union);
		public override BBRectangleF GetBounds () => Bounds;
	}
}

namespace Mirilix.PDF.PDFGraphics.Cleanse.ReduceFileSize
{
	/// <summary>Which of the reduction presets to apply.</summary>
	public partial class ReduceFileSizeOptions
	{
		public int Preset { get; set; }

		public static ReduceFileSizeOptions GetPreset (int pIndex) => new ReduceFileSizeOptions { Preset = pIndex };
	}

	/// <summary>A document and the reduction to apply to it.</summary>
	public partial class ReduceFileSizeData
	{
		public ReduceFileSizeData (Document pDocument, ReduceFileSizeOptions pOptions)
		{
			Document = pDocument; Options = pOptions;
			FileSize = pDocument != null && File.Exists (pDocument.FullFileName) ? new FileInfo (pDocument.FullFileName).Length : -1;
		}
		public Document Document { get; }
		public ReduceFileSizeOptions Options { get; set; }
		public int ProgressID { get; private set; }

		public ReduceFileSizeOptions ReduceFSOpt { get => Options; set => Options = value; }

		/// <summary>The file the reduced document is saved to.</summary>
		public string FileName { get; private set; }
		public void SetFileName (string pFileName, string pPassword, string pOwnerPassword) => FileName = pFileName;

		/// <summary>The size in bytes of the document's file as the reduction found it, -1 when it had no file on disk
		/// (saving the reduced file makes that file the document's, so it is measured at the start).</summary>
		public long FileSize { get; }

		/// <summary>The size of the file the reduction writes: the document as saving writes it (the stand-in writes what
		/// it keeps, whichever the preset).</summary>
		public long FileSizeReduced => Document == null ? -1 : PdfFileWriter.ToBytes (Document).LongLength;
		/// <summary>The part of the file's size the reduction takes off, in percent.</summary>
		public float PercentTotal => FileSize <= 0 ? 0f : 100f - FileSizeReduced * 100f / FileSize;

		/// <summary>The stand-in keeps no per-object counts to reset.</summary>
		public void ResetReducedCounts () { }

		/// <summary>The stand-in reduces nothing; a cancel asked for stops it.</summary>
		public bool Apply (ref bool pCancel, int pProgressID)
		{
			ProgressID = pProgressID;
			return !pCancel;
		}

		/// <summary>Readies the reduction; a cancel asked for before it starts stops it.</summary>
		public bool Init (ref bool pCancel, int pProgressID)
		{
			ProgressID = pProgressID;
			return !pCancel && Document != null;
		}
	}
}

namespace Mirilix.PDF.PDFGraphics.ColorSpace.Patterns.Hatch
{
	/// <summary>A hatch fill: its name, line angle, spacing and width.</summary>
	public partial class HatchPattern : Mirilix.Types.Core.Interfaces.IHatchPattern, IEnumerable<HatchPattern.HatchElement>
	{
		public HatchPattern (string pName, float pAngle, float pSpacing, float pLineWidth) { Name = pName; Angle = pAngle; Spacing = pSpacing; LineWidth = pLineWidth; }
		public string Name { get; set; }
		public float Angle { get; }
		public float Spacing { get; }
		public float LineWidth { get; }
		/// <summary>The pattern's repeat size in points.</summary>
		public float HatchPoints => Spacing;
		public float ScaleX { get; set; } = 1f;
		public float ScaleY { get; set; } = 1f;
	}
}

namespace Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes
{
	/// <summary>A bitmap the engine made.</summary>
	public partial interface IPDFBitmap : IDisposable
	{
		int Width { get; }
		int Height { get; }
		IPDFBitmap Clone ();
	}
}

namespace Mirilix.PDF.Dependencies
{
	public partial class ADrawImage : Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap
	{
		public virtual Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap Clone () => new ADrawImage (Width, Height, PixelFormat) { Interpolate = Interpolate };
	}
}

namespace Mirilix.PDF.Measurement.Vector
{
	public enum SnapTypeEnum { DefaultMode, SourceOnly }
}

namespace Mirilix.Types.Core.Enums
{
	public enum FeatureGroups { General, File, PDF, Controls, SheetNavigation }
}
