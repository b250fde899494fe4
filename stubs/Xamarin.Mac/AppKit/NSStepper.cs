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
		public virtual bool Autorepeat { get; set; } = true;

		public override double DoubleValue {
			get { return base.DoubleValue; }
			set { base.DoubleValue = Math.Min (MaxValue, Math.Max (MinValue, value)); }
		}

		/// <summary>Steps up (or down) once as a click on an arrow would, then fires Activated.</summary>
		internal void Step (bool up)
		{
			double v = DoubleValue + (up ? Increment : -Increment);
			if (v > MaxValue)
				v = ValueWraps ? MinValue : MaxValue;
			else if (v < MinValue)
				v = ValueWraps ? MaxValue : MinValue;
			DoubleValue = v;
			OnActivated ();
		}
	}
}
