// Stand-in for the PDF engine: a markup's measurement figures for the markup list (value in the measure's target units, unit text, precision), alone or summed over a group.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PDF.Annotations;

namespace Mirilix.PDF.Annotations
{
	/// <summary>A group in the markup list: the annotation that holds it and the subject shown for it.</summary>
	public partial class GroupNestingNode
	{
		public GroupNestingNode (Annotation pParent) { Parent = pParent; }

		public Annotation Parent { get; }
		public AnnotationMarkup Markup => Parent as AnnotationMarkup;
		public bool HasChildren => Parent != null && Parent.GroupChildren.Count > 0;

		/// <summary>The nodes of the markups in the group: a group's own node, or a leaf node for a single markup.</summary>
		public List<GroupNestingNode> ChildNodes
			=> Parent == null ? new List<GroupNestingNode> () : Parent.GroupChildren.OfType<AnnotationMarkup> ().Select (c => c.GroupNesting ?? new GroupNestingNode (c)).ToList ();

		public string NodeSubject { get; set; }
		public string Subject => NodeSubject ?? (Parent as AnnotationMarkup)?.Subject;

		/// <summary>The markups in the group and its subgroups, depth first.</summary>
		public AnnotationMarkup[] GetChildMarkupsDeep ()
		{
			var found = new List<AnnotationMarkup> ();
			void Walk (Annotation a)
			{
				foreach (var c in a.GroupChildren) {
					if (c is AnnotationMarkup m)
						found.Add (m);
					Walk (c);
				}
			}
			if (Parent != null)
				Walk (Parent);
			return found.ToArray ();
		}
	}
}

namespace Mirilix.PDF.Columns
{
	public static partial class MarkupData
	{
		delegate double Figure (AnnotationMarkup pMarkup);

		// One figure of a markup: NaN when the markup has none of that kind.
		static void Get (Annotation pAnnotation, Figure pFigure, string pUnitSuffix, out string pTargetUnits, out float pScaledValue, out int pPrecision)
			=> GetSum (new [] { pAnnotation }, pFigure, pUnitSuffix, out pTargetUnits, out pScaledValue, out pPrecision);

		// The figure summed over the markups that have it; units and precision from the first of them.
		static void GetSum (IEnumerable<Annotation> pAnnotations, Figure pFigure, string pUnitSuffix, out string pTargetUnits, out float pScaledValue, out int pPrecision)
		{
			pTargetUnits = string.Empty; pScaledValue = 0f; pPrecision = 0;
			bool first = true;
			foreach (var m in pAnnotations.OfType<AnnotationMarkup> ()) {
				double v = pFigure (m);
				if (double.IsNaN (v))
					continue;
				if (first) {
					pTargetUnits = m.Measure?.TargetUnit?.Name + (m.Measure?.TargetUnit == null ? string.Empty : pUnitSuffix);
					pPrecision = m.Measure?.Precision ?? 0;
					first = false;
				}
				pScaledValue += (float) v;
			}
		}

		static double Length (AnnotationMarkup m) => m switch {
			AnnotationMeasurePerimeter p => p.GetPerimeterScaled (),
			AnnotationMeasureArea a => a.GetPerimeterScaled (),
			AnnotationLine l => l.GetLengthScaled (),
			AnnotationMeasureRadius r => r.GetRadiusScaled (),
			_ => double.NaN
		};

		static double Area (AnnotationMarkup m) => m switch {
			AnnotationMeasureArea a => a.GetAreaScaled (),
			AnnotationMeasureRadius r => r.GetAreaScaled (),
			_ => double.NaN
		};

		static double Count (AnnotationMarkup m) => m is AnnotationMeasureCount c ? c.Count : double.NaN;
		static double Volume (AnnotationMarkup m) { var a = Area (m); return double.IsNaN (a) || m.Depth <= 0 ? double.NaN : m is AnnotationMeasureArea area ? area.GetVolumeScaled () : a * m.Depth; }
		static double WallArea (AnnotationMarkup m) => m.Measure == null || m.Depth <= 0 ? double.NaN : m.GetWallAreaScaled ();
		// A markup's own measurement: its count, else its area, else its length; a radius's is its radius, as its contents give it.
		static double Main (AnnotationMarkup m) { var v = Count (m); if (!double.IsNaN (v)) return v; v = m is AnnotationMeasureRadius ? double.NaN : Area (m); return double.IsNaN (v) ? Length (m) : v; }
		static Figure Side (bool pWidth) => m => m.Measure == null ? double.NaN : m.Measure.ScaleDistance (pWidth ? m.Rect.Width : m.Rect.Height);
		static string MainSuffix (Annotation a) => a is AnnotationMeasureArea ? "²" : string.Empty;

		/// <summary>The slope as shown; empty when the markup measures none.</summary>
		public static string GetMeasureSlope (Annotation pAnnotation)
			=> pAnnotation is AnnotationMarkup m && m.SupportsSlope ? m.Slope.ToString (System.Globalization.CultureInfo.CurrentCulture) : string.Empty;

		/// <summary>The rise or drop in the measure's units, when the markup measures one.</summary>
		public static void GetMeasureRiseDrop (Annotation pAnnotation, ref string pTargetUnits, ref float pScaledValue, ref int pPrecision)
		{
			if (pAnnotation is AnnotationMarkup m && m.SupportsRiseDrop) {
				pTargetUnits = m.Measure?.TargetUnit?.Name ?? string.Empty;
				pScaledValue = m.RiseDrop;
				pPrecision = m.Measure?.Precision ?? 0;
			}
		}

		public static void GetMeasureLength (Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision) => Get (pAnnotation, Length, string.Empty, out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetMeasure (Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision) => Get (pAnnotation, Main, MainSuffix (pAnnotation), out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetMeasureArea (Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision) => Get (pAnnotation, Area, "²", out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetMeasureWallArea (Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision) => Get (pAnnotation, WallArea, "²", out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetMeasureVolume (Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision) => Get (pAnnotation, Volume, "³", out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetMeasureCount (Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision) => Get (pAnnotation, Count, string.Empty, out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetMeasureWidthOrHeight (Annotation pAnnotation, bool pWidth, out string pTargetUnits, out float pScaledValue, out int pPrecision) => Get (pAnnotation, Side (pWidth), string.Empty, out pTargetUnits, out pScaledValue, out pPrecision);

		static IEnumerable<Annotation> Members (Annotation pParent, GroupNestingNode pNode) => (pNode ?? new GroupNestingNode (pParent)).GetChildMarkupsDeep ();

		public static void GetGroupMeasureLength (Annotation pParent, GroupNestingNode pNode, out string pTargetUnits, out float pScaledValue, out int pPrecision) => GetSum (Members (pParent, pNode), Length, string.Empty, out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetGroupMeasure (Annotation pParent, GroupNestingNode pNode, out string pTargetUnits, out float pScaledValue, out int pPrecision) => GetSum (Members (pParent, pNode), Main, string.Empty, out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetGroupMeasureArea (Annotation pParent, GroupNestingNode pNode, out string pTargetUnits, out float pScaledValue, out int pPrecision) => GetSum (Members (pParent, pNode), Area, "²", out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetGroupMeasureWallArea (Annotation pParent, GroupNestingNode pNode, out string pTargetUnits, out float pScaledValue, out int pPrecision) => GetSum (Members (pParent, pNode), WallArea, "²", out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetGroupMeasureVolume (Annotation pParent, GroupNestingNode pNode, out string pTargetUnits, out float pScaledValue, out int pPrecision) => GetSum (Members (pParent, pNode), Volume, "³", out pTargetUnits, out pScaledValue, out pPrecision);
		public static void GetGroupMeasureWidthOrHeight (Annotation pParent, GroupNestingNode pNode, bool pWidth, out string pTargetUnits, out float pScaledValue, out int pPrecision) => GetSum (Members (pParent, pNode), Side (pWidth), string.Empty, out pTargetUnits, out pScaledValue, out pPrecision);
	}
}
