// Stand-in for the PDF engine: the annotations of a page; adding and deleting raise the document events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.PDF.Annotations
{
	public partial class PageAnnotations : IReadOnlyList<Annotation>
	{
		readonly List<Annotation> m_oItems = new List<Annotation> ();
		readonly Page m_oPage;

		public PageAnnotations (Page pPage) { m_oPage = pPage; }

		public int Count => m_oItems.Count;
		public Annotation this [int i] => m_oItems [i];
		public bool IsLoaded { get; private set; }

		/// <summary>The kind of annotation each type creates.</summary>
		static Annotation Create (AnnotationTypeEnu pType)
		{
			switch (pType) {
			case AnnotationTypeEnu.Line: case AnnotationTypeEnu.LeaderLine: case AnnotationTypeEnu.Arrow: case AnnotationTypeEnu.ArrowLine:
			case AnnotationTypeEnu.LengthMeasure: case AnnotationTypeEnu.AnnotationLine: case AnnotationTypeEnu.ANNOT_LINE:
				return new AnnotationLine (pType);
			case AnnotationTypeEnu.Ink: case AnnotationTypeEnu.AnnotationInk: case AnnotationTypeEnu.Pen:
				return new AnnotationInk { Type = pType };
			case AnnotationTypeEnu.Highlighter:
				return new AnnotationInk { Type = pType, BlendMode = Mirilix.Core.Utilities.Graphics.BlendModeEnum.Multiply };
			case AnnotationTypeEnu.FreeText: case AnnotationTypeEnu.PlainText: case AnnotationTypeEnu.Cloud9: case AnnotationTypeEnu.Textbox: case AnnotationTypeEnu.TextBox:
			case AnnotationTypeEnu.Typewriter: case AnnotationTypeEnu.Callout: case AnnotationTypeEnu.Note: case AnnotationTypeEnu.Flag:
				return new AnnotationFreeText (pType);
			case AnnotationTypeEnu.Text:
				return new AnnotationText ();
			case AnnotationTypeEnu.Stamp: case AnnotationTypeEnu.BRXStamp:
				return new AnnotationBRXStamp { Type = pType };
			case AnnotationTypeEnu.Polygon: case AnnotationTypeEnu.CloudPlus: case AnnotationTypeEnu.Cloud: case AnnotationTypeEnu.ANNOT_POLY:
				return new AnnotationPolygon (pType);
			case AnnotationTypeEnu.Polyline: case AnnotationTypeEnu.ANNOT_POLY_LINE:
				return new AnnotationPolyline (pType);
			case AnnotationTypeEnu.MeasureRadius: case AnnotationTypeEnu.RadiusMeasure:
				return new AnnotationMeasureRadius { Type = pType };
			case AnnotationTypeEnu.DiameterMeasure:
				return new AnnotationMeasureDiameter { Type = pType };
			case AnnotationTypeEnu.MeasureCount: case AnnotationTypeEnu.Count:
				return new AnnotationMeasureCount { Type = pType };
			case AnnotationTypeEnu.AreaMeasure: case AnnotationTypeEnu.AnnotationMeasureArea: case AnnotationTypeEnu.VolumeMeasure:
				return new AnnotationMeasureArea { Type = pType };
			case AnnotationTypeEnu.PerimeterMeasure: case AnnotationTypeEnu.MeasurePerimeter: case AnnotationTypeEnu.PolylineMeasure:
				return new AnnotationMeasurePerimeter { Type = pType };
			case AnnotationTypeEnu.AngleMeasure:
				return new AnnotationMeasureAngle { Type = pType };
			case AnnotationTypeEnu.Hyperlink: case AnnotationTypeEnu.HYPERLINK: case AnnotationTypeEnu.Link:
				return new AnnotationHyperlink { Type = pType };
			case AnnotationTypeEnu.Rectangle: case AnnotationTypeEnu.ANNOT_RECT:
				return new AnnotationSquare { Type = pType };
			case AnnotationTypeEnu.Circle: case AnnotationTypeEnu.Ellipse: case AnnotationTypeEnu.ANNOT_CIRCLE:
				return new AnnotationCircle { Type = pType };
			case AnnotationTypeEnu.Arc: case AnnotationTypeEnu.ANNOT_ARC:
				return new AnnotationArc { Type = pType };
			case AnnotationTypeEnu.FileAttachment: case AnnotationTypeEnu.AnnotationFileAttachment:
				return new AnnotationFileAttachment { Type = pType };
			case AnnotationTypeEnu.Image: case AnnotationTypeEnu.BBImage:
				return new AnnotationBBImage { Type = pType };
			case AnnotationTypeEnu.Caret:
				return new AnnotationCaret ();
			case AnnotationTypeEnu.Redact:
				return new AnnotationRedact ();
			case AnnotationTypeEnu.Highlight: case AnnotationTypeEnu.TextHighlight: case AnnotationTypeEnu.AnnotationTypeHighlight:
				return new AnnotationHighlight { Type = pType };
			case AnnotationTypeEnu.Underline: case AnnotationTypeEnu.TextUnderLine: case AnnotationTypeEnu.AnnotationTypeUnderline:
				return new AnnotationUnderline { Type = pType };
			case AnnotationTypeEnu.Squiggly: case AnnotationTypeEnu.TextSquiggly: case AnnotationTypeEnu.AnnotationTypeSquiggly:
				return new AnnotationUnderline { Type = pType, Mode = AnnotationUnderline.UnderlineModeEnum.Squiggly };
			case AnnotationTypeEnu.StrikeOut: case AnnotationTypeEnu.StrikeThru: case AnnotationTypeEnu.TextStrikeOut: case AnnotationTypeEnu.AnnotationTypeStrikeout:
				return new AnnotationStrikeOut { Type = pType };
			case AnnotationTypeEnu.Popup:
				return new AnnotationPopup ();
			default:
				return new AnnotationMarkup (pType);
			}
		}

		/// <summary>Creates an annotation of the type on this page and adds it; a markup is the user's, with its kind's
		/// subject. The before-add event is raised now; the added event once the caller has given the new annotation its
		/// shape (see Annotation.BeginAdd).</summary>
		public Annotation Add (AnnotationTypeEnu pType)
		{
			m_oPage?.Document?.Documents?.RaiseAnnotationBeforeAdd (m_oPage);
			var a = Create (pType);
			if (a is AnnotationMarkup markup) {
				markup.Author = AnnotationMarkup.UserName ();
				markup.SetSubject ();
			}
			Insert (a);
			a.BeginAdd ();
			return a;
		}

		public void Add (Annotation pAnnotation)
		{
			if (pAnnotation == null || m_oItems.Contains (pAnnotation))
				return;
			Insert (pAnnotation);
			m_oPage?.Document?.Documents?.RaiseAnnotationAdd (pAnnotation);
		}

		void Insert (Annotation pAnnotation)
		{
			pAnnotation.Page = m_oPage;
			// a reply put back (Undo) answers its markup again
			if (pAnnotation is AnnotationMarkup { InReplyTo: { } to } reply && Array.IndexOf (to.Replies, reply) < 0)
				to.AttachReply (reply);
			// A new markup goes on the document's markup layer (Layer > Make Markup Layer), if it has one.
			if (pAnnotation.OptionalContentGroup == null && m_oPage?.Document?.IsTemp == false)
				pAnnotation.OptionalContentGroup = m_oPage.Document.ActiveOCGroup;
			m_oItems.Add (pAnnotation);
		}

		/// <summary>Creates an annotation from its type name, or its class's full name, and data (as Annotation.GetData gives).</summary>
		public Annotation Add (string pType, string pData, bool pRebuild, bool pRaiseEvent)
		{
			Annotation a;
			if (Enum.TryParse (pType, true, out AnnotationTypeEnu type))
				a = Create (type);
			else {
				var t = AppDomain.CurrentDomain.GetAssemblies ().Select (x => x.GetType (pType ?? string.Empty)).FirstOrDefault (x => x != null);
				if (t == null || !typeof (Annotation).IsAssignableFrom (t) || t.IsAbstract)
					return null;
				a = (Annotation)Activator.CreateInstance (t);
			}
			// one added within a transaction (a batch of edits) is told of all the same, before the transaction ends
			pRaiseEvent |= m_oPage?.Document?.InTransaction == true;
			if (pRaiseEvent)
				m_oPage?.Document?.Documents?.RaiseAnnotationBeforeAdd (m_oPage);
			a.SetData (pData, pRebuild, false);
			a.Page = m_oPage;
			m_oItems.Add (a);
			if (pRaiseEvent)
				m_oPage?.Document?.Documents?.RaiseAnnotationAdd (a);
			return a;
		}

		/// <summary>An annotation made from its type name and data, on no page.</summary>
		internal static Annotation FromData (string pType, string pData)
		{
			if (!Enum.TryParse (pType, true, out AnnotationTypeEnu type))
				return null;
			var a = Create (type);
			a.SetData (pData, false, false);
			return a;
		}

		public bool Delete (Annotation pAnnotation)
		{
			if (!m_oItems.Contains (pAnnotation))
				return false;
			// one removed before its add was told of cancels the add; one deleted within a transaction (a batch of edits) is told
			// of before it goes too, as the engine does (undo and redo put their snapshot back outside one)
			bool cancel = pAnnotation.CancelAdd ();
			if (!cancel && m_oPage?.Document?.InTransaction == true)
				m_oPage.Document.Documents?.RaiseAnnotationBeforeDelete (pAnnotation);
			m_oItems.Remove (pAnnotation);
			// a markup's replies go with it; a reply leaves the replies of the markup it answers
			if (pAnnotation is AnnotationMarkup markup) {
				foreach (var reply in markup.Replies)
					Delete (reply);
				markup.InReplyTo?.DetachReply (markup);
			}
			if (cancel)
				m_oPage?.Document?.Documents?.RaiseAnnotationAddCancel (pAnnotation);
			else
				m_oPage?.Document?.Documents?.RaiseAnnotationDelete (pAnnotation);
			return true;
		}

		public bool Remove (Annotation pAnnotation) => Delete (pAnnotation);

		/// <summary>The annotations become the ones given, in their order; those that leave or come are announced.</summary>
		internal void Reset (IEnumerable<Annotation> pAnnotations)
		{
			var items = new List<Annotation> (pAnnotations);
			foreach (var a in m_oItems.Except (items).ToList ())
				Delete (a);
			foreach (var a in items.Except (m_oItems).ToList ())
				Add (a);
			m_oItems.Sort ((x, y) => items.IndexOf (x).CompareTo (items.IndexOf (y)));
		}
		public bool Contains (Annotation pAnnotation) => m_oItems.Contains (pAnnotation);
		public int IndexOf (Annotation pAnnotation) => m_oItems.IndexOf (pAnnotation);

		/// <summary>Annotations of the file cannot be read here; loading marks the list as loaded.</summary>
		public void Load (bool load, bool includeRemote) { IsLoaded = true; }

		public IEnumerable<Annotation> AnnotationsWithRemote => m_oItems;

		public IEnumerator<Annotation> GetEnumerator () => m_oItems.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}
}
