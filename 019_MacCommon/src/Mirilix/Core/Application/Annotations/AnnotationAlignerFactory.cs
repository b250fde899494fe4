using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Annotations;

namespace Mirilix.Core.Application.Annotations
{
	/// <summary>
	/// Gives the aligner that does one kind of alignment.
	/// </summary>
	public class AnnotationAlignerFactory
	{
		public AAnnotationAligner Create(AnnotationAlignmentEnu pAlignment)
		{
			switch (pAlignment)
			{
				case AnnotationAlignmentEnu.Width:
				case AnnotationAlignmentEnu.Height:
				case AnnotationAlignmentEnu.Size:
					return new AnnotationSizeAligner(pAlignment);
				case AnnotationAlignmentEnu.DistributeHorizontally:
				case AnnotationAlignmentEnu.DistributeVertically:
					return new AnnotationDistributor(pAlignment == AnnotationAlignmentEnu.DistributeHorizontally);
				case AnnotationAlignmentEnu.CenterInPage:
					return new AnnotationPageCenterer();
				default:
					return new AnnotationEdgeAligner(pAlignment);
			}
		}
	}

	/// <summary>
	/// Moves or resizes markups; pPrimary is the markup the others are sized after.
	/// </summary>
	public abstract class AAnnotationAligner
	{
		public abstract void Align(IList<Annotation> pAnnotations, Annotation pPrimary);

		protected static void MoveBy(Annotation pAnnotation, float pDx, float pDy)
		{
			if (pDx != 0f || pDy != 0f)
				pAnnotation.Offset(pDx, pDy);
		}
	}

	/// <summary>
	/// Lines the markups up on an edge or centre line of the box around them all.
	/// </summary>
	public class AnnotationEdgeAligner : AAnnotationAligner
	{
		private readonly AnnotationAlignmentEnu m_eAlignment;

		public AnnotationEdgeAligner(AnnotationAlignmentEnu pAlignment)
		{
			m_eAlignment = pAlignment;
		}

		public override void Align(IList<Annotation> pAnnotations, Annotation pPrimary)
		{
			BBRectangleF lBounds = Annotation.FindBoundingBoxControlPoints(pAnnotations);
			foreach (Annotation lAnnotation in pAnnotations)
			{
				BBRectangleF lRect = lAnnotation.Rect;
				switch (m_eAlignment)
				{
					case AnnotationAlignmentEnu.Left: MoveBy(lAnnotation, lBounds.Left - lRect.Left, 0f); break;
					case AnnotationAlignmentEnu.Right: MoveBy(lAnnotation, lBounds.Right - lRect.Right, 0f); break;
					case AnnotationAlignmentEnu.Center: MoveBy(lAnnotation, lBounds.CenterPoint.X - lRect.CenterPoint.X, 0f); break;
					case AnnotationAlignmentEnu.Top: MoveBy(lAnnotation, 0f, lBounds.Top - lRect.Top); break;
					case AnnotationAlignmentEnu.Bottom: MoveBy(lAnnotation, 0f, lBounds.Bottom - lRect.Bottom); break;
					case AnnotationAlignmentEnu.Middle: MoveBy(lAnnotation, 0f, lBounds.CenterPoint.Y - lRect.CenterPoint.Y); break;
				}
			}
		}
	}

	/// <summary>
	/// Gives every markup the primary markup's width, height or both; each keeps its top left corner.
	/// </summary>
	public class AnnotationSizeAligner : AAnnotationAligner
	{
		private readonly AnnotationAlignmentEnu m_eAlignment;

		public AnnotationSizeAligner(AnnotationAlignmentEnu pAlignment)
		{
			m_eAlignment = pAlignment;
		}

		public override void Align(IList<Annotation> pAnnotations, Annotation pPrimary)
		{
			BBRectangleF lReference = pPrimary.Rect;
			bool lWidth = m_eAlignment != AnnotationAlignmentEnu.Height;
			bool lHeight = m_eAlignment != AnnotationAlignmentEnu.Width;
			foreach (Annotation lAnnotation in pAnnotations.Where(a => a != pPrimary))
			{
				BBRectangleF lRect = lAnnotation.Rect;
				lAnnotation.Rect = new BBRectangleF(lRect.X, lRect.Y, lWidth ? lReference.Width : lRect.Width, lHeight ? lReference.Height : lRect.Height);
			}
		}
	}

	/// <summary>
	/// Spreads the markups so their centres are evenly spaced; the two outermost stay where they are.
	/// </summary>
	public class AnnotationDistributor : AAnnotationAligner
	{
		private readonly bool m_bHorizontal;

		public AnnotationDistributor(bool pHorizontal)
		{
			m_bHorizontal = pHorizontal;
		}

		public override void Align(IList<Annotation> pAnnotations, Annotation pPrimary)
		{
			Func<Annotation, float> lCentre = a => m_bHorizontal ? a.Rect.CenterPoint.X : a.Rect.CenterPoint.Y;
			List<Annotation> lSorted = pAnnotations.OrderBy(lCentre).ToList();
			if (lSorted.Count < 3)
				return;

			float lFirst = lCentre(lSorted[0]);
			float lStep = (lCentre(lSorted[lSorted.Count - 1]) - lFirst) / (lSorted.Count - 1);
			for (int i = 1; i < lSorted.Count - 1; i++)
			{
				float lDelta = lFirst + lStep * i - lCentre(lSorted[i]);
				MoveBy(lSorted[i], m_bHorizontal ? lDelta : 0f, m_bHorizontal ? 0f : lDelta);
			}
		}
	}

	/// <summary>
	/// Moves the markups together so the box around them is centred on their page.
	/// </summary>
	public class AnnotationPageCenterer : AAnnotationAligner
	{
		public override void Align(IList<Annotation> pAnnotations, Annotation pPrimary)
		{
			Mirilix.PDF.Page lPage = pPrimary.Page;
			if (lPage == null)
				return;

			BBRectangleF lBounds = Annotation.FindBoundingBoxControlPoints(pAnnotations);
			BBPointF lPageCentre = lPage.CropBox.CenterPoint;
			float lDx = lPageCentre.X - lBounds.CenterPoint.X;
			float lDy = lPageCentre.Y - lBounds.CenterPoint.Y;
			foreach (Annotation lAnnotation in pAnnotations)
				MoveBy(lAnnotation, lDx, lDy);
		}
	}
}
