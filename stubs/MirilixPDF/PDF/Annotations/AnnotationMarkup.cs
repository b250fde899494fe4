// Stand-in for the PDF engine: AnnotationMarkup, an annotation the user draws, with text, grouping and measurement.
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Measurement;
using Mirilix.Types.Core.Measurements;
using TypesMeasureUnit = Mirilix.Types.Core.Measurements.MeasureUnit;

namespace Mirilix.PDF.Annotations
{
	public partial class AnnotationMarkup : Annotation
	{
		public AnnotationMarkup () { }
		public AnnotationMarkup (AnnotationTypeEnu pType) : base (pType) { }

		Mirilix.PDF.Fonts.RichText.PDFRichText m_oRichText;
		/// <summary>The markup's rich text, which knows its markup (its Host).</summary>
		public Mirilix.PDF.Fonts.RichText.PDFRichText RichText { get => m_oRichText ??= new Mirilix.PDF.Fonts.RichText.PDFRichText (this); set => m_oRichText = value; }
		/// <summary>The markup's author, its Title (PDF's /T).</summary>
		public string Author { get => Title; set => Title = value; }
		public DateTime CreationDate { get; set; } = DateTime.Now;
		public AnnotationMarkup InReplyTo { get; set; }
		readonly List<AnnotationMarkup> m_vReplies = new List<AnnotationMarkup> ();
		public AnnotationMarkup[] Replies => m_vReplies.ToArray ();
		public List<FileAttachment> Attachments { get; } = new List<FileAttachment> ();
		public virtual bool IsTextMarkup => false;
		public Mirilix.PDF.Remote.ARemoteMarkup RemoteMarkup { get; set; }
		public Mirilix.PDF.Sequences.BSISequenceItem Sequence { get; set; }
		public float CaptionRotation { get; set; }

		// Grouping
		public string GroupID { get; set; }
		public void RemoveTempGroupInfo () => GroupID = null;
		GroupNestingNode m_oGroupNesting;
		/// <summary>The markup's node in the group tree while it holds a group; null otherwise.</summary>
		/// <summary>The subject of the markup's group node (its own subject when it holds no group).</summary>
		public string GetTempGroupNestingSubject () => GroupNesting?.Subject ?? Subject;

		public GroupNestingNode GroupNesting => IsGroupedParent ? (m_oGroupNesting ??= new GroupNestingNode (this)) : null;
		public bool IsGrouped => !string.IsNullOrEmpty (GroupID) || IsGroupedChild || IsGroupedParent;

		// Measurement
		Measure m_oMeasure;
		/// <summary>The markup's measure, its /Measure: a view port's measure of its own page is shared, as the file refers to that one
		/// object; any other measure given (the scratch page's, filled anew for each new measurement) is copied, so the markup keeps
		/// the scale it was given.</summary>
		public Measure Measure {
			get => m_oMeasure;
			set => m_oMeasure = value == null || Page != null && (value == Page.ViewPortWholePage?.Measure || Page.ViewPorts.Exists (v => v.Measure == value)) ? value : value.Copy ();
		}
		public virtual bool IsMeasure => Measure != null;
		public virtual bool SupportsDepth => false;
		public float Depth { get; set; }
		public TypesMeasureUnit DepthUnit { get; set; }

		/// <summary>The measurement text, formatted with the measure's unit and precision.</summary>
		public virtual string MeasurementText => string.Empty;

		public virtual void ReformatMeasure () => Rebuild ();

		/// <summary>The box of a run of text from its baseline start and end and its ascent and descent (PDF space: y goes up).</summary>
		protected static BBRectangleF QuadRect (BBPointF pStart, BBPointF pEnd, float pAscent, float pDescent)
			=> BBRectangleF.FromLTRB (Math.Min (pStart.X, pEnd.X), Math.Min (pStart.Y, pEnd.Y) - pDescent, Math.Max (pStart.X, pEnd.X), Math.Max (pStart.Y, pEnd.Y) + pAscent);
	}
}
