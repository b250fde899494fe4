// Stand-in for Apple's AppKit (Xamarin.Mac): NSSegmentedControl.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Keeps each segment's label, image and selected state; in select-one mode selecting one clears the others.</summary>
	public class NSSegmentedControl : NSControl
	{
		readonly List<(string label, NSImage image, bool selected, bool enabled)> m_segments = new List<(string, NSImage, bool, bool)> ();

		public NSSegmentedControl () : base () { }
		public NSSegmentedControl (CGRect frameRect) : base (frameRect) { }
		public NSSegmentedControl (NSCoder coder) : base (coder) { }
		protected NSSegmentedControl (NSObjectFlag t) : base (t) { }
		protected internal NSSegmentedControl (IntPtr handle) : base (handle) { }

		public virtual NSSegmentSwitchTracking TrackingMode { get; set; }

		public virtual nint SegmentCount {
			get { return m_segments.Count; }
			set {
				while (m_segments.Count < value)
					m_segments.Add ((string.Empty, null, false, true));
				if (m_segments.Count > value)
					m_segments.RemoveRange ((int)value, m_segments.Count - (int)value);
			}
		}

		void Grow (nint segment) { if (segment >= m_segments.Count) SegmentCount = segment + 1; }

		public virtual void SetLabel (string label, nint segment) { Grow (segment); var s = m_segments[(int)segment]; s.label = label; m_segments[(int)segment] = s; }
		public virtual string GetLabel (nint segment) => segment < m_segments.Count ? m_segments[(int)segment].label : null;
		public virtual void SetImage (NSImage image, nint segment) { Grow (segment); var s = m_segments[(int)segment]; s.image = image; m_segments[(int)segment] = s; }
		public virtual NSImage GetImage (nint segment) => segment < m_segments.Count ? m_segments[(int)segment].image : null;
		public virtual void SetEnabled (bool enabled, nint segment) { Grow (segment); var s = m_segments[(int)segment]; s.enabled = enabled; m_segments[(int)segment] = s; }

		public virtual bool SelectSegment (nint segment)
		{
			if (segment < 0 || segment >= m_segments.Count)
				return false;
			SetSelected (true, segment);
			return true;
		}

		public virtual void SetSelected (bool selected, nint segment)
		{
			Grow (segment);
			if (selected && TrackingMode == NSSegmentSwitchTracking.SelectOne)
				for (int i = 0; i < m_segments.Count; i++) {
					var o = m_segments[i]; o.selected = false; m_segments[i] = o;
				}
			var s = m_segments[(int)segment]; s.selected = selected; m_segments[(int)segment] = s;
		}

		public virtual bool IsSelectedForSegment (nint segment) => segment >= 0 && segment < m_segments.Count && m_segments[(int)segment].selected;

		/// <summary>As AppKit tracks a click: the enabled segment under it (the segments share the control's width evenly,
		/// as their labels and images are not measured) is selected, or in a mode other than select-one turned on or off,
		/// and the action is sent.</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			var p = ConvertPointFromView (theEvent.LocationInWindow, null);
			int i = m_segments.Count == 0 || Bounds.Width <= 0 ? -1 : (int)Math.Floor ((p.X - Bounds.X) * m_segments.Count / Bounds.Width);
			if (!Enabled || i < 0 || i >= m_segments.Count || !m_segments[i].enabled)
				return;
			SetSelected (TrackingMode == NSSegmentSwitchTracking.SelectOne || !m_segments[i].selected, i);
			OnActivated ();
		}

		/// <summary>The click took its mouse up.</summary>
		public override void MouseUp (NSEvent theEvent) { }
	}
}
