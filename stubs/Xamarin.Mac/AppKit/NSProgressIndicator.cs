// Stand-in for Apple's AppKit (Xamarin.Mac): NSProgressIndicator.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Keeps its value (within its bounds), style and whether it is animating.</summary>
	public class NSProgressIndicator : NSView
	{
		double m_value;

		public NSProgressIndicator () : base () { }
		public NSProgressIndicator (CGRect frameRect) : base (frameRect) { }
		public NSProgressIndicator (NSCoder coder) : base (coder) { }
		protected NSProgressIndicator (NSObjectFlag t) : base (t) { }
		protected internal NSProgressIndicator (IntPtr handle) : base (handle) { }

		public virtual double MinValue { get; set; }
		public virtual double MaxValue { get; set; } = 100;
		public virtual double DoubleValue { get { return m_value; } set { m_value = Math.Min (MaxValue, Math.Max (MinValue, value)); } }
		public virtual bool Indeterminate { get; set; } = true;
		public virtual NSProgressIndicatorStyle Style { get; set; }
		public virtual NSControlSize ControlSize { get; set; }
		public virtual NSObject[] ContentFilters { get; set; }

		public virtual void IncrementBy (double delta) => DoubleValue = m_value + delta;
		/// <summary>
		/// Animation does nothing here, and SizeToFit below keeps the frame, unlike AppKit, which
		/// animates and resizes the indicator.
		/// </summary>
		public virtual void StartAnimation (NSObject sender) { }
		public virtual void StopAnimation (NSObject sender) { }
		public virtual void SizeToFit () { }
	}
}
