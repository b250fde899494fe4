// Stand-in for Apple's AppKit (Xamarin.Mac): NSSlider.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A slider keeps its value within its bounds (on a tick mark when it may stop only there).</summary>
	public class NSSlider : NSControl
	{
		public NSSlider () : base () { }
		public NSSlider (CGRect frameRect) : base (frameRect) { }
		public NSSlider (NSCoder coder) : base (coder) { }
		protected NSSlider (NSObjectFlag t) : base (t) { }
		protected internal NSSlider (IntPtr handle) : base (handle) { }

		internal override NSCell CreateCell () => new NSSliderCell { ControlView = this };

		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 1;
		public virtual nint TickMarksCount { get; set; }
		public virtual bool AllowsTickMarkValuesOnly { get; set; }
		public virtual bool IsVertical { get; set; }

		public override double DoubleValue {
			get { return base.DoubleValue; }
			set {
				double v = Math.Min (MaxValue, Math.Max (MinValue, value));
				if (AllowsTickMarkValuesOnly && TickMarksCount > 1)
					v = ClosestTickMarkValue (v);
				base.DoubleValue = v;
			}
		}

		/// <summary>As AppKit tracks a click on the bar: the value at its place (along the bar's length, its knob not
		/// measured), then the action is sent.</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			if (!Enabled || (IsVertical ? Bounds.Height : Bounds.Width) <= 0)
				return;
			var p = ConvertPointFromView (theEvent.LocationInWindow, null);
			double along = IsVertical ? (p.Y - Bounds.Y) / Bounds.Height : (p.X - Bounds.X) / Bounds.Width;
			DoubleValue = MinValue + along * (MaxValue - MinValue);
			OnActivated ();
		}

		/// <summary>The click took its mouse up.</summary>
		public override void MouseUp (NSEvent theEvent) { }

		public virtual double ClosestTickMarkValue (double value)
		{
			if (TickMarksCount < 2)
				return value;
			double step = (MaxValue - MinValue) / (TickMarksCount - 1);
			return MinValue + Math.Round ((value - MinValue) / step) * step;
		}
	}
}
