// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGEvent, CGEventSource and CGEventSourceStateID.
using System;

namespace CoreGraphics
{
	public enum CGEventSourceStateID
	{
		Private = -1,
		CombinedSession = 0,
		HidSystem = 1,
	}

	public class CGEventSource : IDisposable
	{
		public CGEventSource(CGEventSourceStateID stateID) { StateID = stateID; }

		public CGEventSourceStateID StateID { get; }

		public void Dispose() { }
	}

	/// <summary>A keyboard or scroll wheel event made for posting; there is no event stream to post it to here.</summary>
	public class CGEvent : IDisposable
	{
		public CGEvent(CGEventSource source, ushort virtualKey, bool keyDown)
		{
			Source = source;
			VirtualKey = virtualKey;
			KeyDown = keyDown;
		}

		/// <summary>A scroll wheel event: the wheels' deltas (vertical first) in lines or pixels.</summary>
		public CGEvent(CGEventSource source, CGScrollEventUnit units, params int[] wheel)
		{
			Source = source;
			ScrollUnits = units;
			Wheel = wheel ?? new int[0];
		}

		static long s_next;
		static readonly System.Collections.Generic.Dictionary<IntPtr, WeakReference<CGEvent>> s_events = new System.Collections.Generic.Dictionary<IntPtr, WeakReference<CGEvent>>();

		/// <summary>A handle that FromHandle turns back into this event.</summary>
		public IntPtr Handle
		{
			get
			{
				if (m_handle == IntPtr.Zero)
				{
					m_handle = new IntPtr(0x7000000 + System.Threading.Interlocked.Increment(ref s_next) * 16);
					lock (s_events)
						s_events[m_handle] = new WeakReference<CGEvent>(this);
				}
				return m_handle;
			}
		}

		IntPtr m_handle;

		public static CGEvent FromHandle(IntPtr handle)
		{
			CGEvent e = null;
			lock (s_events)
				if (s_events.TryGetValue(handle, out var weak))
					weak.TryGetTarget(out e);
			return e;
		}

		public CGEventSource Source { get; }
		public ushort VirtualKey { get; }
		public bool KeyDown { get; }
		public CGEventFlags Flags { get; set; }
		/// <summary>The pointer's place in global display coordinates (the origin at the top left of the main display).</summary>
		public CGPoint Location { get; set; }
		internal CGScrollEventUnit ScrollUnits { get; }
		/// <summary>A scroll wheel event's deltas; null for a key event.</summary>
		internal int[] Wheel { get; }

		public static void Post(CGEvent evt, CGEventTapLocation location) { }

		public void Dispose() { }
	}

	[Flags]
	public enum CGEventFlags : ulong
	{
		NonCoalesced = 0x100,
		AlphaShift = 0x10000,
		Shift = 0x20000,
		Control = 0x40000,
		Alternate = 0x80000,
		Command = 0x100000,
	}

	public enum CGScrollEventUnit
	{
		Pixel = 0,
		Line = 1,
	}

	public enum CGEventTapLocation
	{
		HID = 0,
		Session = 1,
		AnnotatedSession = 2,
	}
}
