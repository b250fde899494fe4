/*
 * Platform hooks for editing an image through its control points. Moving and releasing a control
 * point receive the point in screen coordinates, and painting draws one control point with the
 * given graphics. SizeBuffer is a read-only float that the platform supplies.
 * IInputManager.CreateEditImagePolicy builds it from an EditImageBase.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core;
using Mirilix.Framework;
using Mirilix.Framework.Views;
using Mirilix.Framework.View;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Dependencies;
using Mirilix.PDF.Measurement;
using Mirilix.PDF.Profiles;
using Mirilix.PDF.QuantityTake.vNext;
using Mirilix.PDF;
using PlatformCommon.Input.Snapshot;
using Mirilix.PDF.Actions;
using Mirilix.PDF.PDFGraphics.CaptureSets;
using Mirilix.PDF.PDFGraphics.Rendering;
using Mirilix.PDF.User;
using Mirilix.PDF.Views;
using Platform.Common;

namespace PlatformCommon
{
	public interface IEditImagePolicy
	{
		void TouchMoveControlPoint (ControlPoint pControlPoint, BBPointF pScreenPoint);
		void TouchUpControlPoint (ControlPoint pControlPoint, BBPointF pScreenPoint);
		void PaintControlPoint (APDFGraphics pGraphics, ControlPoint pControlPoint);
		float SizeBuffer {get;}
	}
}
