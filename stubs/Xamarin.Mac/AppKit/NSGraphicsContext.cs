// Stand-in for Apple's AppKit (Xamarin.Mac): NSGraphicsContext.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Nothing is drawn here, so there is no current context unless one is set.</summary>
	public class NSGraphicsContext : NSObject
	{
		public NSGraphicsContext () : base () { }
		protected NSGraphicsContext (NSObjectFlag t) : base (t) { }
		protected internal NSGraphicsContext (IntPtr handle) : base (handle) { }
		/// <summary>The context an image's LockFocus makes current: drawing into it draws nothing.</summary>
		internal NSGraphicsContext (CGContext port, bool flipped) : base () { GraphicsPort = port; IsFlipped = flipped; }

		[ThreadStatic] static NSGraphicsContext s_current;

		public static NSGraphicsContext CurrentContext {
			get { return s_current; }
			set { s_current = value; }
		}

		public virtual CGContext GraphicsPort { get; private set; }
		public virtual CGContext CGContext => GraphicsPort;
		public virtual bool IsFlipped { get; private set; }
		public virtual bool ShouldAntialias { get; set; } = true;

	}
}
