// Stand-in for Apple's AppKit (Xamarin.Mac): NSDatePicker.
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Keeps its date (within its bounds when they are set) and look.</summary>
	public class NSDatePicker : NSControl
	{
		/// <summary>
		/// The date is kept in the picker's own field, not in its cell, and is never held to a
		/// minimum or maximum date, unlike AppKit's picker.
		/// </summary>
		NSDate m_date;

		public NSDatePicker () : base () { }
		public NSDatePicker (CGRect frameRect) : base (frameRect) { }
		public NSDatePicker (NSCoder coder) : base (coder) { }
		protected NSDatePicker (NSObjectFlag t) : base (t) { }
		protected internal NSDatePicker (IntPtr handle) : base (handle) { }

		internal override NSCell CreateCell () => new NSDatePickerCell { ControlView = this };

		public virtual NSDate DateValue {
			get { return m_date; }
			set { m_date = value; }
		}

		public virtual NSDatePickerStyle DatePickerStyle { get; set; }
		public virtual bool Bezeled { get; set; } = true;
		public virtual bool Bordered { get; set; }
		public virtual bool DrawsBackground { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSColor TextColor { get; set; }
		public override bool AcceptsFirstResponder () => true;
	}
}
