/*
 * Tracks a three-point arc drawn by successive presses on a document canvas. InputDown advances a
 * state machine from None through Point2 and Point3 to Complete, snapping each point in PDF space
 * and rejecting points that coincide with earlier ones. TryGetMetrics and Paint derive the circle
 * through the three points and its start and end angles, and the third press raises OnSelectArc
 * once metrics can be derived. Paint draws the markers, the radii and the arc in screen space.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.PDF.Util;
using Mirilix.PDF.Dependencies;
using Mirilix.Framework.Views;
using Mirilix.PDF.Annotations;
using Mirilix.Framework.Support.Annotations;
using Mirilix.PDF.XFA;
using Mirilix.Core.Utilities;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.Security;

namespace PlatformCommon
{
	public class ArcTracker
	{
		public delegate void ArcHandler(BBPointF pCenter, float pRadius, float pAngle1, float pAngle2);
		public enum ArcCreateStatus
		{
			None,
			Point2,
			Point3,
			Complete,
		}

		/// <summary>
		/// Largest radius, in PDF units, for which metrics are produced or an arc is painted.
		/// </summary>
		private const float ARC_LIMIT = 360f * 20f;
		private AInteractionBase m_oInteraction;
		/// <summary>
		/// When set, the tracker does not begin a new arc itself, so InputDown returns false in the
		/// None and Complete states.
		/// </summary>
		private bool m_bRequireAlt;
		private BBPointF m_oArcPoint1;
		private BBPointF m_oArcPoint2;
		private BBPointF m_oArcPoint3;
		private ArcCreateStatus m_eArcStatus = ArcCreateStatus.None;

		internal ArcTracker (AInteractionBase pInteraction, bool pRequireAlt)
		{
			m_oInteraction = pInteraction;
			m_bRequireAlt = pRequireAlt;
		}

		public event ArcHandler OnSelectArc;
		
		internal void Init ()
		{
			m_eArcStatus = ArcCreateStatus.None;
		}

		public ArcCreateStatus Status
		{
			get
			{
				return m_eArcStatus;
			}
		}
		public BBPointF Point1
		{
			get
			{
				return m_oArcPoint1;
			}
		}
		public BBPointF Point2
		{
			get
			{
				return m_oArcPoint2;
			}
		}
		public BBPointF Point3
		{
			get
			{
				return m_oArcPoint3;
			}
		}
		public bool InputDown (IDocumentCanvas pDocumentCanvas, BBPointF pTouchPoint, Annotation pAnnotation)
		{
			if (m_bRequireAlt)
			{
				if (m_eArcStatus == ArcCreateStatus.None || m_eArcStatus == ArcCreateStatus.Complete)
				{
					return false;
				}
			}
			
			switch (m_eArcStatus)
			{
			case ArcCreateStatus.None:
			case ArcCreateStatus.Complete:
				// The first press, or a press after a finished arc, starts over and clears the
				// third point.
				m_oArcPoint1 = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF(pTouchPoint), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, false);
				m_oArcPoint3 = BBPointF.Empty;
				m_eArcStatus = ArcCreateStatus.Point2;
				break;
			case ArcCreateStatus.Point2:
				BBPointF oPoint2 = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF (pTouchPoint), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, false);
				// A second point equal to the first is ignored and the state stays at Point2.
				if (!GraphicUtil.ComparePoints(m_oArcPoint1, oPoint2))
				{
					m_oArcPoint2 = oPoint2;
					// The third point starts equal to the second, so TryGetMetrics fails until a
					// distinct third point is set.
					m_oArcPoint3 = m_oArcPoint2;
					m_eArcStatus = ArcCreateStatus.Point3;
				}
				break;
			case ArcCreateStatus.Point3:
				BBPointF oPoint3 = AApplicationBase.Core.UnitsManager.GetSnapPointPDF(pDocumentCanvas, pDocumentCanvas.ScreenToPDF (pTouchPoint), m_oInteraction.SupportSnapToContent, m_oInteraction.SupportSnapToMarkup, false);
				// The third point must differ from both earlier points; otherwise the press is
				// ignored but the canvas still refreshes.
				if (!GraphicUtil.ComparePoints(m_oArcPoint1, oPoint3) && !GraphicUtil.ComparePoints(m_oArcPoint2, oPoint3))
				{
					m_oArcPoint3 = oPoint3;

					BBPointF oCenter;
					float fRadius, fAngle1, fAngle2;
					if (TryGetMetrics(out oCenter, out fRadius, out fAngle1, out fAngle2))
					{
						m_eArcStatus = ArcCreateStatus.Complete;
						if (OnSelectArc != null)
						{
							OnSelectArc(oCenter, fRadius, fAngle1, fAngle2);
						}
						// Completion returns without a refresh; OnSelectArc handlers receive the
						// center, radius and the two end angles in degrees.
						return true;
					}
				}
				break;
			default:
				break;
			}
			pDocumentCanvas.Refresh();
			return true;
		}
		/// <summary>
		/// Returns the circle through the three points, with the arc running from the first to the
		/// third point so that it passes through the second point.
		/// </summary>
		public bool TryGetMetrics(out BBPointF pCenter, out float pRadius, out float pAngle1, out float pAngle2)
		{
			switch (m_eArcStatus)
			{
			case ArcCreateStatus.Point3:
			case ArcCreateStatus.Complete:
				// Fails when the second and third points coincide or when ArcCenter cannot find a
				// center, and all outputs are then zeroed.
				if (!GraphicUtil.ComparePoints(m_oArcPoint2, m_oArcPoint3) && GraphicUtil.ArcCenter(m_oArcPoint1, m_oArcPoint2, m_oArcPoint3, out pCenter))
				{
					// CircleATan results are converted from radians to degrees.
					float fAngle1 = GraphicUtil.CircleATan(pCenter, m_oArcPoint1) * (float)(180.0 / Math.PI);
					float fAngle2 = GraphicUtil.CircleATan(pCenter, m_oArcPoint2) * (float)(180.0 / Math.PI);
					float fAngle3 = GraphicUtil.CircleATan(pCenter, m_oArcPoint3) * (float)(180.0 / Math.PI);
					pRadius = GraphicUtil.LineLength(m_oArcPoint1, pCenter);

					if (pRadius <= ARC_LIMIT)
					{
						// The end angles are swapped when the second point's angle is not inside
						// the range from the first to the third, which keeps the second point on
						// the arc.
						bool bDirection = IsAngleBetween(fAngle1, fAngle3, fAngle2);
						if (bDirection)
						{
							pAngle1 = fAngle1;
							pAngle2 = fAngle3;
						}
						else
						{
							pAngle1 = fAngle3;
							pAngle2 = fAngle1;
						}
												
						return true;
					}
				}
				break;
			default:
				break;
			}

			
			pCenter = BBPointF.Empty;
			pRadius = 0;
			pAngle1 = 0;
			pAngle2 = 0;
			return false;
		}

		/// <summary>
		/// Returns true when it drew something: one marker in Point2, and markers, radii and the
		/// arc in Point3 or Complete.
		/// </summary>
		public bool Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			BBColor oColor = BBColor.Blue;
			switch (m_eArcStatus)
			{
			case ArcCreateStatus.Point2:
				var p1 = m_oArcPoint1;

				pGraphics.StrokeColor = oColor;
				DrawPoint(pGraphics, pDocumentCanvas.PDFToScreen(p1));
				
				return true;
			case ArcCreateStatus.Point3:
			case ArcCreateStatus.Complete:
				var pC1 = m_oArcPoint1;
				var pC2 = m_oArcPoint2;
				var pC3 = m_oArcPoint3;
				var oCenter = new BBPointF();

				pGraphics.StrokeColor = oColor;
				DrawPoint(pGraphics, pDocumentCanvas.PDFToScreen(pC1));
				DrawPoint(pGraphics, pDocumentCanvas.PDFToScreen(pC2));

				if (GraphicUtil.ArcCenter(pC1, pC2, pC3, out oCenter))
				{
					float fSign, fRadius;

					fRadius = GraphicUtil.LineLength(pC1, oCenter);

					if (fRadius <= ARC_LIMIT)
					{
						float fAngle1 = GraphicUtil.CircleATan(oCenter, pC1) * (float)(180.0 / Math.PI);
						float fAngle2 = GraphicUtil.CircleATan(oCenter, pC2) * (float)(180.0 / Math.PI);
						float fAngle3 = GraphicUtil.CircleATan(oCenter, pC3) * (float)(180.0 / Math.PI);

						bool bDirection = IsAngleBetween(fAngle1, fAngle3, fAngle2);

						BBPointF oPdfCenter = pDocumentCanvas.PDFToScreen(oCenter);
						BBPointF oPdfP1 = pDocumentCanvas.PDFToScreen(pC1);
						BBPointF oPdfP3 = pDocumentCanvas.PDFToScreen(pC3);
						float fPdfRadius = GraphicUtil.LineLength(oPdfP1, oPdfCenter);

						pGraphics.DrawLine(oPdfCenter, oPdfP1);
						pGraphics.DrawLine(oPdfCenter, oPdfP3);

						// Computes the sweep as the span from the first to the third angle going
						// through the second point.
						float fSweep = fAngle1;
						if (bDirection)
						{
							if (fAngle3 > fAngle1)
							{
								fSign = fAngle3 - fAngle1;
							}
							else
							{
								// Example: angle 1 of 350 and angle 3 of 20 in the wrapping
								// direction give 360 - 350 + 20 = 30 degrees.
								fSign = 360 - fAngle1 + fAngle3;
							}
						}
						else
						{
							if (fAngle3 < fAngle1)
							{
								fSign = fAngle3 - fAngle1;
							}
							else
							{
								fSign = -(360 - fAngle3) - fAngle1;
							}
						}

						// The start angle is measured from the active page's rotation, and the
						// sweep is negated before drawing.
						fSweep = AApplicationBase.Core.ActiveDocumentContext.ActivePage.Rotate - fSweep;
						fSign = -fSign;

						pGraphics.DrawArc(new BBRectangleF(oPdfCenter.X - fPdfRadius, oPdfCenter.Y - fPdfRadius, fPdfRadius * 2f, fPdfRadius * 2f),
						                  fSweep, fSign);
					}
				}

				return true;
			default:
				break;
			}

			return false;
		}

		/// <summary>
		/// Draws a 6-pixel X centered on the point.
		/// </summary>
		private void DrawPoint(APDFGraphics pGraphics, BBPointF pPoint)
		{
			pGraphics.DrawLine(pPoint.X - 3f, pPoint.Y - 3f, pPoint.X + 3f, pPoint.Y + 3f);
			pGraphics.DrawLine(pPoint.X - 3f, pPoint.Y + 3f, pPoint.X + 3f, pPoint.Y - 3f);
		}
		private BBRectangleF GetArcInvalidateRect()
		{
			var oCanvas = AApplicationBase.Core.ActiveDocumentContext.DocumentCanvas;
			
			BBPointF oCenter;
			if (GraphicUtil.ArcCenter(m_oArcPoint1, m_oArcPoint2, m_oArcPoint3, out oCenter))
			{
				BBPointF oPdfCenter = oCanvas.PDFToScreen(oCenter);
				BBPointF oPdfP1 = oCanvas.PDFToScreen(m_oArcPoint1);
				float fRadius = GraphicUtil.LineLength(oPdfP1, oPdfCenter);

				// Bounding square of the circle in screen space, grown by 8 pixels per side.
				var oRect = new BBRectangleF(oPdfCenter.X - fRadius, oPdfCenter.Y - fRadius, fRadius * 2f, fRadius * 2f);
				oRect.Inflate(8, 8);
				return oRect;
			}

			return BBRectangleF.Empty;
		}

		/// <summary>
		/// Checks whether the test angle lies in the range going up from the first angle to the
		/// second, wrapping past 360 when the first is larger; e.g. first 300, second 30 and test
		/// 350 gives true.
		/// </summary>
		private bool IsAngleBetween(float pAngle1, float pAngle2, float pTestAngle)
		{
			if (pAngle1 > pAngle2)
			{
				return pTestAngle >= pAngle1 || pTestAngle <= pAngle2;
			}
			else
			{
				return pTestAngle >= pAngle1 && pTestAngle <= pAngle2;
			}
		}
	}

}
