// Stand-in for the PDF engine: the other annotation kinds (text, shapes, stamps, links, form widgets, text markup).
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Sets = Mirilix.PDF.Annotations.AnnotationSupportedProperties;

namespace Mirilix.PDF.Annotations
{
	public partial class AnnotationFreeText : AnnotationMarkup
	{
		public enum FreeTextTypeEnu { FreeText, TypeWriter, Typewriter, TextBox, Callout, Call_out, CloudPlusCallout, CloudCallout, SpeechBubbleCallout, Variable, BBFlag, Flag, Note, Cloud9, CloudPlus, BasicText, BoxOnAnchor }

		public AnnotationFreeText () : base (AnnotationTypeEnu.FreeText) { }
		/// <summary>A free text of the type; a callout's text type is Callout, a typewriter's (plain text) Typewriter.</summary>
		public AnnotationFreeText (AnnotationTypeEnu pType) : base (pType)
		{
			if (pType == AnnotationTypeEnu.Callout)
				FreeTextType = FreeTextTypeEnu.Callout;
			else if (pType == AnnotationTypeEnu.PlainText || pType == AnnotationTypeEnu.Typewriter)
				FreeTextType = FreeTextTypeEnu.Typewriter;
		}
		/// <summary>A typewriter's text and opacity; a callout's box, text and leader (its start and fill); a text box's.</summary>
		public override AnnotationPropertyEnu SupportedProperties => FreeTextType switch {
			FreeTextTypeEnu.TypeWriter or FreeTextTypeEnu.Typewriter => AnnotationPropertyEnu.Opacity | Sets.Text,
			FreeTextTypeEnu.Callout or FreeTextTypeEnu.Call_out => Sets.TextBox | AnnotationPropertyEnu.LineStart | AnnotationPropertyEnu.Line_Start | AnnotationPropertyEnu.Line_Start_Scale | AnnotationPropertyEnu.LineEndFillColor,
			_ => Sets.TextBox,
		};

		public FreeTextTypeEnu FreeTextType { get; set; }
		public JustificationEnu Justification { get; set; }
		/// <summary>Whether the box grows with its text.</summary>
		public bool Autosize { get; set; }

		/// <summary>Sizes the box to its text, its top left corner kept: as wide as its longest line and as high as its lines,
		/// a character 0.6 of the font's size wide and a line the font's size high (the stand-in's font metric), with the
		/// margin and the border around them.</summary>
		public void AutosizeTextBox ()
		{
			Autosize = true;
			string[] lines = (Contents ?? string.Empty).Split (new [] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
			float size = RichText.DefaultFontSize, edge = 2 * (Margin + BorderWidth), top = Rect.Bottom;
			float width = lines.Max (l => l.Length) * size * 0.6f + edge, height = lines.Length * size + edge;
			Rect = new BBRectangleF (Rect.X, top - height, width, height);
			Rebuild ();
		}
		public string DefaultStyle { get; set; }

		// Callout: start (arrow tip), knee and end (on the box).
		public List<BBPointF> CalloutStartPoints { get; set; } = new List<BBPointF> ();
		public BBPointF CalloutKnee { get; set; }
		public BBPointF CalloutEnd { get; set; }
		public bool HasCallout => CalloutStartPoints.Count > 0;

		// Cloud+ pairing
		public AnnotationFreeText Cloud { get; set; }
	}

	/// <summary>A line is a polyline of two points.</summary>
	public partial class AnnotationLine : AnnotationPolyline
	{
		public AnnotationLine () : base (AnnotationTypeEnu.Line) { }
		/// <summary>A line of the type; an arrow's line type is Arrow, a plain line's Freehand, and a dimension's (leader
		/// line) and a length's Line, as the Properties tab tells them apart.</summary>
		public AnnotationLine (AnnotationTypeEnu pType) : base (pType)
		{
			if (pType == AnnotationTypeEnu.Arrow || pType == AnnotationTypeEnu.ArrowLine)
				LineType = LineTypeEnum.Arrow;
			else if (pType == AnnotationTypeEnu.Line || pType == AnnotationTypeEnu.ANNOT_LINE)
				LineType = LineTypeEnum.Freehand;
		}
		/// <summary>A line's; a dimension's or a length's (line type Line) with its caption and text.</summary>
		public override AnnotationPropertyEnu SupportedProperties => LineType == LineTypeEnum.Line ? Sets.Line | Sets.Caption : Sets.Line;

		/// <summary>The first point.</summary>
		public BBPointF StartPoint {
			get => Points.Count > 0 ? Points [0].Point : default (BBPointF);
			set { while (Points.Count < 2) Points.Add (new PolyPointItem ()); Points [0].Point = value; }
		}
		/// <summary>The last point.</summary>
		public BBPointF EndPoint {
			get => Points.Count > 1 ? Points [Points.Count - 1].Point : default (BBPointF);
			set { while (Points.Count < 2) Points.Add (new PolyPointItem ()); Points [Points.Count - 1].Point = value; }
		}
		/// <summary>The handles of its first and last points, the very ones ControlPoints hands out (its editor tells the end
		/// dragged by them); a line has no box handles.</summary>
		public override ControlPoint ControlPointLowerLeft => Points.Count < 2 ? base.ControlPointLowerLeft : ControlPoints [0];
		public override ControlPoint ControlPointUpperRight => Points.Count < 2 ? base.ControlPointUpperRight : ControlPoints [Points.Count - 1];
		protected override bool HasBoxControlPoints => false;
		public LineEndEnum LineStart { get; set; }
		public LineEndEnum LineEnd { get; set; }
		public float LeaderLength { get; set; }
		public float LeaderExtension { get; set; }
		public bool Caption { get; set; }

		/// <summary>Length in PDF points and scaled by the measure.</summary>
		public float LengthPoints => BBPointF.Distance (StartPoint, EndPoint);
		public double GetLengthScaled () => Measure?.ScaleDistance (LengthPoints) ?? LengthPoints;
		public override string MeasurementText => Measure?.FormatDistanceScaled (GetLengthScaled ()) ?? string.Empty;
	}

	public partial class AnnotationText : AnnotationMarkup
	{
		// a note's icon is PDF's default for a text annotation until one is set (or read)
		public AnnotationText () : base (AnnotationTypeEnu.Text) { Icon = "Note"; }
		public override AnnotationPropertyEnu SupportedProperties => Sets.Colour | AnnotationPropertyEnu.Icon;
		public bool Open { get; set; }
	}

	/// <summary>The shapes drawn from a rectangle: squares and circles.</summary>
	public abstract partial class AnnotationShapeBase : AnnotationMarkup
	{
		protected AnnotationShapeBase (AnnotationTypeEnu pType) : base (pType) { }
		public override AnnotationPropertyEnu SupportedProperties => Sets.Shape;
	}

	public partial class AnnotationSquare : AnnotationShapeBase
	{
		public AnnotationSquare () : base (AnnotationTypeEnu.Rectangle) { }
	}

	public partial class AnnotationCircle : AnnotationShapeBase
	{
		public AnnotationCircle () : base (AnnotationTypeEnu.Circle) { }
	}

	public partial class AnnotationArc : AnnotationMarkup
	{
		public AnnotationArc () : base (AnnotationTypeEnu.Arc) { }
		public override AnnotationPropertyEnu SupportedProperties => Sets.Shape;
		public float StartAngle { get; set; }
		public float SweepAngle { get; set; }
		public bool HasHatchPattern { get; set; }
	}

	public partial class AnnotationBRXStamp : AnnotationMarkup
	{
		public AnnotationBRXStamp () : base (AnnotationTypeEnu.Stamp) { }
		public override AnnotationPropertyEnu SupportedProperties => Sets.Stroke | AnnotationPropertyEnu.FillColor;
	}

	public partial class AnnotationFileAttachment : AnnotationMarkup
	{
		public AnnotationFileAttachment () : base (AnnotationTypeEnu.FileAttachment) { }
		public override AnnotationPropertyEnu SupportedProperties => Sets.Colour;
		public string FileName { get; set; }
		public byte[] FileData { get; set; }
	}

	public partial class AnnotationBBImage : AnnotationMarkup
	{
		public AnnotationBBImage () : base (AnnotationTypeEnu.Image) { }
		/// <summary>A shape's but the blend mode and the fill's opacity.</summary>
		public override AnnotationPropertyEnu SupportedProperties => Sets.Shape & ~(AnnotationPropertyEnu.BlendMode | AnnotationPropertyEnu.FillOpacity);
		public string ImagePath { get; set; }
	}

	public partial class AnnotationHyperlink : AnnotationMarkup
	{
		public AnnotationHyperlink () : base (AnnotationTypeEnu.Hyperlink) { }
		/// <summary>Color, LineWidth, its style (set as the line style) and whether it is seen.</summary>
		public override AnnotationPropertyEnu SupportedProperties => AnnotationPropertyEnu.Color | AnnotationPropertyEnu.LineWidth | AnnotationPropertyEnu.LineStyle | AnnotationPropertyEnu.Visible;
		public string Uri { get; set; }
	}

	public partial class AnnotationCaret : AnnotationMarkup
	{
		public AnnotationCaret () : base (AnnotationTypeEnu.Caret) { }
		public override AnnotationPropertyEnu SupportedProperties => Sets.Colour;
	}

	public partial class AnnotationRedact : AnnotationMarkup
	{
		public AnnotationRedact () : base (AnnotationTypeEnu.Redact) { }
	}

	public partial class AnnotationTextMarkup : AnnotationMarkup
	{
		public AnnotationTextMarkup () { }
		public AnnotationTextMarkup (AnnotationTypeEnu pType) : base (pType) { }
		public override bool IsTextMarkup => true;
		public override AnnotationPropertyEnu SupportedProperties => Sets.Colour;
		public List<BBRectangleF> QuadRects { get; } = new List<BBRectangleF> ();
	}

	public partial class AnnotationHighlight : AnnotationTextMarkup
	{
		public AnnotationHighlight () : base (AnnotationTypeEnu.Highlight) { }
	}

	public partial class AnnotationUnderline : AnnotationTextMarkup
	{
		public AnnotationUnderline () : base (AnnotationTypeEnu.Underline) { }
		public override AnnotationPropertyEnu SupportedProperties => Sets.Colour | AnnotationPropertyEnu.UnderlineStyle;
	}

	public partial class AnnotationStrikeOut : AnnotationTextMarkup
	{
		public AnnotationStrikeOut () : base (AnnotationTypeEnu.StrikeOut) { }
	}

	public partial class AnnotationPopup : Annotation
	{
		public AnnotationPopup () : base (AnnotationTypeEnu.Popup) { }
		public AnnotationMarkup Parent { get; set; }
		public bool Open { get; set; }
	}

	public partial class AnnotationWidget : Annotation
	{
		public AnnotationWidget () : base (AnnotationTypeEnu.Markup) { }
		public Mirilix.PDF.Forms.AcroFormField FormField { get; set; }
	}
}
