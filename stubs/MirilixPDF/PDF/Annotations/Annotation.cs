// Stand-in for the PDF engine: Annotation, the base of every PDF annotation; it keeps what is set on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Mirilix.Core.Graphics;

namespace Mirilix.PDF.Annotations
{
	public partial class Annotation
	{
		public enum LineEndEnum { None, Butt, ClosedArrow, OpenArrow, ROpenArrow, Diamond, Dot, Square, Circle, Slash, ReverseOpenArrow, ReverseClosedArrow, RClosedArrow, Open, ReverseOpen, Open_Arrow, Closed_Arrow }
		public enum JustificationEnu { Left, Center, Right }
		public enum BorderEffectEnum { None, Cloud, Cloudy, Clouds }
		public enum BorderStyleEnu { Solid, Dashed, Inset, CloudDash, NONE }

		protected List<ControlPoint> m_oControlPoints = new List<ControlPoint> ();

		public Annotation () { }
		public Annotation (AnnotationTypeEnu pType) { Type = pType; }

		public AnnotationTypeEnu Type { get; set; }
		public AnnotationTypeEnu TYPE => Type;
		public Page Page { get; set; }
		public Document Document => Page?.Document ?? m_oDocument;
		Document m_oDocument;
		public void SetDocument (Document pDocument) => m_oDocument = pDocument;

		public string NameID { get; set; } = Guid.NewGuid ().ToString ("N");
		public string Subject { get; set; }
		public string Contents { get; set; }
		public string Label { get; set; }
		public string DisplayText => !string.IsNullOrEmpty (Subject) ? Subject : Type.ToString ();
		public string Icon { get; set; }
		public BBColor Color { get; set; } = BBColor.Red;
		public BBColor InteriorColor { get; set; } = BBColor.Transparent;
		public float Opacity { get; set; } = 1f;
		public bool Locked { get; set; }
		public bool ReadOnly { get; set; }
		public bool Hidden { get; set; }
		public bool ShouldDraw => !Hidden;
		public bool Moving { get; set; }
		public bool Checked { get; set; }
		public bool IsActive { get; private set; }

		// Border
		public BorderStyleEnu BorderStyle { get; set; }
		public float[] BorderPattern { get; set; }
		public BorderEffectEnum BorderEffect { get; set; }
		public float BorderEffectIntensity { get; set; }
		public float BorderWidth { get; set; } = 1f;

		// Geometry
		BBRectangleF m_oRect;
		public virtual BBRectangleF Rect { get => m_oRect; set => m_oRect = value; }
		public virtual BBRectangleF RectBoxNoBorder {
			get {
				var r = Rect;
				r.Inflate (-BorderWidth / 2f, -BorderWidth / 2f);
				return r;
			}
		}
		public BBSizeF LayoutSize { get; set; }
		public BBPointF LayoutLocation { get; set; }
		public float Rotation { get; set; }

		// Grouping
		public Annotation GroupParent { get; set; }
		public List<AnnotationMarkup> GroupChildren { get; } = new List<AnnotationMarkup> ();
		public bool IsGroupedParent => GroupChildren.Count > 0;
		public bool IsGroupedChild => GroupParent != null;

		public virtual AnnotationPropertyEnu SupportedProperties => (AnnotationPropertyEnu)0;

		/// <summary>The transform from the annotation's own (unrotated) space to page space: a rotation about the rect's centre.</summary>
		public BBMatrix AAMatrix {
			get {
				var m = BBMatrix.Identity;
				if (Rotation != 0f)
					m.RotateAt (Rotation, Rect.CenterPoint);
				return m;
			}
		}

		public BBPointF ThroughTheAAMatrix (BBPointF pPoint) => AAMatrix.TransformPoint (pPoint);

		public BBPointF BackThroughTheAAMatrix (BBPointF pPoint)
		{
			var m = AAMatrix;
			if (!m.IsInvertible)
				return pPoint;
			m.Invert ();
			return m.TransformPoint (pPoint);
		}

		// Control points: by default the four corners of the rect, clockwise from the top left.
		public virtual List<ControlPoint> ControlPoints {
			get {
				var r = Rect;
				m_oControlPoints = new List<ControlPoint> {
					new ControlPoint (this, r.TopLeft, ControlPoint.TypeEnum.Point, 0),
					new ControlPoint (this, r.TopRight, ControlPoint.TypeEnum.Point, 1),
					new ControlPoint (this, r.BottomRight, ControlPoint.TypeEnum.Point, 2),
					new ControlPoint (this, r.BottomLeft, ControlPoint.TypeEnum.Point, 3),
				};
				return m_oControlPoints;
			}
		}

		public virtual List<ControlPointHandleBar> ControlPointsHandlebar => new List<ControlPointHandleBar> ();
		public virtual List<ControlPoint> ControlPointsGroup => ControlPoints;

		public virtual ControlPoint GetOppositeControlPoint (ControlPoint pControlPoint)
		{
			var cps = ControlPoints;
			int i = pControlPoint == null ? -1 : cps.FindIndex (c => c.PointF == pControlPoint.PointF);
			return i < 0 || cps.Count == 0 ? null : cps [(i + cps.Count / 2) % cps.Count];
		}

		public ControlPoint GetNearestControlPoint (BBPointF pPoint)
		{
			return ControlPoints.OrderBy (c => BBPointF.Distance (c.PointF, pPoint)).FirstOrDefault ();
		}

		/// <summary>Moves a corner: the rect becomes the box between the opposite corner and the new point.</summary>
		public virtual BBRectangleF CalculateNewRectangle (ControlPoint pControlPoint, BBPointF pPoint)
		{
			var opposite = GetOppositeControlPoint (pControlPoint);
			if (opposite == null)
				return Rect;
			var o = opposite.PointF;
			return BBRectangleF.FromLTRB (Math.Min (o.X, pPoint.X), Math.Min (o.Y, pPoint.Y), Math.Max (o.X, pPoint.X), Math.Max (o.Y, pPoint.Y));
		}

		/// <summary>Moves the handle: an edit of the annotation, told of by the update events.</summary>
		public virtual void MoveControlPoint (ControlPoint pControlPoint, BBPointF pPoint)
		{
			Edit (() => Rect = CalculateNewRectangle (pControlPoint, pPoint));
		}

		/// <summary>Moves the annotation so its rect's top left is at the point.</summary>
		public virtual void MoveTo (BBPointF pPoint)
		{
			Offset (pPoint.X - Rect.X, pPoint.Y - Rect.Y);
		}

		public virtual void Offset (float dx, float dy)
		{
			var r = Rect;
			r.Offset (dx, dy);
			Rect = r;
		}

		/// <summary>Rebuilds the appearance (nothing is drawn). The first rebuild of a new annotation tells of its add;
		/// one after Edit tells of the change made between them; another, within an edit the document records (a
		/// transaction), tells of the change.</summary>
		public virtual void Rebuild ()
		{
			if (m_bAddPending)
				EndAdd ();
			else if (m_bEditing) {
				m_bEditing = false;
				Document?.Documents?.RaiseAnnotationUpdate (this);
				Typing = Typing;	// while typing goes on, the next step starts from the text this one left
			} else if (!m_bUpdating && Document?.InTransaction == true && Page?.Annotations.Contains (this) == true)
				RaiseUpdate (null);
		}
		public virtual void Rebuild (string pText) { Rebuild (); }

		/// <summary>Begins a change made by the caller, which the Rebuild after it ends: the before-update event is raised
		/// now (for an annotation on its page whose add was told of), the update event at that Rebuild.</summary>
		public virtual void Edit ()
		{
			if (m_bAddPending || m_bUpdating || m_bEditing || Page?.Annotations.Contains (this) != true)
				return;
			m_bEditing = true;
			Document?.Documents?.RaiseAnnotationBeforeUpdate (this);
		}

		// While an editor types into the text (Editing): the text (Contents, rich text) as it was when the typing began or its
		// last step ended, which the step an Edit begins starts from, as the editor changes the text before it calls Edit.
		string m_sTypedFrom;
		protected bool Typing { get => m_sTypedFrom != null; set => m_sTypedFrom = value ? Lines (GetData (), true) : null; }
		static string Lines (string pData, bool pText) => string.Concat (pData.Split ('\n')
			.Where (l => l.Length > 0 && (l.StartsWith (nameof (Contents) + "=") || l.StartsWith (nameof (AnnotationMarkup.RichText) + "=")) == pText).Select (l => l + "\n"));
		/// <summary>GetData, for a document's state: in an edit begun while typing, with the text as it was before.</summary>
		internal string StepData () => m_bEditing && Typing ? Lines (GetData (), false) + m_sTypedFrom : GetData ();

		// The add begun by PageAnnotations.Add(type) is told of once the caller has set the shape: at the first
		// rebuild, else when the caller's turn of the main loop ends.
		bool m_bAddPending, m_bUpdating, m_bEditing;

		internal void BeginAdd ()
		{
			m_bAddPending = true;
			var context = System.Threading.SynchronizationContext.Current;
			if (context == null)
				EndAdd ();
			else
				context.Post (_ => { if (m_bAddPending) EndAdd (); }, null);
		}

		void EndAdd ()
		{
			m_bAddPending = false;
			Document?.Documents?.RaiseAnnotationAdd (this);
		}

		/// <summary>True when the add was not yet told of (it is then never told of).</summary>
		internal bool CancelAdd ()
		{
			bool pending = m_bAddPending;
			m_bAddPending = false;
			return pending;
		}

		/// <summary>An edit made here: told of by the update events once the annotation's add has been.</summary>
		protected void Edit (Action pChange)
		{
			if (m_bAddPending || Page == null || m_bUpdating)
				pChange ();
			else
				RaiseUpdate (pChange);
		}

		/// <summary>Raises the before-update event, makes the change, rebuilds without telling of it again, then raises the update event.</summary>
		void RaiseUpdate (Action pChange)
		{
			var documents = Document?.Documents;
			documents?.RaiseAnnotationBeforeUpdate (this);
			m_bUpdating = true;
			try {
				pChange?.Invoke ();
			} finally {
				m_bUpdating = false;
			}
			documents?.RaiseAnnotationUpdate (this);
		}

		public virtual void Activate () { IsActive = true; }
		public virtual void DeActivate () { IsActive = false; }

		public static bool IsColorTransparent (BBColor pColor) => pColor.A == 0;

		public static BBRectangleF FindBoundingBoxControlPoints (IEnumerable<Annotation> pAnnotations)
		{
			var rects = (pAnnotations ?? Enumerable.Empty<Annotation> ()).Where (a => a != null).Select (a => a.Rect).ToList ();
			if (rects.Count == 0)
				return BBRectangleF.Empty;
			return rects.Aggregate (BBRectangleF.Union);
		}

		public static BBRectangleF FindBoundingBoxControlPoints (IEnumerable<BBPointF> pPoints)
		{
			var pts = (pPoints ?? Enumerable.Empty<BBPointF> ()).ToList ();
			if (pts.Count == 0)
				return BBRectangleF.Empty;
			return BBRectangleF.FromLTRB (pts.Min (p => p.X), pts.Min (p => p.Y), pts.Max (p => p.X), pts.Max (p => p.Y));
		}

		/// <summary>The annotation's settable properties of simple type, geometry, points (a vertex with its curve handles, if it has
		/// any), lists of points or text and a dash pattern, as "Name=Value" lines;
		/// a measured area's cut-outs and a text markup's quads too ('|' between them), and a markup's attachments (captures: each its bytes in Base64, ':' and its name).</summary>
		public virtual string GetData (bool pIncludeRemote = false)
		{
			var sb = new StringBuilder ();
			foreach (var p in DataProperties (GetType ())) {
				var v = p.GetValue (this);
				if (v != null)
					sb.Append (p.Name).Append ('=').Append (Format (v)).Append ('\n');
			}
			if (this is AnnotationMeasureArea area)
				sb.Append (nameof (area.Cutouts)).Append ('=').Append (string.Join ("|", area.Cutouts.Select (Format))).Append ('\n');
			if (this is AnnotationTextMarkup markup)
				sb.Append (nameof (markup.QuadRects)).Append ('=').Append (string.Join ("|", markup.QuadRects.Select (q => Format (q)))).Append ('\n');
			if (this is AnnotationMarkup styled && (styled.RichText.Count > 0 || styled.RichText.Styled))
				sb.Append (nameof (styled.RichText)).Append ('=').Append (styled.RichText.SaveXML ().Replace ("\n", "\u001E")).Append ('\n');
			if (this is AnnotationMarkup captured && captured.Attachments.Count > 0)
				sb.Append (nameof (captured.Attachments)).Append ('=').Append (string.Join ("\u001F", captured.Attachments.Select (f => Convert.ToBase64String (f.Data) + ":" + f.Name))).Append ('\n');
			return sb.ToString ();
		}

		/// <summary>The same lines; the flags ask for page checks, resources and clone actions, which carry nothing more here.</summary>
		public string GetData (GetDataFlgs pFlags) => GetData (false);

		/// <summary>Applies "Name=Value" lines from GetData (of this or another annotation).</summary>
		public virtual bool SetData (string pData, bool pRebuild = true, bool update = false)
		{
			if (pData == null)
				return false;
			if (update && !m_bAddPending) {
				RaiseUpdate (() => SetData (pData, pRebuild, false));
				return true;
			}
			var props = DataProperties (GetType ()).ToDictionary (p => p.Name);
			foreach (var line in pData.Split ('\n')) {
				var i = line.IndexOf ('=');
				if (i > 0 && this is AnnotationMeasureArea area && line.Substring (0, i) == nameof (area.Cutouts)) {
					area.Cutouts.Clear ();
					foreach (var c in line.Substring (i + 1).Split ('|', StringSplitOptions.RemoveEmptyEntries))
						area.Cutouts.Add ((List<PolyPointItem>)Parse (c, typeof (List<PolyPointItem>)));
				}
				if (i > 0 && this is AnnotationTextMarkup markup && line.Substring (0, i) == nameof (markup.QuadRects)) {
					markup.QuadRects.Clear ();
					markup.QuadRects.AddRange (line.Substring (i + 1).Split ('|', StringSplitOptions.RemoveEmptyEntries).Select (q => (BBRectangleF)Parse (q, typeof (BBRectangleF))));
				}
				if (i > 0 && this is AnnotationMarkup styled && line.Substring (0, i) == nameof (styled.RichText))
					styled.RichText.LoadXML (line.Substring (i + 1).Replace ("\u001E", "\n"));
				if (i > 0 && this is AnnotationMarkup captured && line.Substring (0, i) == nameof (captured.Attachments)) {
					captured.Attachments.Clear ();
					captured.Attachments.AddRange (line.Substring (i + 1).Split ('\u001F').Select (f => new FileAttachment (f.Substring (f.IndexOf (':') + 1), Convert.FromBase64String (f.Remove (f.IndexOf (':'))))));
				}
				if (i <= 0 || !props.TryGetValue (line.Substring (0, i), out var p))
					continue;
				p.SetValue (this, Parse (line.Substring (i + 1), p.PropertyType));
			}
			if (pRebuild)
				Rebuild ();
			return true;
		}

		/// <summary>Puts back the lines GetData gave: a property they leave out was null then and is null again.</summary>
		internal void RestoreData (string pData)
		{
			var given = pData.Split ('\n').Select (l => l.Split ('=') [0]).ToHashSet ();
			// no rich text line: the text was empty, with no styles
			if (this is AnnotationMarkup styled && (styled.RichText.Count > 0 || styled.RichText.Styled) && !given.Contains (nameof (styled.RichText)))
				styled.RichText.LoadXML ("<body></body>");
			// no attachments line: the markup had none
			if (this is AnnotationMarkup captured && !given.Contains (nameof (captured.Attachments)))
				captured.Attachments.Clear ();
			foreach (var p in DataProperties (GetType ()))
				if (!p.PropertyType.IsValueType && !given.Contains (p.Name))
					p.SetValue (this, null);
			SetData (pData, true, false);
		}

		static readonly CultureInfo s_oInv = CultureInfo.InvariantCulture;

		static string Format (object v)
		{
			switch (v) {
			case BBColor c: return c.ToArgb ().ToString (s_oInv);
			case BBPointF p: return p.X.ToString ("R", s_oInv) + "," + p.Y.ToString ("R", s_oInv);
			case BBRectangleF r: return string.Join (",", new [] { r.X, r.Y, r.Width, r.Height }.Select (f => f.ToString ("R", s_oInv)));
			case List<PolyPointItem> pts: return string.Join (";", pts.Select (q => Format (q.Point)
				+ (q.HasControlPointPrev || q.HasControlPointNext ? "," + Format (q.ControlPointPrev) + "," + Format (q.ControlPointNext) : "")));
			case List<BBPointF> pts: return string.Join (";", pts.Select (q => Format (q)));
			case List<string> list: return string.Join ("\u001F", list.Select (x => x?.Replace ("\n", "\u001E")));
			case float[] f: return string.Join (",", f.Select (x => x.ToString ("R", s_oInv)));
			default: return Convert.ToString (v, s_oInv);
			}
		}

		static object Parse (string s, Type pType)
		{
			var t = Nullable.GetUnderlyingType (pType) ?? pType;
			float[] F (string x) => x.Split (',').Select (f => float.Parse (f, s_oInv)).ToArray ();
			if (t == typeof (BBColor)) return BBColor.FromArgb (int.Parse (s, s_oInv));
			if (t == typeof (BBPointF)) { var f = F (s); return new BBPointF (f [0], f [1]); }
			if (t == typeof (BBRectangleF)) { var f = F (s); return new BBRectangleF (f [0], f [1], f [2], f [3]); }
			if (t == typeof (List<PolyPointItem>))
				return s.Length == 0 ? new List<PolyPointItem> () : s.Split (';').Select (q => { var f = F (q);
					return f.Length < 6 ? new PolyPointItem (f [0], f [1]) : new PolyPointItem (new BBPointF (f [0], f [1]), new BBPointF (f [2], f [3]), new BBPointF (f [4], f [5])); }).ToList ();
			if (t == typeof (List<BBPointF>))
				return s.Length == 0 ? new List<BBPointF> () : s.Split (';').Select (q => (BBPointF)Parse (q, typeof (BBPointF))).ToList ();
			if (t == typeof (float[])) return s.Length == 0 ? new float[0] : F (s);
			if (t == typeof (List<string>))
				return s.Length == 0 ? new List<string> () : s.Split ('\u001F').Select (x => x.Length == 0 ? null : x.Replace ('\u001E', '\n')).ToList ();
			if (t.IsEnum) return Enum.Parse (t, s);
			return Convert.ChangeType (s, t, s_oInv);
		}

		static IEnumerable<PropertyInfo> DataProperties (Type t)
		{
			return t.GetProperties (BindingFlags.Public | BindingFlags.Instance)
				.Where (p => p.CanRead && p.CanWrite && p.GetIndexParameters ().Length == 0 && p.Name != nameof (NameID) && p.GetSetMethod () != null
					&& (p.PropertyType.IsPrimitive || p.PropertyType.IsEnum || p.PropertyType == typeof (string) || p.PropertyType == typeof (decimal)
						|| p.PropertyType == typeof (BBColor) || p.PropertyType == typeof (BBPointF) || p.PropertyType == typeof (BBRectangleF) || p.PropertyType == typeof (float[])
						|| p.PropertyType == typeof (List<PolyPointItem>) || p.PropertyType == typeof (List<BBPointF>) || p.PropertyType == typeof (List<string>) && p.Name != nameof (GlobalResList)))
				// (GlobalResList names the engine's shared resources the markup uses, not data of its own.)
				// A property a class hides with one of its own ("new") is the class's: one per name.
				.GroupBy (p => p.Name).Select (g => g.First (p => g.All (q => q.DeclaringType.IsAssignableFrom (p.DeclaringType))));
		}

		public override string ToString () => DisplayText;
	}
}
