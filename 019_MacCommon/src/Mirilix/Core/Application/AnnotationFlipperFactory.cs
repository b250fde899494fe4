using System.Collections.Generic;
using System.Linq;
using Mirilix.Apple.Resources;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.Annotations.AnnotationMarkup;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Gives the flipper that mirrors the markups selected in a document.
	/// </summary>
	public class AnnotationFlipperFactory
	{
		public AnnotationFlipper CreateFlipper(IDocumentContextCore pDocumentContext, IBatchAnnotationManager pBatchAnnotationManager, MirrorModeEnum pMirrorMode)
		{
			return new AnnotationFlipper(pDocumentContext, pBatchAnnotationManager, pMirrorMode);
		}
	}

	/// <summary>
	/// Mirrors the selected markups across the centre line of the box around them all, as one
	/// undoable change: Horizontal swaps left and right, Vertical top and bottom. A markup made of
	/// points, or a line, has its points mirrored; any other markup is moved to its mirrored place.
	/// Locked and read-only markups stay as they are.
	/// </summary>
	public class AnnotationFlipper
	{
		private readonly IDocumentContextCore m_oDocumentContext;
		private readonly IBatchAnnotationManager m_oBatchAnnotationManager;
		private readonly MirrorModeEnum m_eMirrorMode;

		public AnnotationFlipper(IDocumentContextCore pDocumentContext, IBatchAnnotationManager pBatchAnnotationManager, MirrorModeEnum pMirrorMode)
		{
			m_oDocumentContext = pDocumentContext;
			m_oBatchAnnotationManager = pBatchAnnotationManager;
			m_eMirrorMode = pMirrorMode;
		}

		public void Mirror()
		{
			if (m_oDocumentContext == null || m_oDocumentContext.ActiveAnnotations == null)
				return;

			List<Annotation> lAnnotations = m_oDocumentContext.ActiveAnnotations.Where(a => a != null && !a.Locked && !a.ReadOnly).ToList();
			if (lAnnotations.Count == 0)
				return;

			BBPointF lCentre = Annotation.FindBoundingBoxControlPoints(lAnnotations).CenterPoint;
			bool lHorizontal = m_eMirrorMode == MirrorModeEnum.Horizontal;
			// x' = 2cx - x (or y' = 2cy - y): a reflection across the centre line.
			BBMatrix lMirror = lHorizontal ? new BBMatrix(-1f, 0f, 0f, 1f, 2f * lCentre.X, 0f) : new BBMatrix(1f, 0f, 0f, -1f, 0f, 2f * lCentre.Y);
			Document lDoc = m_oDocumentContext.Document;

			m_oBatchAnnotationManager.Begin(lDoc, lHorizontal ? Resources.StrFlipHorizontal : Resources.StrFlipVertical);
			try
			{
				foreach (Annotation lAnnotation in lAnnotations)
				{
					lAnnotation.Edit();
					AnnotationPolyBase lPoly = lAnnotation as AnnotationPolyBase;
					AnnotationLine lLine = lAnnotation as AnnotationLine;
					if (lPoly != null && lPoly.Points.Count > 0)
					{
						foreach (PolyPointItem lPoint in lPoly.Points)
							lPoint.Transform(lMirror);
					}
					else if (lLine != null)
					{
						lLine.StartPoint = lMirror.TransformPoint(lLine.StartPoint);
						lLine.EndPoint = lMirror.TransformPoint(lLine.EndPoint);
					}
					else
					{
						BBPointF lOld = lAnnotation.Rect.CenterPoint;
						BBPointF lNew = lMirror.TransformPoint(lOld);
						lAnnotation.Offset(lNew.X - lOld.X, lNew.Y - lOld.Y);
					}
					lAnnotation.Rebuild();
				}
				m_oBatchAnnotationManager.End(lDoc);
			}
			catch
			{
				// A failed flip cancels the batch's transaction.
				m_oBatchAnnotationManager.Cancel(lDoc);
				throw;
			}
		}
	}
}
