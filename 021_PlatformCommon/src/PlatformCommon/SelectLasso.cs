using System.Collections.Generic;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using static Mirilix.PDF.Adapter.Adapters;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework.Dependencies;
using Mirilix.PDF.Annotations.Markups;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Search.TextSearch.WordData;
using TelbeNix.Mac;
using Mirilix.Apple.PDF;
using Mirilix.PDF.Security;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.PDF.Dependencies;
using Mirilix.PDF.Reactor;
using Mirilix.PDF.Reactor.ViewModel;
using Mirilix.PDF.Reactor.Helper;
using ValviDor.ViewModel.Core;
using Mirilix.PDF.Security.EncryptionDictionary;
using Mirilix.Framework.Views;
using Mirilix.Apple;
using Mirilix.PDF.PDFGraphics.Rendering;
using CoreGraphics;
using Foundation;

#if __IOS__ || __TVOS__ || __WATCHOS__

using UIKit;
using UniformTypeIdentifiers;
#else

using AppKit;
using UniformTypeIdentifiers;
#endif


namespace PlatformCommon {
	public class SelectLasso : AInteractionBase
	{
		#region members

		List<BBPointF> m_oPoints;

		IPDFGraphicsPath m_oPath;
		PDFGraphicsPathCG m_oPdfPath;

		BBPointF m_oStartPoint;
		BBPointF m_oCurrentPoint;
		BBPointF m_oLastPoint;

		ISelectLassoPolicy m_oPolicy;

		BBPointF m_oLastOffset;
		#endregion

		#region constructors, etc...

		public SelectLasso(string pKey): base(pKey)
		{
			Mirilix.Framework.Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;

			AApplicationBase.Core.InputManagerInterface.OnBeforeInteractionModeSwitch += m_oRedline_OnBeforeInteractionModeSwitch;
		}

		#endregion

		#region AInteractionBase

		public override ICursor Cursor
		{
			get { return GetCursor(CursorEnum.Crosshair); }
		}

		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			return true;
		}

		void m_oRedline_OnBeforeInteractionModeSwitch(string pOldInteractionMode, string pNewInteractionMode)
		{
			// No action needed
		}
		void Documents_OnAnnotationUpdate(Annotation pAnnotation)
		{
		}

		public override void Init()
		{
			m_oPoints = new List<BBPointF>();

			DocumentCanvas.DisableScrolling();
		}

		public override void Reset()
		{
			BBRectangleF rRectangle = BBRectangleF.Empty;

			if (m_oPath != null)
			{
				rRectangle = m_oPath.GetBounds();
			}

			m_oPath = null;
			m_oPdfPath = null;

			m_oPoints.Clear();
			m_oStartPoint = BBPointF.Empty;
			m_oCurrentPoint = BBPointF.Empty;
			m_oLastPoint = BBPointF.Empty;

			if (rRectangle != BBRectangleF.Empty)
			{
				PlatformPolicy.RefreshRect(rRectangle);
			}

			base.Reset();
		}

		#endregion

		public override bool AllowAnnotationSelection
		{
			get{ return false; }
		}

		#region Input

		public override void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation)
		{
			InputDown(e, pAnnotation);
		}

		public override void MouseDownLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			InputDown(e, pAnnotation);
		}

		void InputDown(BBMouseEventArgs e, Annotation pAnnotation)
		{
			BBPointF oPoint = e.Location;
			m_oPoints.Add(oPoint);

			m_oStartPoint = oPoint;
			m_oLastPoint = oPoint;
			m_oCurrentPoint = oPoint;
			m_oLastOffset = DocumentCanvas.DocumentContext.ScreenOffset;

			if (m_oPath == null)
			{
				m_oPath = new PDFGraphicsPathCG();
				m_oPdfPath = new PDFGraphicsPathCG();
			}
		}

		public override void HandlePan(BBMouseEventArgs e, BBPointF pTranslation, Annotation pAnn)
		{
			Drag(e);
		}

		public override void MouseDragged(BBMouseEventArgs e, Annotation pAnnotation)
		{
			Drag(e);
		}

		void Drag(BBMouseEventArgs e)
		{
			BBPointF oPoint = e.Location;
			m_oCurrentPoint = oPoint;
			m_oPoints.Add(oPoint);

			if (m_oPath == null)
			{
				m_oPath = new PDFGraphicsPathCG();
				m_oPdfPath = new PDFGraphicsPathCG();
			}

			if (m_oLastOffset != DocumentCanvas.DocumentContext.ScreenOffset)
			{
				float offsetX = DocumentCanvas.DocumentContext.ScreenOffset.X - m_oLastOffset.X;
				float offsetY = DocumentCanvas.DocumentContext.ScreenOffset.Y - m_oLastOffset.Y;

				// If there is a screen offset difference...
                m_oPath.Transform(new BBMatrix(1, 0 , 0, 1, offsetX, offsetY));

				m_oLastOffset = DocumentCanvas.DocumentContext.ScreenOffset;
				m_oStartPoint = new BBPointF(m_oStartPoint.X + offsetX, m_oStartPoint.Y + offsetY);

			}
            
			m_oPath.AddLine(m_oLastPoint, oPoint);
			m_oPdfPath.AddLine(DocumentCanvas.ScreenToPDF(m_oLastPoint), DocumentCanvas.ScreenToPDF(oPoint));

			BBRectangleF dirtyArea = m_oPath.GetBounds();
			
			PlatformPolicy.RefreshRect(dirtyArea);
			
			m_oLastPoint = oPoint;
			
		}

		public override void HandlePressGesture(BBPointF pPoint)
		{
		}

		public override void TouchesEnded(BBMouseEventArgs e, Annotation pAnnotation)
		{
			InputUp(e, pAnnotation);
		}

		public override void MouseUpLeft(BBMouseEventArgs e, Annotation pAnnotation)
		{
			InputUp(e, pAnnotation);
		}

		void InputUp(BBMouseEventArgs e, Annotation pAnnotation)
		{
			if (FindSelectedAnnotations()) 
			{
				AApplicationBase.Core.InputManagerInterface.SetDefaultInteraction();
			} 
			else 
			{
				Reset();
			}
		}

		// Returns TRUE if an annotation was selected
		bool FindSelectedAnnotations()
		{
			IDocumentContextCore oDocumentContext = DocumentCanvas.DocumentContext;
			Page pPage = oDocumentContext.ActivePage;
			if (pPage == null || m_oPdfPath == null || m_oPdfPath.Path == null || m_oPdfPath.Path.IsEmpty)
			{
				return false;
			}

			m_oPdfPath.CloseFigure();
			List<Annotation> annotationsSelected = new List<Annotation>();
			BBRectangleF pathBounds = m_oPdfPath.GetBounds();
			foreach (Annotation iAnnotation in pPage.Annotations.AnnotationsWithRemote)
			{
                if (iAnnotation is AnnotationMarkup annMarkup)
                {
                    if (!iAnnotation.Hidden)
                    {
                        BBRectangleF annotationRect = oDocumentContext.GetAnnotationRect(annMarkup);
                        if (pathBounds.IntersectsWith(annotationRect) && DoPixelTest(annMarkup))
                        {
                            annotationsSelected.Add(iAnnotation);
                        }
                    }
                }
			}

			oDocumentContext.SelectAnnotations(annotationsSelected);

			return annotationsSelected.Count > 0;
		}

		private bool DoPixelTest(AnnotationMarkup pMarkup)
		{
			IDocumentContext context = DocumentCanvas.DocumentContext as IDocumentContext;
			CGPath annotPath = context.GetAnnotationSelectableRegion(pMarkup);
			BBRectangleF annotationRect = context.GetAnnotationRect(pMarkup);

			return AppleGraphicUtil.PathsIntersect(annotPath, m_oPdfPath.Path);
		}



		public void SetUpTranslation(CGBitmapContext pContext, BBRectangleF annFrame)
		{
			IDocumentContextCore oDocumentContext = DocumentCanvas.DocumentContext;
			float scale = oDocumentContext.Scale;
			
			float x = -annFrame.X;
			float y = -annFrame.Y;

			// Translate by the point we are going to draw
			pContext.TranslateCTM(x, y);

		}


		#endregion

		#region Painting

		public override void Paint(IDocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{			
			DrawCurve(pGraphics);			
		}

		public override bool RemoveDrawingView
		{
			get { return false; }
		}

		void DrawCurve(APDFGraphics pGraphics)
		{
			DrawPath(pGraphics);
		}

		private void DrawPath(APDFGraphics pGraphics)
		{
			if (m_oPath != null)
			{
				BBColor oColor = BBColor.BB_BLUE10;
				IPDFPen pPen = new PDFPenCG(oColor, 3);
				pPen.DashPattern = new float[2] { 5.0F, 8.0F };
				pGraphics.DrawPath(pPen, m_oPath);
			}
            IPDFPen pPen2 = new PDFPenCG(BBColor.Black, 1);
            pPen2.DashPattern = new float[2] { 3.0F, 3.0F };
            pGraphics.DrawLine(pPen2, m_oStartPoint, m_oCurrentPoint);
		}

		#endregion

		#region Policy

		ISelectLassoPolicy PlatformPolicy
		{
			get
			{
				if (m_oPolicy == null)
				{
					m_oPolicy = AApplicationBase.Core.InputManagerInterface.CreateSelectLassoPolicy(this);
				}

				return m_oPolicy;
			}
		}		

		#endregion

	}
}
