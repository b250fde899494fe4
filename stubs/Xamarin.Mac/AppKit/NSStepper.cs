// Stand-in for Apple's AppKit (Xamarin.Mac): NSStepper.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>A stepper keeps its value within its bounds and steps it by its increment (wrapping if it may).</summary>
	public class NSStepper : NSControl
	{
		public NSStepper () : base () { }
		public NSStepper (CGRect frameRect) : base (frameRect) { }
		public NSStepper (NSCoder coder) : base (coder) { }
		protected NSStepper (NSObjectFlag t) : base (t) { }
		protected internal NSStepper (IntPtr handle) : base (handle) { }

		internal override NSCell CreateCell () => new NSStepperCell { ControlView = this };

		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 59;
		public virtual double Increment { get; set; } = 1;
		public virtual bool ValueWraps { get; set; } = true;

		/// <summary>As AppKit sizes a stepper: its two arrows, of a fixed size.</summary>
		public override CGSize IntrinsicContentSize => new CGSize (15, 22);

		/// <summary>As AppKit tracks a click on the arrows: the upper one steps the value up by the increment, the lower one
		/// down (past a bound it wraps to the other if it may), then the action is sent.</summary>
		public override void MouseDown (NSEvent theEvent)
		{
			if (!Enabled)
				return;
			var p = ConvertPointFromView (theEvent.LocationInWindow, null);
			bool up = IsFlipped ? p.Y < Bounds.GetMidY () : p.Y >= Bounds.GetMidY ();
			double value = DoubleValue + (up ? Increment : -Increment);
			if (ValueWraps && (value > MaxValue || value < MinValue))
				value = up ? MinValue : MaxValue;
			DoubleValue = value;
			OnActivated ();
		}

		/// <summary>The click took its mouse up.</summary>
		public override void MouseUp (NSEvent theEvent) { }

		public override double DoubleValue {
			get { return base.DoubleValue; }
			set { base.DoubleValue = Math.Min (MaxValue, Math.Max (MinValue, value)); }
		}

	}
}
