/*
 * Runs a command in fixed steps: it filters the selection, opens a batch on the document, calls
 * Edit on each markup, hands the list and primary to the aligner the factory picks, then rebuilds
 * each markup and ends the batch. Edit must come before the aligner moves anything and Rebuild
 * after, all between Begin and End. Any exception cancels the batch and is swallowed, not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Apple.Resources;
using Mirilix.Common.Utilities.Dependencies;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;

namespace Mirilix.Core.Application.Annotations
{
	/// <summary>
	/// Aligns the markups selected in a document as one undoable change. Locked and read-only
	/// markups are left where they are; the primary markup is the document's active annotation
	/// (the first selected when that is not among them).
	/// </summary>
	public class AnnotationAlignmentApplier
	{
		private readonly IDocumentContextCore m_oDocumentContext;
		private readonly IBatchAnnotationManager m_oBatchAnnotationManager;
		/// <summary>
		/// May be null; a failure is then swallowed without being reported.
		/// </summary>
		private readonly IAnalytics m_oAnalytics;
		private readonly AnnotationAlignerFactory m_oAlignerFactory;

		public AnnotationAlignmentApplier(IDocumentContextCore pDocumentContext, IBatchAnnotationManager pBatchAnnotationManager, IAnalytics pAnalytics, AnnotationAlignerFactory pAlignerFactory)
		{
			m_oDocumentContext = pDocumentContext;
			m_oBatchAnnotationManager = pBatchAnnotationManager;
			m_oAnalytics = pAnalytics;
			m_oAlignerFactory = pAlignerFactory;
		}

		public void Align(AnnotationAlignmentEnu pAlignment)
		{
			// With no context or no selection, nothing happens and no batch is opened.
			if (m_oDocumentContext == null || m_oDocumentContext.ActiveAnnotations == null)
				return;

			// Null entries are dropped too, and an empty result returns before Begin.
			List<Annotation> lAnnotations = m_oDocumentContext.ActiveAnnotations.Where(a => a != null && !a.Locked && !a.ReadOnly).ToList();
			if (lAnnotations.Count == 0)
				return;

			// If the active markup was locked it was filtered out, so the first editable markup in
			// selection order becomes primary; a Size command copies its width and height to the
			// rest.
			Annotation lPrimary = lAnnotations.Contains(m_oDocumentContext.ActiveAnnotation) ? m_oDocumentContext.ActiveAnnotation : lAnnotations[0];
			Document lDoc = m_oDocumentContext.Document;

			m_oBatchAnnotationManager.Begin(lDoc, GetTransactionText(pAlignment));
			try
			{
				foreach (Annotation lAnnotation in lAnnotations)
					lAnnotation.Edit();

				// The factory creates a new aligner on each call; CenterInPage moves nothing when
				// the primary markup has no page.
				m_oAlignerFactory.Create(pAlignment).Align(lAnnotations, lPrimary);

				foreach (Annotation lAnnotation in lAnnotations)
					lAnnotation.Rebuild();

				m_oBatchAnnotationManager.End(lDoc);
			}
			catch (Exception ex)
			{
				// A failed alignment cancels the batch's transaction and is reported.
				m_oBatchAnnotationManager.Cancel(lDoc);
				if (m_oAnalytics != null)
					m_oAnalytics.ExceptionTrack(nameof(AnnotationAlignmentApplier), nameof(Align), ex);
			}
		}

		/// <summary>
		/// The undo step is named after the command that aligned.
		/// </summary>
		private static string GetTransactionText(AnnotationAlignmentEnu pAlignment)
		{
			switch (pAlignment)
			{
				case AnnotationAlignmentEnu.Left: return Resources.StrAlignLeft;
				case AnnotationAlignmentEnu.Center: return Resources.StrAlignCenter;
				case AnnotationAlignmentEnu.Right: return Resources.StrAlignRight;
				case AnnotationAlignmentEnu.Top: return Resources.StrAlignTop;
				case AnnotationAlignmentEnu.Middle: return Resources.StrAlignMiddle;
				case AnnotationAlignmentEnu.Bottom: return Resources.StrAlignBottom;
				case AnnotationAlignmentEnu.Width: return Resources.StrAlignWidth;
				case AnnotationAlignmentEnu.Height: return Resources.StrAlignHeight;
				case AnnotationAlignmentEnu.Size: return Resources.StrAlignSize;
				case AnnotationAlignmentEnu.DistributeHorizontally: return Resources.StrDistributeHorizontally;
				case AnnotationAlignmentEnu.DistributeVertically: return Resources.StrDistributeVertically;
				// CenterInPage and any value not named above get this label.
				default: return Resources.StrCenterInDocument;
			}
		}
	}
}
