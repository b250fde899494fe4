// Stand-in for SkiaSharp.Views.Mac: SKGLView.
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace SkiaSharp.Views.Mac
{
	/// <summary>An OpenGL-backed view that paints through SkiaSharp; nothing is drawn here, so PaintSurface is never raised.</summary>
	public class SKGLView : NSView
	{
		public SKGLView() { }

		public SKGLView(CGRect frame) : base(frame) { }

		public SKGLView(IntPtr handle) : base(handle) { }

		public event EventHandler<SKPaintGLSurfaceEventArgs> PaintSurface;

		public SKSize CanvasSize => new SKSize((float)Bounds.Width, (float)Bounds.Height);

		public GRContext GRContext => null;
	}

	public class SKPaintGLSurfaceEventArgs : EventArgs
	{
		public SKPaintGLSurfaceEventArgs(SKSurface surface) { Surface = surface; }

		public SKSurface Surface { get; }
	}
}
