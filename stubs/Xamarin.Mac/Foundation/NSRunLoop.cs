// Stand-in for Apple's Foundation (Xamarin.Mac): NSRunLoop.
using System;

namespace Foundation
{
	/// <summary>One run loop, the main thread's: a pass runs the work posted to it so far.</summary>
	public class NSRunLoop : NSObject
	{
		static readonly NSRunLoop s_main = new NSRunLoop();

		NSRunLoop() { }

		public static NSString NSDefaultRunLoopMode = new NSString("kCFRunLoopDefaultMode");
		public static NSString NSRunLoopCommonModes = new NSString("kCFRunLoopCommonModes");

		public static NSRunLoop Current => s_main;

		public static NSRunLoop Main => s_main;

		public NSDate LimitDateForMode(NSString mode)
		{
			if (MainLoop.IsMainThread)
				MainLoop.RunPending();
			return NSDate.DistantFuture;
		}

		public NSDate LimitDateForMode(NSRunLoopMode mode) => LimitDateForMode(NSDefaultRunLoopMode);

		/// <summary>Runs the loop until the date: the work posted so far, then what is posted before the date.</summary>
		public void RunUntil(NSDate date)
		{
			if (MainLoop.IsMainThread)
			{
				MainLoop.RunPending();
				MainLoop.Run(() => NSDate.Now.SecondsSinceReferenceDate >= date.SecondsSinceReferenceDate);
			}
		}

		public bool RunUntil(NSRunLoopMode mode, NSDate limitDate)
		{
			RunUntil(limitDate);
			return true;
		}

		public void AddTimer(NSTimer timer, NSString forMode) => timer.Schedule();

		public void AddTimer(NSTimer timer, NSRunLoopMode forMode) => timer.Schedule();
	}

	public enum NSRunLoopMode
	{
		Default,
		Common,
		EventTracking,
		ModalPanel,
	}
}
