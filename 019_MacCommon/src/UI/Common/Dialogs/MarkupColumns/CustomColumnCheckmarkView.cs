/*
 * NSView registered as CustomColumnCheckmarkView so its nib can create it; both native
 * constructors call an empty Initialize hook.
 */
using System;
using ElriLio.UIControls;
using AppKit;
using Foundation;
using Xamarin.Forms.Mac;

namespace Mac.Common.UI.Common.Dialogs.MarkupColumns
{
	[Register("CustomColumnCheckmarkView")]
	public class CustomColumnCheckmarkView : NSView
	{
		public CustomColumnCheckmarkView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public CustomColumnCheckmarkView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	}
}
