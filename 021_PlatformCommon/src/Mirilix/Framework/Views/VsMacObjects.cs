/*
 * Turns PDF destination kinds into handlers that move a document view, and defines two small
 * view-side holders. FromDestinationType picks a handler subclass for the destination type, and
 * that handler's GoToDestination reads the destination's page and Params to set the scale, fit
 * mode and page position on the context. PagePosition records a page index with the scale it was
 * captured at, taken either from a live context or from a pipe-separated string, and rescales a
 * stored zoom when the stored base scale differs from the current one. SelectedInGroupAnnotations
 * is a list of annotation nodes that can be searched by node or by annotation.
 */
using System;
using System.Collections.Generic;
using Foundation;
using Mirilix.Framework;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Actions;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Util;

namespace Mirilix.Framework.Views
{
    /// <summary>
    /// Base for the destination handlers; the subclasses shown hold no fields of their own.
    /// </summary>
    public abstract class ADocumentDestination
    {
        #region Public Methods

        /// <summary>
        /// Types other than Xyz, FitH, Fit and FitRect get a NullDestination, whose GoToDestination
        /// does nothing.
        /// </summary>
        public static ADocumentDestination FromDestinationType(Mirilix.PDF.Actions.Destination.DestinationTypeEnu pDestinationType)
        {
            if (pDestinationType == Mirilix.PDF.Actions.Destination.DestinationTypeEnu.Xyz)
                return new DestinationXYZ();

            if (pDestinationType == Mirilix.PDF.Actions.Destination.DestinationTypeEnu.FitH)
                return new DestinationFitH();

            if (pDestinationType == Mirilix.PDF.Actions.Destination.DestinationTypeEnu.Fit)
                return new DestinationFit();

            else if (pDestinationType == Mirilix.PDF.Actions.Destination.DestinationTypeEnu.FitRect)
                return new DestinationFitR();

            else
                return new NullDestination();
        }

        /// <summary>
        /// GoToDestination
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pDestination"></param>
        public abstract void GoToDestination(IDocumentContext pContext, Mirilix.PDF.Actions.Destination pDestination);

        #endregion
    }

    /// <summary>
    /// NullDestination
    /// </summary>
    public class NullDestination : ADocumentDestination
    {
        #region Constructor

        public NullDestination() : base()
        {
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// GoToDestination
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pDestination"></param>
        public override void GoToDestination(IDocumentContext pContext, Mirilix.PDF.Actions.Destination pDestination)
        {
        }

        #endregion
    }

    /// <summary>
    /// DestinationXYZ
    /// </summary>
    public class DestinationXYZ : ADocumentDestination
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DestinationXYZ() : base()
        {
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// GoToDestination
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pDestination"></param>
        public override void GoToDestination(IDocumentContext pContext, Mirilix.PDF.Actions.Destination pDestination)
        {
            // Params[0] and Params[1] are the target point and Params[2] is the zoom, so at least
            // three values are needed. A zoom of 0 or less keeps the current scale, but the value
            // is still passed on to SetPage.
            float sZoom = pDestination.Params[2];

			if (sZoom > 0)
			{
                pContext.SetScale(sZoom, ZoomFitEnu.Off, false);
			}

            pContext.SetPage(pDestination.Page.Index, new BBPointF(pDestination.Params[0], pDestination.Params[1]), true, sZoom,false);
        }

        #endregion
    }

    /// <summary>
    /// DestinationFitH
    /// </summary>
    public class DestinationFitH : ADocumentDestination
    {
        #region Constructor

        public DestinationFitH() : base()
        {
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// GoToDestination
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pDestination"></param>
        public override void GoToDestination(IDocumentContext pContext, Mirilix.PDF.Actions.Destination pDestination)
        {
            bool bapplyYTop = false;
            // Fit-width mode is set at the current scale before the page changes.
            pContext.SetScale(pContext.Scale, ZoomFitEnu.Width, false);

            if (pDestination.Params != null && pDestination.Params.Length > 0)
            {
                //top = -32768 means keep top offset and just fit width
                bapplyYTop = (!BBMath.Equals(pDestination.Params[0], -32768));
            }

            // Missing or empty Params leave bapplyYTop false, so the view takes the plain
            // fit-width branch.
            if (bapplyYTop)
            {
                pContext.SetPage(pDestination.Page.Index, new BBPointF(0, pDestination.Params[0]), true, -1, true);
            }
            else
            {
                pContext.SetPage(pDestination.Page.Index, false);

                pContext.ZoomFit(ZoomFitEnu.Width);
            }
        }

        #endregion
    }

    /// <summary>
    /// DestinationFit
    /// </summary>
    public class DestinationFit : ADocumentDestination
    {
        #region Constructor

        public DestinationFit() : base()
        {
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// GoToDestination
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pDestination"></param>
        public override void GoToDestination(IDocumentContext pContext, Mirilix.PDF.Actions.Destination pDestination)
        {
            // The view is jumped to the page origin with fit mode Page and a zoom of -1.
            pContext.SetScale(pContext.Scale, ZoomFitEnu.Page, false);
            pContext.SetPage(pDestination.Page.Index, new BBPointF(0, 0), true, -1, true);
        }

        #endregion
    }

    /// <summary>
    /// DestinationFitR
    /// </summary>
    public class DestinationFitR : ADocumentDestination
    {
        #region Constructor

        public DestinationFitR() : base()
        {
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// GoToDestination
        /// </summary>
        /// <param name="pContext"></param>
        /// <param name="pDestination"></param>
        public override void GoToDestination(IDocumentContext pContext, Mirilix.PDF.Actions.Destination pDestination)
        {
            // Params are read as left, bottom, right, top, so four values are needed. Example:
            // (100, 200, 300, 500) gives a rectangle at (100, 200) that is 200 wide and 300 high;
            // it is converted to screen space and the view zooms to it.
            pContext.SetPage(pDestination.Page.Index, false);

            float[] pParams = pDestination.Params;

            BBRectangleF sRect = new BBRectangleF(pParams[0], pParams[1], pParams[2] - pParams[0], pParams[3] - pParams[1]);
            BBRectangleF sResult = pContext.DocumentCanvas.PDFToScreen(sRect);
            pContext.ZoomToRectangle(sResult);
        }

        #endregion
    }
}

namespace Mirilix.GUI.Framework
{
	/// <summary>
	/// Page index plus the page scale and base scale it was captured with.
	/// </summary>
	public class PagePosition
	{
		private IDocumentContext m_oContext;
		private int m_iPageIndex;
		private float m_fPagescale;
		private float m_fBaseScale;

		/// <summary>
		/// Uses the context's active page. The context is read before chaining, so it can't be null
		/// here.
		/// </summary>
		public PagePosition(IDocumentContext pDocumentContext) : this(pDocumentContext, pDocumentContext.ActivePageIndex)
		{
		}

		/// <summary>
		/// Chains to the index constructor with -1, then overrides values from the string. Only 7,
		/// 9 or 10 fields are accepted: field 0 is the page index, field 3 the scale and field 9
		/// the stored base scale. Other fields are not read here.
		/// </summary>
		public PagePosition(IDocumentContext pDocumentContext, string pFromString) : this(pDocumentContext, -1)
		{
			m_fBaseScale = Redline.BaseScaleX;

			bool bIndexSet = false;
			string[] values = pFromString.Split('|');
			if (values.Length == 7 || values.Length == 9 || values.Length == 10)
			{
				bIndexSet = int.TryParse(values[0], out m_iPageIndex);
				float fStoredScale = 0;
				// If parsing fails, the scale is left at 0, because TryParse sets its out value
				// even on failure.
				float.TryParse(values[3], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out m_fPagescale);
				if (values.Length == 10)
				{
					if (float.TryParse(values[9], System.Globalization.NumberStyles.Float, PDFUtil.NFI, out fStoredScale))
					{
						m_fBaseScale = fStoredScale;
						// restored session may have a lesser or greater base scale that current
						if (!BBMath.Equals(m_fBaseScale, Redline.BaseScaleX))
						{
							// Example: a stored scale of 2 saved under base scale 1.5, with a
							// current base scale of 1, becomes 3.
							m_fPagescale *= m_fBaseScale / Redline.BaseScaleX;		
						}
					}
				}
			}
			// A failed or missing index falls back to the active page. Without a context it stays
			// 0 after a failed parse, or -1 when the field count didn't match.
			if (!bIndexSet && pDocumentContext != null)
			{
				m_iPageIndex = pDocumentContext.ActivePageIndex;
			}
		}

		public PagePosition(IDocumentContext pDocumentContext, int pPageIndex)
		{
			m_oContext = pDocumentContext;
			m_iPageIndex = pPageIndex;
			// Without a context the scale defaults to 1.
			if (m_oContext != null)
			{
				m_fPagescale = m_oContext.Scale;
				m_fBaseScale = Redline.BaseScaleX;
			}
			else
			{
				m_fPagescale = 1;
				m_fBaseScale = Redline.BaseScaleX;
			}
		}

		#region Public Properties

		/// <summary>
		/// PageIndex
		/// </summary>
		public int PageIndex
		{
			get { return m_iPageIndex; }
		}

		public IDocumentContext DocumentContext
		{
			get { return m_oContext; }
		}
		#endregion
	}
}

namespace Mirilix.Framework.Views
{
    /// <summary>
    /// SelectedInGroupAnnotations
    /// </summary>
    public class SelectedInGroupAnnotations : IEnumerable<IAnnotationNode>
    {
        #region Fields

        private List<IAnnotationNode> m_oAnnotations;

        #endregion

        #region Constructor

        public SelectedInGroupAnnotations()
        {
            m_oAnnotations = new List<IAnnotationNode>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get the first annotation. Mimic single select on annot properties dialog
        /// Useful in copy/cut/paste
        /// </summary>
        public Mirilix.PDF.Annotations.Annotation FirstAnnotation
        {
            get
            {
                List<Mirilix.PDF.Annotations.Annotation> sAnots = ToAnnotList();
                // Nodes with a null annotation are skipped, so this returns the first node that
                // has one; the whole list is built just to read that entry.
                return IsEmpty || sAnots.Count == 0 ? null : sAnots[0];
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Duplicates are allowed, and Remove drops only the first match.
        /// </summary>
        public void Add(IAnnotationNode pAnnotation)
        {
            m_oAnnotations.Add(pAnnotation);
        }

        public void Clear()
        {
            m_oAnnotations.Clear();
        }

        public bool Contains(IAnnotationNode pAnnotation)
        {
            return m_oAnnotations.Contains(pAnnotation);
        }

        /// <summary>
        /// Matches each node's annotation with ==, so a node can be found when the caller holds
        /// only the annotation.
        /// </summary>
        public bool Contains(Mirilix.PDF.Annotations.Annotation pAnnotation)
        {
            foreach (IAnnotationNode x in m_oAnnotations)
            {
                if (x.Annotation == pAnnotation)
                {
                    return true;
                }
            }
            return false;
        }

        public void Remove(IAnnotationNode pAnnotation)
        {
            m_oAnnotations.Remove(pAnnotation);
        }

        #endregion

        #region Public Properties

        public bool IsEmpty
        {
            get { return (m_oAnnotations.Count == 0); }
        }

        #endregion Public Properties

        #region Public Methods

        public List<Mirilix.PDF.Annotations.Annotation> ToAnnotList()
        {
            List<Mirilix.PDF.Annotations.Annotation> sResult = new List<Mirilix.PDF.Annotations.Annotation>();
            foreach (IAnnotationNode node in m_oAnnotations)
            {
                if (node.Annotation != null)
                    sResult.Add(node.Annotation);
            }
            return sResult;
        }

        public void SetAnnotationNodes(List<IAnnotationNode> pAnnotations)
        {
            // Copies the given list, so later changes to the caller's list don't alter this set.
            m_oAnnotations = new List<IAnnotationNode>(pAnnotations);
        }

        #endregion

        #region IEnumerable<IAnnotationNode> Members

        public IEnumerator<IAnnotationNode> GetEnumerator()
        {
            // Enumerates the live list, so calling Add, Remove or Clear during enumeration makes
            // the enumerator throw.
            return m_oAnnotations.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_oAnnotations.GetEnumerator();
        }

        #endregion IEnumerable Members
    }
}
