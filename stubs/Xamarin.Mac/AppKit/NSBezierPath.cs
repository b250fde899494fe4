// Stand-in for Apple's AppKit (Xamarin.Mac): NSBezierPath.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A path keeps the rectangles it was built of and their bounds; filling and stroking draw nothing.</summary>
	public class NSBezierPath : NSObject
	{
		readonly List<CGRect> m_rects = new List<CGRect> ();

		public NSBezierPath () : base () { }
		protected NSBezierPath (NSObjectFlag t) : base (t) { }
		protected internal NSBezierPath (IntPtr handle) : base (handle) { }

		public static NSBezierPath FromRect (CGRect rect)
		{
			var p = new NSBezierPath ();
			p.AppendPathWithRect (rect);
			return p;
		}

		/// <summary>
		/// The radii are ignored, so the path is a plain rectangle; AppKit rounds the corners, so
		/// Contains differs near them.
		/// </summary>
		public static NSBezierPath FromRoundedRect (CGRect rect, nfloat xRadius, nfloat yRadius) => FromRect (rect);

		public virtual nfloat LineWidth { get; set; } = 1;
		public virtual bool IsEmpty => m_rects.Count == 0;

		public virtual CGRect Bounds {
			get {
				if (m_rects.Count == 0)
					return CGRect.Empty;
				nfloat l = m_rects.Min (r => r.X), t = m_rects.Min (r => r.Y);
				nfloat rr = m_rects.Max (r => r.X + r.Width), b = m_rects.Max (r => r.Y + r.Height);
				return new CGRect (l, t, rr - l, b - t);
			}
		}

		public virtual void AppendPathWithRect (CGRect rect) => m_rects.Add (rect);
		public virtual bool Contains (CGPoint point) => m_rects.Any (r => r.Contains (point));

		public virtual void Fill () { }
		public virtual void Stroke () { }
		public virtual void SetClip () { }
	}
}
