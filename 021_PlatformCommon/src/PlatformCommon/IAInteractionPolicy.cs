/*
 * Platform hooks that an interaction delegates to. They cover touch, tap, press, pointer down and
 * up on annotations, cursor lookup by CursorEnum, drawing and clearing the magnifier, circle
 * drawing, and measure shift points. IInputManager.CreateAInteractionPolicy and
 * IPlatformCommonFactory.CreateAInteractionPolicy both return one for an AInteractionBase.
 * ShouldCenterToolChest is a read-only platform flag.
 */
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View.Input;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace PlatformCommon
{
	public interface IAInteractionPolicy
	{
		void TouchesBegan(BBMouseEventArgs e, Annotation pAnnotation);
		void HandleDoubleTap(Mirilix.Core.Graphics.BBPointF pPoint, Annotation pAnnotation);
		void HandlePressGesture (BBPointF pPoint);
		ICursor GetCursor (CursorEnum pCursor);
		void DrawMagnifier (Mirilix.Core.Graphics.BBPointF pCenter, Mirilix.Core.Graphics.BBPointF pPolyPoint);
		void ClearMagnifierView ();
		void SetAnnotation (AnnotationMarkup pAnnotation);
		void DrawCircle (APDFGraphics pGraphics, BBPointF pPoint, IPDFPen pPen);
		/// <summary>
		/// InputDown and InputUp take the same mouse arguments and annotation as TouchesBegan.
		/// </summary>
		void InputDown(BBMouseEventArgs e, Annotation pAnnotation);
		void InputUp(BBMouseEventArgs e, Annotation pAnnotation);
		BBPointF GetMeasureShiftPoint (BBPointF pStartPoint, BBPointF pEndPoint, BBPointF pShiftPoint);
		bool ShouldCenterToolChest { get; }
	}
}
