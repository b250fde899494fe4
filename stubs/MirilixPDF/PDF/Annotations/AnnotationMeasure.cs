// Stand-in for the PDF engine: the measurement annotations; each computes its value from its points and its Measure.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Sets = Mirilix.PDF.Annotations.AnnotationSupportedProperties;
using Mirilix.PDF.Measurement;

namespace Mirilix.PDF.Annotations
{
	public partial class AnnotationMeasureArea : AnnotationPolygon
	{
		public AnnotationMeasureArea () : base (AnnotationTypeEnu.AreaMeasure) { }
		/// <summary>A shape's with its caption, its text and its centroid shown.</summary>
		public override AnnotationPropertyEnu SupportedProperties => Sets.Shape | Sets.Caption | AnnotationPropertyEnu.ShowCentroid;

		/// <summary>Holes cut out of the area.</summary>
		public CutoutList Cutouts { get; } = new CutoutList ();

		/// <summary>The holes: each added keeps a copy of the points given, which the tool that drew it clears.</summary>
		public class CutoutList : List<List<PolyPointItem>>
		{
			public new void Add (List<PolyPointItem> pPoints) => base.Add (new List<PolyPointItem> (pPoints));
		}
		public override bool SupportsDepth => true;

		/// <summary>Area in square PDF points, less the cut-outs.</summary>
		public float AreaPoints => Math.Max (0f, PolygonArea (GetPoints ()) - Cutouts.Sum (c => PolygonArea (c.Select (p => p.Point).ToList ())));
		public float PerimeterPoints => PathLength (GetPoints (), true);

		public double GetAreaScaled () => Measure?.ScaleArea (AreaPoints) ?? AreaPoints;
		public double GetPerimeterScaled () => Measure?.ScaleDistance (PerimeterPoints) ?? PerimeterPoints;

		/// <summary>The area times the depth, the depth taken from its unit (the markup's, else its measure's) into the measure's.</summary>
		public double GetVolumeScaled ()
		{
			double depth = Depth;
			var unit = DepthUnit ?? Measure?.DepthUnit;
			if (unit != null && unit.PointsPerUnit > 0 && Measure?.TargetUnit != null && Measure.TargetUnit.PointsPerUnit > 0)
				depth *= unit.PointsPerUnit / Measure.TargetUnit.PointsPerUnit;
			return GetAreaScaled () * depth;
		}

		public override string MeasurementText => Measure == null ? string.Empty
			: MeasureIntent == PolygonMeasureIntentEnum.Volume ? Measure.FormatVolumeScaled (GetVolumeScaled ()) : Measure.FormatAreaScaled (GetAreaScaled ());
	}

	public partial class AnnotationMeasurePerimeter : AnnotationPolyline
	{
		public AnnotationMeasurePerimeter () : base (AnnotationTypeEnu.PerimeterMeasure) { }
		/// <summary>A shape's (a perimeter may be a cloud) with its caption and text.</summary>
		public override AnnotationPropertyEnu SupportedProperties => Sets.Shape | Sets.Caption;

		public float LengthPoints => PathLength (GetPoints (), IsClosed);
		public double GetPerimeterScaled () => Measure?.ScaleDistance (LengthPoints) ?? LengthPoints;
		public override string MeasurementText => Measure?.FormatDistanceScaled (GetPerimeterScaled ()) ?? string.Empty;

		/// <summary>The contents are the measurement, formatted again under the measure it now has.</summary>
		public override void ReformatMeasure ()
		{
			if (Measure != null)
				Contents = MeasurementText;
			base.ReformatMeasure ();
		}
	}

	public partial class AnnotationMeasurePolylength : AnnotationMeasurePerimeter
	{
	}

	public partial class AnnotationMeasureCount : AnnotationPolyBase
	{
		public AnnotationMeasureCount () : base (AnnotationTypeEnu.MeasureCount) { }
		/// <summary>Color, Opacity, its symbol and its scale.</summary>
		public override AnnotationPropertyEnu SupportedProperties => Sets.Colour | AnnotationPropertyEnu.CountStyle | AnnotationPropertyEnu.CountScale;

		/// <summary>One count per point placed.</summary>
		public int Count => Points.Count;
		public override string MeasurementText => Count.ToString ();
		/// <summary>Drawn at each of its points, not along a line between them.</summary>
		public override bool IsDrawnAt (BBPointF pPoint, float pReach) => Points.Any (p => BBPointF.Distance (p.Point, pPoint) <= pReach);
	}

	public partial class AnnotationMeasureRadius : AnnotationPolyBase
	{
		public AnnotationMeasureRadius () : base (AnnotationTypeEnu.RadiusMeasure) { }
		/// <summary>A shape's with its caption and text, a diameter's too.</summary>
		public override AnnotationPropertyEnu SupportedProperties => Sets.Shape | Sets.Caption;

		/// <summary>Made of three points, arc start, centre and arc end (SetRadius); its handles are theirs, then its box's corners.</summary>
		bool HasArc => Points.Count == 3;
		protected override bool HasBoxControlPoints => true;

		public BBPointF Center => HasArc ? Points [1].Point : Rect.CenterPoint;
		/// <summary>From the centre to the arc's start; without the points, half the box's shorter side.</summary>
		public float RadiusPoints => HasArc ? BBPointF.Distance (Points [1].Point, Points [0].Point) : Math.Min (Rect.Width, Rect.Height) / 2f;

		/// <summary>The box of the circle the arc lies on; set, it scales the points onto the new box.</summary>
		public override BBRectangleF Rect {
			get => HasArc ? new BBRectangleF (Center.X - RadiusPoints, Center.Y - RadiusPoints, 2 * RadiusPoints, 2 * RadiusPoints) : base.Rect;
			set => base.Rect = value;
		}
		public double GetRadiusScaled () => Measure?.ScaleDistance (RadiusPoints) ?? RadiusPoints;
		public double GetAreaScaled () { var r = GetRadiusScaled (); return Math.PI * r * r; }
		public override string MeasurementText => Measure?.FormatDistanceScaled (GetRadiusScaled ()) ?? string.Empty;
		/// <summary>Drawn as a circle: inside its ring or within pReach of it.</summary>
		public override bool IsDrawnAt (BBPointF pPoint, float pReach) => BBPointF.Distance (Center, pPoint) <= RadiusPoints + pReach;

		/// <summary>The contents are the measurement, formatted again under the measure it now has.</summary>
		public override void ReformatMeasure ()
		{
			if (Measure != null)
				Contents = MeasurementText;
			base.ReformatMeasure ();
		}
	}

	public partial class AnnotationMeasureDiameter : AnnotationMeasureRadius
	{
		public double GetDiameterScaled () => GetRadiusScaled () * 2;
		public override string MeasurementText => Measure?.FormatDistanceScaled (GetDiameterScaled ()) ?? string.Empty;
	}

	public partial class AnnotationMeasureAngle : AnnotationPolyline
	{
		public AnnotationMeasureAngle () : base (AnnotationTypeEnu.AngleMeasure) { }
		/// <summary>A line's with the fill's opacity, its caption and text.</summary>
		public override AnnotationPropertyEnu SupportedProperties => Sets.Line | AnnotationPropertyEnu.FillOpacity | Sets.Caption;

		/// <summary>The angle at the middle point of three, in degrees.</summary>
		public float Angle {
			get {
				if (Points.Count < 3)
					return 0f;
				var a = Points [0].Point - Points [1].Point; var b = Points [2].Point - Points [1].Point;
				var r = Math.Atan2 (b.Y, b.X) - Math.Atan2 (a.Y, a.X);
				var d = Math.Abs (r * 180.0 / Math.PI);
				return (float)(d > 180 ? 360 - d : d);
			}
		}
	}
}
