/*
 * Builds the checklist of measurement types offered for one selected markup annotation. The
 * constructor keeps the annotation only when exactly one annotation is passed and it is an
 * AnnotationMarkup, then loads localized titles and type-specific length overrides.
 * CreateMeasurementList asks the Supports* properties which items belong to that annotation type
 * and adds them in a fixed order. Each item's Selected state comes from the annotation's
 * MeasurementTypes bitmask, while the *Enabled and *HasValue properties decide which items can be
 * toggled. With no annotation kept, the titles stay null and CreateMeasurementList returns an
 * empty list.
 */
using System;
using System.Collections.Generic;
using Mirilix.PDF.Annotations;
using Mirilix.Tabs.Properties;
using Mac.Common.Dock.Properties;
using Mirilix.PDF.Util;

namespace Mac.Common.Dock.Properties
{
	public class MeasurementListFactory
	{
		/// <summary>
		/// Any count other than one, or an annotation that is not markup, leaves Annotation null.
		/// pAnnotations itself must not be null, because Count is read directly.
		/// </summary>
		public MeasurementListFactory (List<Annotation> pAnnotations)
		{
			Annotation = null;

			if (pAnnotations.Count == 1)
			{
				Annotation = pAnnotations[0] as AnnotationMarkup;
			}

			if (Annotation != null)
			{
				// Titles are loaded first so that ApplyLengthTitleOverrides can replace
				// LengthTitle afterwards. Swapping the calls would let the defaults overwrite
				// Radius or Circumference.
				InitializeMenuItemTitles ();
				ApplyLengthTitleOverrides ();
			}
		}

		public AnnotationMarkup Annotation { get; set; }
		/// <summary>
		/// Set by CreateMeasurementList. The Add*Item methods append to it, so they need that call
		/// to have run first.
		/// </summary>
		public IToggledMultiSelectList List { get; set; }

		public string LabelTitle { get; set; }
		public string LengthTitle { get; set; }
		public string DepthTitle { get; set; }
		public string WallAreaTitle { get; set; }
		public string AreaTitle { get; set; }
		public string VolumeTitle { get; set; }
		public string WidthTitle { get; set; }
		public string HeightTitle { get; set; }
		public string SlopeTitle { get; set; }
		public string RiseDropTitle { get; set; }
		public string AngleTitle { get; set; }
		public string ArcTitle { get; set; }
		public string DiameterTitle { get; set; }

		/// <summary>
		/// The slope counts as set when it is supported and its absolute value exceeds
		/// float.Epsilon, so in practice only zero counts as unset.
		/// </summary>
		public bool AnnotationHasSlopeValue
		{
			get
			{
				if (Annotation == null)
				{
					return false;
				}

				return Annotation.SupportsSlope && Math.Abs (Annotation.Slope) > float.Epsilon;
			}
		}

		/// <summary>
		/// Slope can be toggled only when a slope value exists, the length bit is not in the
		/// caption, and no depth value is present. For example, slope 0.25 with depth 0 and no
		/// length bit gives true.
		/// </summary>
		public bool SlopeMenuItemEnabled
		{
			get { return AnnotationHasSlopeValue && !HasLengthMeasurementInCaption && !AnnotationHasDepthValue; }
		}

		public bool AnnotationHasDepthValue
		{
			get
			{
				if (Annotation == null)
				{
					return false;
				}

				return Annotation.SupportsDepth && Math.Abs (Annotation.Depth) > float.Epsilon;
			}
		}

		/// <summary>
		/// Computed exactly like AnnotationHasDepthValue, so the depth item is enabled only for a
		/// supported, non-zero depth.
		/// </summary>
		public bool DepthMenuItemEnabled
		{
			get
			{
				if (Annotation == null)
				{
					return false;
				}

				return Annotation.SupportsDepth && Math.Abs (Annotation.Depth) > float.Epsilon;
			}
		}

		public bool WallAreaMenuItemEnabled
		{
			get
			{
				if (Annotation == null)
				{
					return false;
				}

				// if the type is a rectangle we don't need to check the wall area if it's supported
				if (AnnotationType == AnnotationTypeEnu.ANNOT_RECT)
				{
					return true;
				}

				// Other types qualify only when their scaled wall area is non-zero, so a shape
				// with wall area 0 shows the item disabled.
				return (Math.Abs (Annotation.GetWallAreaScaled ()) > float.Epsilon);
			}
		}

		public bool AnnotationHasRiseDropValue
		{
			get
			{
				if (Annotation == null)
				{
					return false;
				}

				return Annotation.SupportsRiseDrop && Math.Abs (Annotation.RiseDrop) > float.Epsilon;
			}
		}

		public bool RiseDropMenuItemEnabled
		{
			get
			{
				if (Annotation == null)
				{
					return false;
				}

				// The effective rule is a non-zero rise/drop with no length bit in the caption.
				return Annotation.SupportsRiseDrop && AnnotationHasRiseDropValue && (Math.Abs (Annotation.RiseDrop) > float.Epsilon && !HasLengthMeasurementInCaption);
			}
		}

		/// <summary>
		/// Bitmask of measurement bits shown in the annotation's caption, or 0 when there is no
		/// annotation.
		/// </summary>
		public uint MeasurementTypes
		{
			get
			{
				if (Annotation == null)
				{
					return 0;
				}

				return Annotation.MeasurementTypes;
			}
		}

		public bool HasLengthMeasurementInCaption
		{
			get { return ((MeasurementTypes & (uint)Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_LENGTH) != 0); }
		}

		/// <summary>
		/// Without an annotation, this returns the enum value cast from -1, so the type comparisons
		/// elsewhere run without touching a null Annotation.
		/// </summary>
		public AnnotationTypeEnu AnnotationType
		{
			get
			{
				if (Annotation == null)
				{
					return unchecked((AnnotationTypeEnu)(-1));
				}

				return Annotation.TYPE;
			}
		}

		public bool SupportsDepth
		{
			get
			{
				if (Annotation == null)
				{
					return false;
				}

				return (Annotation.SupportsDepth);
			}
		}

		public bool SupportsAreaAndVolume
		{
			get { return AnnotationType == AnnotationTypeEnu.ANNOT_CIRCLE || AnnotationType == AnnotationTypeEnu.ANNOT_POLY || AnnotationType == AnnotationTypeEnu.ANNOT_RECT; }
		}

		public bool SupportsSlope
		{
			get
			{
				if (Annotation == null)
				{
					return false;
				}

				return (Annotation.SupportsSlope);
			}
		}

		public bool SupportsRiseDrop
		{
			get
			{
				if (Annotation == null)
				{
					return false;
				}

				return (Annotation.SupportsRiseDrop);
			}
		}

		public bool SupportsWidthAndHeight
		{
			get { return AnnotationType == AnnotationTypeEnu.ANNOT_POLY || AnnotationType == AnnotationTypeEnu.ANNOT_RECT; }
		}

		public bool SupportsWallArea
		{
			get { return AnnotationType == AnnotationTypeEnu.ANNOT_POLY_LINE  || AnnotationType == AnnotationTypeEnu.ANNOT_LINE || AnnotationType == AnnotationTypeEnu.ANNOT_POLY || AnnotationType == AnnotationTypeEnu.ANNOT_FREE_TEXT_ARROW || AnnotationType == AnnotationTypeEnu.ANNOT_CIRCLE || AnnotationType == AnnotationTypeEnu.ANNOT_FREE_TEXT_CALLOUT || AnnotationType == AnnotationTypeEnu.ANNOT_RECT;}
		}

		public bool SupportsAngle
		{
			get { return AnnotationType == AnnotationTypeEnu.ANNOT_ARC; }
		}

		public bool SupportsArc
		{
			get { return AnnotationType == AnnotationTypeEnu.ANNOT_ARC; }
		}

		public bool SupportsDiameter
		{
			get { return AnnotationType == AnnotationTypeEnu.ANNOT_CIRCLE; }
		}

		/// <summary>
		/// Builds a fresh list on every call, replacing List. Label and Length always come first,
		/// followed by the type-gated items in this order. For a circle the list holds Label,
		/// Length (titled Circumference), Area, Volume, Wall Area and Diameter, plus Depth, Slope
		/// or Rise/Drop where the annotation supports them. For an arc it holds Label, Length
		/// (titled Radius), Angle and Arc, plus the supported extras.
		/// </summary>
		public IToggledMultiSelectList CreateMeasurementList ()
		{
			List = new ToggledMultiSelectList ();
			List.Items = new List<IMultiSelectListItem> ();

			// With no single markup annotation, the list is returned empty and the Add* methods,
			// whose titles would be null, are skipped.
			if (Annotation == null)
			{
				return List;
			}

			AddLabelItem ();
			AddLengthItem ();

			if (SupportsAreaAndVolume)
			{
				AddAreaItem ();
				AddVolumeItem ();
			}

			if (SupportsDepth)
			{
				AddDepthItem ();
			}

			if (SupportsWallArea)
			{
				AddWallAreaItem ();
			}

			if (SupportsWidthAndHeight)
			{
				AddWidthItem ();
				AddHeightItem ();
			}

			if (SupportsSlope)
			{
				AddSlopeItem ();
			}

			if (SupportsRiseDrop)
			{
				AddRiseDropItem ();
			}

			if (SupportsAngle)
			{
				AddAngleItem ();
			}

			if (SupportsArc)
			{
				AddArcItem ();
			}

			if (SupportsDiameter)
			{
				AddDiameter ();
			}

			return List;
		}

		/// <summary>
		/// Selected is derived from the bitmask. If MeasurementTypes has the length and area bits
		/// set, an item with the area id starts selected and one with the depth id does not.
		/// Enabled defaults to true, and some Add*Item methods override it afterwards.
		/// </summary>
		public IMultiSelectListItem CreateMeasurementMenuItem (string pTitle, uint pId)
		{
			return new MultiSelectListItem
			{
				Selected = ((pId & MeasurementTypes) != 0),
				Enabled = true,
				Title = pTitle,
				Id = pId
			};
		}

		private void InitializeMenuItemTitles ()
		{
			LabelTitle = Mirilix.Apple.Resources.Resources.StrLabel;
			LengthTitle = Mirilix.Apple.Resources.Resources.StrLength;
			DepthTitle = Mirilix.Apple.Resources.Resources.StrDepth;
			WallAreaTitle = Mirilix.Apple.Resources.Resources.StrWallArea;
			SlopeTitle = Mirilix.Apple.Resources.Resources.StrSlope;
			AreaTitle = Mirilix.Apple.Resources.Resources.StrFeatureArea;
			VolumeTitle = Mirilix.Apple.Resources.Resources.StrFeatureVolume;
			WidthTitle = Mirilix.Apple.Resources.Resources.StrWidth;
			HeightTitle = Mirilix.Apple.Resources.Resources.StrHeight;
			RiseDropTitle = Mirilix.Apple.Resources.Resources.StrRiseDrop;

			AngleTitle = Mirilix.Apple.Resources.Resources.StrFeatureMeasureAngle;
			ArcTitle = Mirilix.Apple.Resources.Resources.StrArc;
			DiameterTitle = Mirilix.Apple.Resources.Resources.StrFeatureMeasureDiameter;
		}

		/// <summary>
		/// Applies the length title overrides.
		/// Certain annotations overwrite the title of the length measurement, this method is used to apply those overrides
		/// </summary>
		private void ApplyLengthTitleOverrides ()
		{
			if (AnnotationType == AnnotationTypeEnu.ANNOT_ARC)
			{
				LengthTitle = Mirilix.Apple.Resources.Resources.StrRadius;
			}
			else if (AnnotationType == AnnotationTypeEnu.ANNOT_CIRCLE)
			{
				LengthTitle = Mirilix.Apple.Resources.Resources.StrCircumference;
			}
		}

		protected void AddLabelItem ()
		{
			List.Items.Add (CreateMeasurementMenuItem (LabelTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_LABEL));
		}

		protected void AddLengthItem ()
		{
			List.Items.Add (CreateMeasurementMenuItem (LengthTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_LENGTH));
		}

		/// <summary>
		/// Depth is listed whenever the annotation supports it, but the item is disabled while the
		/// depth is zero.
		/// </summary>
		protected void AddDepthItem ()
		{
			IMultiSelectListItem pDepthItem = CreateMeasurementMenuItem (DepthTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_DEPTH);
			pDepthItem.Enabled = DepthMenuItemEnabled;

			List.Items.Add(pDepthItem);
		}

		protected void AddWallAreaItem ()
		{
			IMultiSelectListItem oWallAreaItem = CreateMeasurementMenuItem (WallAreaTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_WALL_AREA);
			oWallAreaItem.Enabled = WallAreaMenuItemEnabled;

			List.Items.Add(oWallAreaItem);
		}

		protected void AddAreaItem ()
		{
			List.Items.Add (CreateMeasurementMenuItem (AreaTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_AREA));
		}

		protected void AddVolumeItem ()
		{
			List.Items.Add (CreateMeasurementMenuItem (VolumeTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_VOLUME));
		}

		protected void AddWidthItem ()
		{
			List.Items.Add (CreateMeasurementMenuItem (WidthTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_WIDTH));
		}

		protected void AddHeightItem ()
		{
			List.Items.Add (CreateMeasurementMenuItem (HeightTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_HEIGHT));
		}

		protected void AddSlopeItem ()
		{
			// The slope id comes from MeasureTypeBitsOther rather than MeasurementTypeBits, yet it
			// still goes through the same bitmask test for Selected.
			IMultiSelectListItem slopeItem = CreateMeasurementMenuItem (SlopeTitle, (uint) Mirilix.PDF.Measurement.Slope.MeasureTypeBitsOther.MEAS_TYPE_SLOPE);

			// if we have a length measurement or the slope isn't set we shouldn't enable the menu item
			if (!SlopeMenuItemEnabled)
			{
				slopeItem.Enabled = false;
			}

			// Order matters here. A length bit forces selection, but a non-zero depth then clears
			// it, so with both present the slope item ends unselected and also disabled.
			if (HasLengthMeasurementInCaption)
			{
				slopeItem.Selected = true;
			}

			if (AnnotationHasDepthValue)
			{
				slopeItem.Selected = false;
			}

			List.Items.Add (slopeItem);
		}

		protected void AddRiseDropItem ()
		{
			IMultiSelectListItem riseDropItem = CreateMeasurementMenuItem (RiseDropTitle, (uint)Mirilix.PDF.Measurement.Slope.MeasureTypeBitsOther.MEAS_TYPE_RISE_DROP);
			riseDropItem.Enabled = RiseDropMenuItemEnabled;

			// A length bit forces selection, then a missing rise/drop value clears it again. The
			// item can therefore end selected only when a non-zero rise/drop exists.
			if (HasLengthMeasurementInCaption)
			{
				riseDropItem.Selected = true;
			}

			if (!AnnotationHasRiseDropValue)
			{
				riseDropItem.Selected = false;
			}

			List.Items.Add (riseDropItem);
		}

		protected void AddAngleItem ()
		{
			List.Items.Add (CreateMeasurementMenuItem (AngleTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_ANGLE));
		}

		protected void AddArcItem ()
		{
			List.Items.Add (CreateMeasurementMenuItem (ArcTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_ARC));
		}

		protected void AddDiameter ()
		{
			List.Items.Add (CreateMeasurementMenuItem (DiameterTitle, (uint) Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_DIAMETER));
		}
	}
}
