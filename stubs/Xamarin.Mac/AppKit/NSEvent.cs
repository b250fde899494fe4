// Stand-in for Apple's AppKit (Xamarin.Mac): NSEvent.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>An event keeps what it was built with.</summary>
	public class NSEvent : NSObject
	{
		static readonly List<Monitor> s_monitors = new List<Monitor> ();

		public NSEvent () : base () { }
		protected NSEvent (NSObjectFlag t) : base (t) { }
		protected internal NSEvent (IntPtr handle) : base (handle) { }

		public virtual NSEventType Type { get; private set; }
		public virtual CGPoint LocationInWindow { get; private set; }
		public virtual NSEventModifierMask ModifierFlags { get; private set; }
		public virtual double Timestamp { get; private set; }
		public virtual nint WindowNumber { get; private set; }
		public virtual NSWindow Window { get; private set; }
		public virtual NSGraphicsContext Context { get; private set; }
		public virtual nint EventNumber { get; private set; }
		public virtual nint ClickCount { get; private set; }
		public virtual nint ButtonNumber { get; private set; }
		public virtual string Characters { get; private set; }
		public virtual string CharactersIgnoringModifiers { get; private set; }
		public virtual ushort KeyCode { get; private set; }
		public virtual nfloat DeltaX { get; private set; }
		public virtual nfloat DeltaY { get; private set; }
		public virtual bool HasPreciseScrollingDeltas { get; private set; }
		public virtual nfloat Magnification { get; private set; }
		public virtual float Rotation { get; private set; }

		/// <summary>The pointer's place on the screen, as last reported by an event built here.</summary>
		public static CGPoint CurrentMouseLocation { get; private set; }

		public static NSEvent MouseEvent (NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSGraphicsContext context, nint eNum, nint cNum, float pressure)
		{
			return new NSEvent {
				Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, WindowNumber = wNum,
				Context = context, EventNumber = eNum, ClickCount = cNum,
			};
		}

		/// <summary>The Quartz event behind a handle is not readable here: the event built from it carries nothing.</summary>
		public static NSEvent EventWithCGEvent (IntPtr cgEventPtr)
		{
			return new NSEvent ();
		}

		class Monitor : NSObject
		{
			public NSEventMask Mask;
			public Func<NSEvent, NSEvent> Handler;
		}

		public static NSObject AddLocalMonitorForEventsMatchingMask (NSEventMask mask, Func<NSEvent, NSEvent> handler)
		{
			var m = new Monitor { Mask = mask, Handler = handler };
			s_monitors.Add (m);
			return m;
		}

		public static void RemoveMonitor (NSObject eventMonitor)
		{
			s_monitors.Remove (eventMonitor as Monitor);
		}
	}
}
