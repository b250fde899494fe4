// Stand-in for the PDF engine: more of what annotations keep and do (state, grouping, captions, shapes), as callers use it.
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Actions;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.PDFGraphics;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Types.Core.Enums;

namespace Mirilix.PDF.Annotations
{
	/// <summary>A curve handle of a vertex: the handle before or after the point.</summary>
	public partial class ControlPointHandleBar : ControlPoint
	{
		public ControlPointHandleBar (Annotation pAnnotation, BBPointF pPoint, ControlPoint pReference, bool pIsNext)
			: base (pAnnotation, pPoint, TypeEnum.Ball) { Reference = pReference; IsNext = pIsNext; }
		public bool IsNext { get; }
	}

	/// <summary>The control points of a group, with the one opposite a given point.</summary>
	public partial class ControlPointData
	{
		public ControlPointData (Annotation pOwner) { Owner = pOwner; }
		public Annotation Owner { get; }
		public List<ControlPoint> Points => Owner.ControlPoints;
		public ControlPoint GetOppositeControlPointGroup (ControlPoint pControlPoint) => Owner.GetOppositeControlPoint (pControlPoint);
	}

	/// <summary>A region of the page where a caption's text sits.</summary>
	public partial class TextRegion
	{
		public TextRegion (BBRectangleF pRect) { Rect = pRect; }
		public BBRectangleF Rect { get; set; }
		public bool HitTest (BBPointF pPoint) => Rect.Contains (pPoint);
	}

	public partial class Annotation
	{
		/// <summary>Whether the annotation is drawn at the point: a boxed one inside its rect or within pReach of its edge.</summary>
		public virtual bool IsDrawnAt (BBPointF pPoint, float pReach) => BBRectangleF.Inflate (Rect, pReach, pReach).Contains (pPoint);

		protected static float DistanceToSegment (BBPointF pPoint, BBPointF pFrom, BBPointF pTo)
		{
			float dx = pTo.X - pFrom.X, dy = pTo.Y - pFrom.Y, length = dx * dx + dy * dy;
			float t = length == 0 ? 0 : Math.Clamp (((pPoint.X - pFrom.X) * dx + (pPoint.Y - pFrom.Y) * dy) / length, 0f, 1f);
			return BBPointF.Distance (pPoint, new BBPointF (pFrom.X + t * dx, pFrom.Y + t * dy));
		}

		public string Title { get; set; }
		public DateTime ModDate { get; set; } = DateTime.Now;
		public bool Filtered { get; set; }
		bool? m_bEditable;
		/// <summary>As set, else while neither locked nor read-only.</summary>
		public bool Editable { get => m_bEditable ?? (!Locked && !ReadOnly); set => m_bEditable = value; }
		public bool CanFocus { get; set; }
		/// <summary>Two or more annotations, none locked or read-only, can form a group.</summary>
		public static bool CanGroup (IEnumerable<Annotation> pAnnotations)
		{
			var list = pAnnotations?.Where (a => a != null).ToList () ?? new List<Annotation> ();
			return list.Count > 1 && list.All (a => !a.Locked && !a.ReadOnly);
		}
		public bool AllowSimpleSelection { get; set; } = true;
		public bool Dim { get; set; }
		public float UserUnit => Page?.UserUnit ?? 1f;
		/// <summary>The IDs of the shared resources the annotation uses: none until set.</summary>
		public List<string> GlobalResList { get; set; } = new List<string> ();
		public bool GlobalResNeededForDefault { get; set; }
		public BBPointF Location { get => Rect.Location; set => MoveTo (value); }
		public BBRectangleF RectangleF { get => Rect; set => Rect = value; }
		public ControlPointData ControlPointData => m_oControlPointData ??= new ControlPointData (this);
		ControlPointData m_oControlPointData;

		// The corners and edge midpoints of the rect (page space), as control points.
		public ControlPoint ControlPointUpperLeft => new ControlPoint (this, Rect.TopLeft, ControlPoint.TypeEnum.Point, 0);
		public virtual ControlPoint ControlPointUpperRight => new ControlPoint (this, Rect.TopRight, ControlPoint.TypeEnum.Point, 1);
		public ControlPoint ControlPointLowerRight => new ControlPoint (this, Rect.BottomRight, ControlPoint.TypeEnum.Point, 2);
		public virtual ControlPoint ControlPointLowerLeft => new ControlPoint (this, Rect.BottomLeft, ControlPoint.TypeEnum.Point, 3);
		public ControlPoint ControlPointStretchTop => new ControlPoint (this, new BBPointF (Rect.CenterPoint.X, Rect.Top), ControlPoint.TypeEnum.Point, 4);
		public ControlPoint ControlPointStretchRight => new ControlPoint (this, new BBPointF (Rect.Right, Rect.CenterPoint.Y), ControlPoint.TypeEnum.Point, 5);
		public ControlPoint ControlPointStretchBottom => new ControlPoint (this, new BBPointF (Rect.CenterPoint.X, Rect.Bottom), ControlPoint.TypeEnum.Point, 6);
		public ControlPoint ControlPointStretchLeft => new ControlPoint (this, new BBPointF (Rect.Left, Rect.CenterPoint.Y), ControlPoint.TypeEnum.Point, 7);

		/// <summary>The bounds of the rectangle turned through the annotation's rotation.</summary>
		public BBRectangleF ThroughTheAAMatrixBounding (BBRectangleF pRect) => AAMatrix.TransformRect (pRect);

		public BBRectangleF RotateRectangle (BBRectangleF pRect)
		{
			var m = BBMatrix.Identity;
			if (Rotation != 0f)
				m.RotateAt (Rotation, pRect.CenterPoint);
			return m.TransformRect (pRect);
		}

		/// <summary>The rect in page space, as the view at that rotation and scale shows it (its callers map it to the
		/// screen themselves); nothing here is drawn at a fixed screen size, so the scale changes nothing.</summary>
		public BBRectangleF GetRect (int pRotation, float pScale, float pBaseScale) => Rect;

		/// <summary>Index of the annotation in its page's list, or -1.</summary>
		public int GetIndex () => Page?.Annotations.IndexOf (this) ?? -1;

		/// <summary>Moves the annotation so the corner of its rect shown at the bottom left of its page, as the page's rotation
		/// turns it, is at the point (the corner the program's pastes measure from: BBCopyItem's offsets, a drag's paste
		/// position; at rotation 0 its rect's origin); centring is the callers' own step. The flag asks for a rebuild.</summary>
		public void PositionNormalized (BBPointF pPoint, bool pRebuild)
		{
			int turn = ((Page?.Rotate ?? 0) % 360 + 360) % 360;
			MoveTo (new BBPointF (pPoint.X - (turn == 90 || turn == 180 ? Rect.Width : 0), pPoint.Y - (turn == 180 || turn == 270 ? Rect.Height : 0)));
			if (pRebuild)
				Rebuild ();
		}

		public void ProcessFocus (bool pFocus, bool pMouse, bool pKeyboard, bool pRaise) => CanFocus = pFocus || CanFocus;

		/// <summary>True when the other annotation keeps the same data.</summary>
		public bool CompareData (Annotation pOther, bool pIgnoreName) => pOther != null && pOther.GetType () == GetType () && pOther.GetData (false) == GetData (false);

		public Mirilix.PDF.OptionalContent.OCGroup OptionalContentGroup { get; set; }
		public object GetOptionalContentGroup () => OptionalContentGroup;

		/// <summary>Groups the annotations under the first, which becomes their parent.</summary>
		public static Annotation GroupAnnotations (IList<Annotation> pAnnotations)
		{
			if (pAnnotations == null || pAnnotations.Count < 2)
				return null;
			var parent = pAnnotations [0];
			foreach (var a in pAnnotations.Skip (1).OfType<AnnotationMarkup> ()) {
				if (a.GroupParent != null)
					a.GroupParent.GroupChildren.Remove (a);
				a.GroupParent = parent;
				parent.GroupChildren.Add (a);
			}
			parent.Document?.Documents?.RaiseAnnotationGroup (parent);
			return parent;
		}

		// Drawing draws nothing.
		public virtual bool Draw (APDFGraphics pGraphics, BBRectangleF pClip, int pDocRotation, float pScale, float pBaseScale, bool pDrawPopups, DrawParams pParams) => true;
		public virtual bool Draw (APDFGraphics pGraphics, BBRectangleF pClip, int pDocRotation, float pScale, float pBaseScale, bool pDrawPopups, bool pDim, bool pFlag) => true;
		public virtual void DrawProperties (APDFGraphics pGraphics, BBRectangle pRect) { }

		/// <summary>Takes the page's rotation out of the annotation's stored form; the stand-in stores none, so the annotation stays as it is.</summary>
		public void Normalize (int pPageRotation, bool pFlag) { }
	}

	public partial class AnnotationMarkup
	{
		public enum MirrorModeEnum { Horizontal, Vertical }

		public bool CanEditContents => !Locked && !ReadOnly;
		/// <summary>The colour the markup is listed and filtered by: its stroke colour.</summary>
		public BBColor FilterColor => Color;
		public bool HasToolchestFeature { get; set; }
		public bool HasSessionStateHistoryColor { get; set; }
		public float RiseDrop { get; set; }
		public virtual bool SupportsRiseDrop => false;
		public float Slope { get; set; }
		public virtual bool SupportsSlope => false;
		public int SequenceIndex { get; set; } = -1;
		List<string> m_vBSIColumnData;
		/// <summary>The custom column values once one is set: one per column of the document (null where a column has none).</summary>
		public List<string> BSIColumnData {
			get {
				while (m_vBSIColumnData != null && m_vBSIColumnData.Count < (Document?.DocCatalog.BSIColumns?.Count ?? 0))
					m_vBSIColumnData.Add (null);
				return m_vBSIColumnData;
			}
			set => m_vBSIColumnData = value;
		}
		public string[] NORLANIAColumnData { get; set; }
		/// <summary>The measurements the markup shows, as MeasurementTypeBits.</summary>
		public uint MeasurementTypes { get; set; }
		public AnnotationMarkup InReplyToRoot {
			get {
				var a = InReplyTo;
				while (a?.InReplyTo != null)
					a = a.InReplyTo;
				return a;
			}
		}
		public float GroupRotation { get; set; }
		public BBPointF GroupCenter => IsGroupedParent ? FindBoundingBoxControlPoints (GroupChildren.Prepend (this)).CenterPoint : Rect.CenterPoint;
		public BBPointF RotationPoint => Rect.CenterPoint;
		public BBPointF RotationBoxJoinPoint => new BBPointF (Rect.CenterPoint.X, Rect.Top);
		public BBPointF RotationBoxJoinPointGroup => new BBPointF (GroupCenter.X, FindGroupControlPointBBoxNormalized ().Top);
		public BBPointF CaptionRotationPoint { get; set; }
		public BBPointF CaptionRotationHandlePoint { get; set; }
		public object Annotation3D { get; set; }
		public object View3D { get; set; }
		public List<AnnotationText> States { get; } = new List<AnnotationText> ();
		public AnnotationText StateLatest => States.LastOrDefault ();
		public AnnotationText[] StateHistory => States.ToArray ();
		bool m_bBatch;

		public void SetSubject () { if (string.IsNullOrEmpty (Subject)) Subject = Type.ToString (); }
		public void SetBSIColumnData (int pIndex, string pData)
		{
			var data = BSIColumnData ?? new List<string> ();
			while (pIndex >= data.Count)
				data.Add (null);
			data [pIndex] = pData;
			BSIColumnData = data;
		}

		public void AddState (string pModel, string pState)
		{
			var s = new AnnotationText { StateModel = pModel, State = pState, InReplyTo = this, Title = UserName () };
			States.Add (s);
		}

		/// <summary>A new reply to the markup: an annotation of its page, told of as any added one is.</summary>
		public AnnotationMarkup AddReplyTo ()
		{
			var reply = new AnnotationText { Author = UserName () };
			AttachReply (reply);
			Page?.Annotations.Add (reply);
			return reply;
		}

		/// <summary>The User name of the General preferences (APreferences.Keg.UserName, in the program, which holds the
		/// preferences): the author of the markups, replies and review states the user adds.</summary>
		internal static string UserName ()
		{
			var keg = AppDomain.CurrentDomain.GetAssemblies ().Select (a => a.GetType ("Mirilix.PDF.APreferences")).FirstOrDefault (t => t != null)?.GetProperty ("Keg")?.GetValue (null);
			return keg?.GetType ().GetProperty ("UserName")?.GetValue (keg) as string;
		}

		/// <summary>Makes the markup the one the reply answers (/IRT).</summary>
		internal void AttachReply (AnnotationMarkup pReply)
		{
			pReply.InReplyTo = this;
			m_vReplies.Add (pReply);
		}

		internal void DetachReply (AnnotationMarkup pReply) => m_vReplies.Remove (pReply);

		/// <summary>Embeds the file at the path as an attachment of the markup.</summary>
		public void AddAttachment (string pPath) => Attachments.Add (new FileAttachment (System.IO.Path.GetFileName (pPath), System.IO.File.ReadAllBytes (pPath)));

		public string GetCulturallyInvariantDepthUnit () => DepthUnit?.Name ?? string.Empty;
		public double GetWallAreaScaled () => Measure == null ? 0 : Measure.ScaleDistance (AnnotationPolyBase.PathLength (ControlPoints.Select (c => c.PointF).ToList (), true)) * Depth;
		/// <summary>The name of the page space the markup lies in: the stand-in's spaces keep no outline, so none.</summary>
		public string GetSpace () => null;

		public BBRectangleF FindGroupControlPointBBoxNormalized () => IsGroupedParent ? FindBoundingBoxControlPoints (GroupChildren.Prepend (this)) : Rect;

		/// <summary>The outline of the rect on screen at that scale.</summary>
		public BBPointF[] GetBoundingPath (int pRotation, float pScale, float pBaseScale)
		{
			var r = GetRect (pRotation, pScale, pBaseScale);
			return new [] { r.TopLeft, r.TopRight, r.BottomRight, r.BottomLeft };
		}

		public BBPointF[] GetGroupBoundingPath (int pRotation, float pScale, float pBaseScale)
		{
			var r = FindGroupControlPointBBoxNormalized ();
			r = new BBRectangleF (r.X * pScale, r.Y * pScale, r.Width * pScale, r.Height * pScale);
			return new [] { r.TopLeft, r.TopRight, r.BottomRight, r.BottomLeft };
		}

		public void DefineControlPoints (ControlPointData pData) { }
		public void BeginBatchUpdate () => m_bBatch = true;
		public void EndBatchUpdate () { if (m_bBatch) { m_bBatch = false; Rebuild (); } }
		public void UngroupAnnotations ()
		{
			var children = GroupChildren.ToList ();
			foreach (var c in children)
				c.GroupParent = null;
			GroupChildren.Clear ();
			Document?.Documents?.RaiseAnnotationUngroup (children.Prepend ((Annotation)this).ToList ());
		}

		public void BuildNestedGroupStructure (object pParent, object pNode) { }
		public void BuildNestedGroupStructureFromTemp () { }

		/// <summary>True when all the annotations are one group: the parent and its children. The parent given is the
		/// group's, or the one annotation when only one is given (the single-annotation answer).</summary>
		public static bool IsGroupOnly (IList<Annotation> pAnnotations, out Annotation pParent, out List<AnnotationMarkup> pChildren)
		{
			pParent = pAnnotations?.FirstOrDefault (a => a.IsGroupedParent);
			pChildren = new List<AnnotationMarkup> ();
			if (pParent == null && pAnnotations?.Count == 1)
				pParent = pAnnotations [0];
			if (pParent == null || !pParent.IsGroupedParent)
				return false;
			foreach (var a in pAnnotations) {
				if (a == pParent)
					continue;
				if (a.GroupParent != pParent || !(a is AnnotationMarkup m))
					return false;
				pChildren.Add (m);
			}
			return true;
		}

		public static void ResolveTempGroupAndReplyStructure (IEnumerable<Annotation> pAnnotations) { }

		/// <summary>Takes the annotation out of its group; the group's parent is returned.</summary>
		public static AnnotationMarkup DeleteItemFromGroup (AnnotationMarkup pAnnotation)
		{
			var parent = pAnnotation?.GroupParent;
			if (parent != null) {
				parent.GroupChildren.Remove (pAnnotation);
				pAnnotation.GroupParent = null;
			}
			return parent as AnnotationMarkup;
		}
	}

	public partial class AnnotationText
	{
		public string StateModel { get; set; }
		public string State { get; set; }
		public BBPointF PointF { get => Rect.Location; set => Rect = new BBRectangleF (value.X, value.Y, Rect.Width, Rect.Height); }
	}

	public partial class AnnotationTextMarkup
	{
		public BBColor DefaultTextColor { get; set; } = BBColor.Yellow;

		/// <summary>Adds the quadrilateral of a run of text from its baseline start and end and its ascent and descent; the markup's
		/// box holds its quadrilaterals.</summary>
		public void AddQuadPoint (BBPointF pStart, BBPointF pEnd, float pAscent, float pDescent)
		{
			QuadRects.Add (QuadRect (pStart, pEnd, pAscent, pDescent));
			Rect = QuadRects.Aggregate (BBRectangleF.Union);
		}
	}

	public partial class AnnotationUnderline
	{
		/// <summary>A squiggly is an underline in Squiggly mode (the callers spell each mode two ways).</summary>
		public enum UnderlineModeEnum { Underline, UnderLine = Underline, Squiggly, SquigglyLine = Squiggly }
		public UnderlineModeEnum Mode { get; set; }
	}

	public partial class AnnotationHyperlink
	{
		public static bool SHOW_OUTLINE_MODE { get; set; }
		public AAction ActionClick { get; set; }
		public List<BBRectangleF> QuadPoints { get; } = new List<BBRectangleF> ();
		public void AddQuadPoint (BBPointF pStart, BBPointF pEnd, float pAscent, float pDescent)
			=> QuadPoints.Add (QuadRect (pStart, pEnd, pAscent, pDescent));
	}

	public partial class AnnotationInk
	{
		/// <summary>A highlighter's ink: one blended by multiplying (the highlighter tool's, the Properties tab's Highlight).</summary>
		public bool Highlight => BlendMode == Mirilix.Core.Utilities.Graphics.BlendModeEnum.Multiply;

		/// <summary>The ink's paths scaled from the opposite corner to the moved one.</summary>
		public List<BBPointF[]> CalculateNewInk (ControlPoint pControlPoint, BBPointF pPoint)
		{
			var old = Rect;
			var r = CalculateNewRectangle (pControlPoint, pPoint);
			float sx = old.Width == 0 ? 1 : r.Width / old.Width, sy = old.Height == 0 ? 1 : r.Height / old.Height;
			return Paths.Select (path => path.Select (p => new BBPointF (r.X + (p.Point.X - old.X) * sx, r.Y + (p.Point.Y - old.Y) * sy)).ToArray ()).ToList ();
		}
	}

	public partial class AnnotationFreeText
	{
		public enum FreeTextShapeEnu { None, Rectangle, Square, Circle, Cloud, Triangle, FTS_RECTANGLE, FTS_CLOUD, FTS_TRIANGLE }

		public FreeTextShapeEnu Shape { get; set; }
		public BBColor LineColor { get; set; } = BBColor.Red;
		public BBColor LineEndColor { get; set; } = BBColor.Red;
		public LineEndEnum LineEnd { get; set; }
		public float LineEndScale { get; set; }
		public bool Editing { get => Typing; set => Typing = value; }
				public AnnotationPolygon Cloud9Friend { get; set; }
		public bool IsValidCloud9 () => Cloud9Friend != null && Cloud9Friend.Page == Page;

		public List<ControlPoint> ControlPointsCalloutStart => CalloutStartPoints.Select ((p, i) => new ControlPoint (this, p, ControlPoint.TypeEnum.Anchor, i)).ToList ();
		public ControlPoint ControlPointCalloutKnee => new ControlPoint (this, CalloutKnee, ControlPoint.TypeEnum.Point);
		public ControlPoint ControlPointAnchor { get; set; }

		public void SetCallout (IList<BBPointF> pPoints)
		{
			if (pPoints == null || pPoints.Count < 3)
				return;
			CalloutStartPoints = new List<BBPointF> { pPoints [0] };
			CalloutKnee = pPoints [1];
			CalloutEnd = pPoints [2];
		}

		/// <summary>The knee halfway between the start and the end, on the end's level.</summary>
		public static void CalculateKnee (AnnotationFreeText pAnnotation, BBPointF pStart, ref BBPointF pKnee, ref BBPointF pEnd)
		{
			var r = pAnnotation.Rect;
			pEnd = new BBPointF (pStart.X < r.Left ? r.Left : r.Right, r.CenterPoint.Y);
			pKnee = new BBPointF ((pStart.X + pEnd.X) / 2f, pEnd.Y);
		}

		/// <summary>Whether the point is within pReach of a leader: a start to the knee, or the knee to the end.</summary>
		public bool IsOnLeader (BBPointF pPoint, float pReach)
			=> HasCallout && CalloutStartPoints.Append (CalloutEnd).Any (p => DistanceToSegment (pPoint, p, CalloutKnee) <= pReach);

		/// <summary>The point on the rect's edge nearest the given point.</summary>
		public BBPointF CalculateCloud9Start (BBPointF pPoint, bool pRebuild)
		{
			var r = Rect;
			return new BBPointF (Math.Clamp (pPoint.X, r.Left, r.Right), Math.Clamp (pPoint.Y, r.Top, r.Bottom));
		}

		public override void UpdateCloud9Start ()
		{
			if (Cloud9Friend != null && CalloutStartPoints.Count > 0)
				CalloutStartPoints [0] = CalculateCloud9Start (Cloud9Friend.Rect.CenterPoint, false);
		}
	}

	public partial class AnnotationPolyBase
	{
		public AnnotationFreeText Cloud9Friend { get; set; }
		public List<List<PolyPointItem>> AlternatePaths { get; } = new List<List<PolyPointItem>> ();
		public int AlternatePointCount => AlternatePaths.Sum (p => p.Count);
		public BBRectangleF BackThroughAAMatrixBox => Rect;
		public TextRegion TextRegion { get; set; }
		public bool Caption { get; set; }
		public BBPointF CaptionPosition { get; set; }
		public BBPointF CaptionPositionDefault => Rect.CenterPoint;
		public BBPointF CaptionOffset { get; set; }
		public Mirilix.PDF.Fonts.TextData.PDFTextData TextData { get; set; }
		public Mirilix.PDF.Fonts.RichText.PDFRichText DragRichText { get; set; }

		public void UpdateTextOffset (BBPointF pOffset, bool pSegment, int pIndex) => CaptionOffset = pOffset;
		public void UpdateMouseText (BBPointF pPoint) => CaptionPosition = pPoint;
		public void EndMove () => Moving = false;

		/// <summary>The path a point's index falls in (the points, then each alternate path, numbered on) and its index
		/// there; the markup's own list, as the editors change the markup through it. None for an index past them.</summary>
		public void GetPath (int pControlPointIndex, out List<PolyPointItem> pPoints, out int pPointIndex)
		{
			pPoints = Points;
			pPointIndex = pControlPointIndex;
			for (int i = 0; i < AlternatePaths.Count && pPointIndex >= pPoints.Count; i++) {
				pPointIndex -= pPoints.Count;
				pPoints = AlternatePaths [i];
			}
			if (pPointIndex < 0 || pPointIndex >= pPoints.Count) {
				pPoints = null;
				pPointIndex = -1;
			}
		}

		public void SetFirstControlPointAsAnchor () { }

		public void MoveControlPointHandleBar (ControlPointHandleBar pHandle, BBPointF pPoint, bool pMirror)
		{
			int i = pHandle?.Reference?.Index ?? -1;
			if (i < 0 || i >= Points.Count)
				return;
			if (pHandle.IsNext) { Points [i].ControlPointNext = pPoint; Points [i].HasControlPointNext = true; }
			else { Points [i].ControlPointPrev = pPoint; Points [i].HasControlPointPrev = true; }
		}

		/// <summary>Moves and scales points from a bounding box: each point offset by (dx, dy) and scaled by (sx, sy) about the box's corner.</summary>
		public static void MoveToBoundingBox (BBRectangleF pBox, float dx, float dy, float sx, float sy, IList<PolyPointItem> pPoints)
		{
			foreach (var p in pPoints)
				p.Point = new BBPointF (pBox.X + (p.Point.X - pBox.X) * sx + dx, pBox.Y + (p.Point.Y - pBox.Y) * sy + dy);
		}
	}

	public partial class AnnotationPolygon
	{
		public enum PolygonTypeEnum { Polygon, Cloud, CloudPlus, Cloud9 }

		public const string MEASUREMENT_AREA = "Area Measurement";
		public const string MEASUREMENT_VOLUME = "Volume Measurement";

		public PolygonTypeEnum PolygonType { get; set; }

		/// <summary>The point where a callout's leader meets the shape: the nearest vertex.</summary>
		public BBPointF CalculateLeaderStart (BBPointF pPoint, bool pRebuild)
			=> Points.Count == 0 ? Rect.CenterPoint : Points.Select (p => p.Point).OrderBy (p => BBPointF.Distance (p, pPoint)).First ();

		public void DrawShape (APDFGraphics pGraphics, IPDFPen pPen, Func<BBPointF, BBPointF> pToScreen) { }
	}

	public enum PolygonMeasureIntentEnum { Normal, Polygon, Area, Volume, DistanceX, DistanceY, DistanceZ }
	public enum PolylineMeasureIntentEnum { Polygon, Cloud }

	public partial class AnnotationMeasurePerimeter
	{
		public PolylineMeasureIntentEnum MeasureIntent { get; set; }
	}

	public partial class AnnotationMeasureArea
	{
		public PolygonMeasureIntentEnum MeasureIntent { get; set; }
		public bool NoView { get; set; }
		public void SetAreaOrVolumeMeasurementType () => Subject = Depth > 0 ? MEASUREMENT_VOLUME : MEASUREMENT_AREA;
		public void CreateCutouts () { }
	}

	public partial class AnnotationMeasureCount
	{
		public int NumCounts { get; set; }
		public float Scale { get; set; } = 1f;
		public MeasureCountStyleEnum CountStyle { get; set; }
		public bool IsCustom => CountStyle == MeasureCountStyleEnum.Custom;
		/// <summary>Where the marker sits: its one point (the input manager places each marker by its centre).</summary>
		public BBPointF Center {
			get => Points.Count > 0 ? Points [0].Point : default (BBPointF);
			set => Points = new List<PolyPointItem> { new PolyPointItem (value) };
		}
		public new BBPointF Location => Center;

		/// <summary>Points placed pCount times from pStart, pSpacing apart in x.</summary>
		public static List<PolyPointItem> BuildPoints (BBPointF pStart, int pCount, float pSpacing)
			=> Enumerable.Range (0, Math.Max (0, pCount)).Select (i => new PolyPointItem (pStart.X + i * pSpacing, pStart.Y)).ToList ();
	}

	public partial class AnnotationLine
	{
		public enum LineTypeEnum { Line, Basic, Standard, Arrow, OpenArrow, MeasureArrow, LeaderLine, LEADER, Dimension, DIMENSION, Freehand }

		public const string MEASURE_LENGTH = "Length Measurement";

		public LineTypeEnum LineType { get; set; }
		public TextRegion TextRegion { get; set; }
		public bool Editing { get => Typing; set => Typing = value; }
		public float LeaderExtention { get => LeaderExtension; set => LeaderExtension = value; }
		public LineEndEnum EndLine { get => LineEnd; set => LineEnd = value; }
		public float EndLineScale { get; set; }
		public BBPointF LayoutLocation2 { get; set; }
		/// <summary>The line's length; setting it moves the end point along the line.</summary>
		public float LayoutLength {
			get => LengthPoints;
			set {
				float len = LengthPoints;
				if (len > 0)
					EndPoint = new BBPointF (StartPoint.X + (EndPoint.X - StartPoint.X) * value / len, StartPoint.Y + (EndPoint.Y - StartPoint.Y) * value / len);
			}
		}
		public float LineAngle => (float)(Math.Atan2 (EndPoint.Y - StartPoint.Y, EndPoint.X - StartPoint.X) * 180.0 / Math.PI);
		public BBPointF CaptionPosition { get; set; }
		public BBPointF CaptionDefaultPosition => new BBPointF ((StartPoint.X + EndPoint.X) / 2f, (StartPoint.Y + EndPoint.Y) / 2f);
		public BBPointF CaptionOffset { get; set; }

		public void SetLinePoints (BBPointF pStart, BBPointF pEnd, bool pRebuild)
		{
			StartPoint = pStart;
			EndPoint = pEnd;
			if (pRebuild)
				Rebuild ();
		}

		public void MoveToBoundingBox (BBRectangleF pBox, float dx, float dy, float sx, float sy, bool pRebuild)
		{
			StartPoint = new BBPointF (pBox.X + (StartPoint.X - pBox.X) * sx + dx, pBox.Y + (StartPoint.Y - pBox.Y) * sy + dy);
			EndPoint = new BBPointF (pBox.X + (EndPoint.X - pBox.X) * sx + dx, pBox.Y + (EndPoint.Y - pBox.Y) * sy + dy);
		}

		public bool CaptionIsIntersectingLine (BBRectangleF pRect)
		{
			// The segment meets the rect when either end is inside or it crosses one of the rect's edges.
			if (pRect.Contains (StartPoint) || pRect.Contains (EndPoint))
				return true;
			var c = new [] { pRect.TopLeft, pRect.TopRight, pRect.BottomRight, pRect.BottomLeft };
			for (int i = 0; i < 4; i++)
				if (SegmentsCross (StartPoint, EndPoint, c [i], c [(i + 1) % 4]))
					return true;
			return false;
		}

		static bool SegmentsCross (BBPointF a, BBPointF b, BBPointF c, BBPointF d)
		{
			float Cross (BBPointF o, BBPointF p, BBPointF q) => (p.X - o.X) * (q.Y - o.Y) - (p.Y - o.Y) * (q.X - o.X);
			float d1 = Cross (c, d, a), d2 = Cross (c, d, b), d3 = Cross (a, b, c), d4 = Cross (a, b, d);
			return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
		}

		public void UpdateMeasurementTypes () => MeasurementTypes = Measure != null ? (uint)Mirilix.PDF.Measurement.MeasurementTypeBits.MEAS_TYPE_LENGTH : 0;
		public void UpdateContentsFromRichText (string pText) => Contents = pText;
	}

	public partial class AnnotationBRXStamp
	{
		public bool Snapshot { get; set; }
		public float ScaleX { get; set; } = 1f;
		public float ScaleY { get; set; } = 1f;
		string m_sBRXFileName;

		/// <summary>The stamp file the stamp shows; setting it takes the stamp's natural size (BBox) from the file's first
		/// page (its displayed size, after the page's rotation). A file that cannot be read leaves the box as it was.</summary>
		public string BRXFileName {
			get => m_sBRXFileName;
			set {
				m_sBRXFileName = value;
				if (string.IsNullOrEmpty (value) || !PdfFileReader.IsPdf (value))
					return;
				var pages = PdfFileReader.ReadPages (System.IO.File.ReadAllBytes (value), out _);
				if (pages.Count == 0 || pages [0].Box.IsEmpty)
					return;
				var box = pages [0].Box;
				bool turned = pages [0].Rotate % 180 != 0;
				BBox = new BBRectangleF (0, 0, turned ? box.Height : box.Width, turned ? box.Width : box.Height);
			}
		}
		public BBRectangleF BBox { get; set; }

		/// <summary>The page content a stamp made from an area of a page shows (SetPageAsStamp): a one-page PDF, in Base64.</summary>
		public string ContentPDF { get; set; }

		/// <summary>Makes the stamp show an area of a page: the area is its box and its rect, and clipped to the region (pPoints,
		/// PDF space) the page's own content is its content (a one-page PDF of the page with what lies outside the region left out).</summary>
		public bool SetPageAsStamp (Page pPage, BBRectangleF pBounds, List<BBPointF> pPoints, bool pClip, int pEraseID, bool pRebuild)
			=> SetPageAsStamp (pPage, pBounds, pPoints?.ToArray (), pClip, pEraseID, pRebuild);

		public bool SetPageAsStamp (Page pPage, BBRectangleF pBounds, BBPointF[] pPoints, bool pClip, int pEraseID, bool pRebuild)
		{
			if (pPage == null)
				return false;
			BBox = Rect = pBounds;
			var own = pPage.OwnContent;
			if (own != null) {
				string inside = pClip && pPoints != null ? ContentPlaces.Rewrite (own, place => !ContentPlaces.Inside (pPoints.ToList (), place)) : null;
				ContentPDF = Convert.ToBase64String (pPage.OnePagePdf (new Page (null, pPage.MediaBox) { CropBox = pPage.CropBox, Rotate = pPage.Rotate,
					OwnContent = new OwnContent (inside ?? own.Stream, own.Resources, own.Objects) }));
			}
			return true;
		}
	}

	public partial class AnnotationBBImage
	{
		public ADrawImage PDFBitmap { get; set; }
		public Mirilix.PDF.PDFTypes.ImageTypeEnum ImageType { get; set; }
		public bool MirrorHorizontal { get; set; }
		public bool MirrorVertical { get; set; }
		public BBColor MaskColor { get; set; }
	}

	public partial class AnnotationFileAttachment
	{
		public enum FileAttachmentIconEnum { PushPin, Paperclip, Graph, Tag, Image }

		/// <summary>The attachment's icon, kept as the annotation's icon name.</summary>
		public new FileAttachmentIconEnum Icon {
			get => Enum.TryParse (base.Icon, out FileAttachmentIconEnum e) ? e : FileAttachmentIconEnum.PushPin;
			set => base.Icon = value.ToString ();
		}
		public BBPointF PointF { get => Rect.Location; set => Rect = new BBRectangleF (value.X, value.Y, Rect.Width, Rect.Height); }
		public bool ShowFileName { get; set; } = true;

		/// <summary>Attaches the file's bytes; false when it cannot be read.</summary>
		public bool AttachFile (string pPath)
		{
			try {
				FileData = System.IO.File.ReadAllBytes (pPath);
				FileName = System.IO.Path.GetFileName (pPath);
				return true;
			} catch (Exception) {
				return false;
			}
		}

		public void CancelAdd () { FileData = null; FileName = null; }
	}

	public partial class AnnotationArc
	{
		public float Angle1 { get => StartAngle; set => StartAngle = value; }
		public float Angle2 { get => StartAngle + SweepAngle; set => SweepAngle = value - StartAngle; }
		public ControlPoint ControlPointStart => new ControlPoint (this, PointAt (Angle1), ControlPoint.TypeEnum.Point, 0);
		public ControlPoint ControlPointEnd => new ControlPoint (this, PointAt (Angle2), ControlPoint.TypeEnum.Point, 1);

		public void SetArc (BBRectangleF pRect, float pAngle1, float pAngle2) { Rect = pRect; Angle1 = pAngle1; Angle2 = pAngle2; }

		BBPointF PointAt (float pAngle)
		{
			var a = pAngle * Math.PI / 180.0; var r = Rect;
			return new BBPointF (r.CenterPoint.X + (float)Math.Cos (a) * r.Width / 2f, r.CenterPoint.Y + (float)Math.Sin (a) * r.Height / 2f);
		}
	}

	public partial class AnnotationMeasureRadius
	{
		/// <summary>The arc's start and end, in degrees counterclockwise about the centre from the +X direction.</summary>
		public float Angle1 => HasArc ? AngleOf (Points [0].Point) : 0f;
		public float Angle2 => HasArc ? AngleOf (Points [2].Point) : 0f;
		public bool Caption { get; set; }
		public float Radius => RadiusPoints;
		/// <summary>The handles of the arc's start and end (the centre's is between them).</summary>
		public ControlPoint ControlPointStart => HasArc ? ControlPoints [0] : null;
		public ControlPoint ControlPointEnd => HasArc ? ControlPoints [2] : null;

		/// <summary>The arc about the centre from the perimeter point round to the current point: its start, centre and end.</summary>
		public void SetRadius (BBPointF pCenter, BBPointF pPerimeter, BBPointF pCurrent)
		{
			Points = new List<PolyPointItem> { new PolyPointItem (pPerimeter), new PolyPointItem (pCenter), new PolyPointItem (pCurrent) };
		}

		float AngleOf (BBPointF pPoint)
		{
			var a = Math.Atan2 (pPoint.Y - Center.Y, pPoint.X - Center.X) * 180.0 / Math.PI;
			return (float)(a < 0 ? a + 360 : a);
		}
	}

	public partial class AnnotationCaret
	{
		public BBColor DefaultTextColor { get; set; } = BBColor.Blue;
		public void SetReplacement () { }
		public void SetCaret (BBPointF pAnchor, float pHeight) => Rect = new BBRectangleF (pAnchor.X - pHeight / 4f, pAnchor.Y - pHeight, pHeight / 2f, pHeight);
	}

	public partial class AnnotationWidget
	{
		public int Orientation { get; set; }
		public BBColor BackgroundColor { get; set; } = BBColor.Transparent;
	}
}
