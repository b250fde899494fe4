/*
 * Ink policy started with a smooth-curve drawer, plus drawing-layer setup and a path-drawing flag.
 */
namespace PlatformCommon
{
	public interface IAddInkPolicy
	{
		void Init(DrawSmoothCurve pDrawSmoothCurve);
		void SetupDrawingLayer();
		bool ShouldDrawPath { get; }
	}
}
