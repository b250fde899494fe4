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
		public virtual nfloat DeltaX { get; internal set; }
		public virtual nfloat DeltaY { get; internal set; }
		public virtual bool HasPreciseScrollingDeltas { get; private set; }
		public virtual nfloat Magnification { get; private set; }
		public virtual float Rotation { get; private set; }

		/// <summary>The pointer's place on the screen: that of the last mouse event sent (NSApplication.SendEvent).</summary>
		public static CGPoint CurrentMouseLocation { get; internal set; }

		public static NSEvent MouseEvent (NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSGraphicsContext context, nint eNum, nint cNum, float pressure)
		{
			return new NSEvent {
				Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, WindowNumber = wNum,
				Context = context, EventNumber = eNum, ClickCount = cNum,
			};
		}

		public static NSEvent KeyEvent (NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSGraphicsContext context, string characters, string unmodCharacters, bool isARepeat, ushort code)
		{
			return new NSEvent {
				Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time, WindowNumber = wNum,
				Context = context, Characters = characters, CharactersIgnoringModifiers = unmodCharacters, KeyCode = code,
			};
		}

		/// <summary>A key event made from a Quartz key event (CGEvent) has its key's characters as the US layout gives
		/// them; a scroll wheel event its wheels' deltas (precise in pixels), in the frontmost shown window at its place
		/// as the window server finds it; any other handle gives an event that carries nothing.</summary>
		public static NSEvent EventWithCGEvent (IntPtr cgEventPtr)
		{
			var key = CGEvent.FromHandle (cgEventPtr);
			if (key == null)
				return new NSEvent ();
			if (key.Wheel != null) {
				var at = new CGPoint (key.Location.X, NSScreen.MainScreen.Frame.Height - key.Location.Y);
				var window = NSWindow.At (at);
				return new NSEvent {
					Type = NSEventType.ScrollWheel, ModifierFlags = (NSEventModifierMask)(ulong)key.Flags, WindowNumber = window?.WindowNumber ?? 0,
					LocationInWindow = window?.ConvertScreenToBase (at) ?? at, HasPreciseScrollingDeltas = key.ScrollUnits == CGScrollEventUnit.Pixel,
					DeltaY = key.Wheel.Length > 0 ? key.Wheel [0] : 0, DeltaX = key.Wheel.Length > 1 ? key.Wheel [1] : 0,
				};
			}
			string chars;
			if (!s_functionKeys.TryGetValue (key.VirtualKey, out chars))
				chars = key.VirtualKey < s_keys.Length && s_keys [key.VirtualKey] != '\0' ? s_keys [key.VirtualKey].ToString () : string.Empty;
			return KeyEvent (key.KeyDown ? NSEventType.KeyDown : NSEventType.KeyUp, CGPoint.Empty, (NSEventModifierMask)(ulong)key.Flags, 0, 0, null, chars, chars, false, key.VirtualKey);
		}

		/// <summary>The characters of the keys by virtual key code (US layout, no modifier), and of the function keys.</summary>
		static readonly string s_keys = "asdfhgzxcv\0bqweryt123465=97-80]ou[ip\rlj'k;\\,/nm.\t `\u007f\0\u001b";
		static readonly Dictionary<ushort, string> s_functionKeys = new Dictionary<ushort, string> {
			{ 96, "\uF708" }, { 115, "\uF729" }, { 116, "\uF72C" }, { 117, "\uF728" }, { 119, "\uF72B" }, { 121, "\uF72D" },
			{ 123, "\uF702" }, { 124, "\uF703" }, { 125, "\uF701" }, { 126, "\uF700" },
		};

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

		/// <summary>As AppKit hands an event, before it is dispatched, to each local monitor whose mask matches its type:
		/// each gets what the one before returned, and null stops it.</summary>
		internal static NSEvent Monitored (NSEvent theEvent)
		{
			foreach (var m in s_monitors.ToArray ())
				if (theEvent != null && ((ulong)m.Mask & (1UL << (int)theEvent.Type)) != 0)
					theEvent = m.Handler (theEvent);
			return theEvent;
		}

		public static void RemoveMonitor (NSObject eventMonitor)
		{
			s_monitors.Remove (eventMonitor as Monitor);
		}
	}
}
