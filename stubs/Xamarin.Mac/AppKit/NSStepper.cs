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

		public override double DoubleValue {
			get { return base.DoubleValue; }
			set { base.DoubleValue = Math.Min (MaxValue, Math.Max (MinValue, value)); }
		}

	}
}
