// Stand-in for Apple's Foundation (Xamarin.Mac): NSThread.
using System;
using System.Threading;

namespace Foundation
{
	public class NSThread : NSObject
	{
		readonly Thread m_thread;

		NSThread(Thread thread) { m_thread = thread; }

		public NSThread(Action action)
		{
			m_thread = new Thread(() => action()) { IsBackground = true };
		}

		/// <summary>A thread that, once started, sends the selector to the target with the argument.</summary>
		public NSThread(NSObject target, ObjCRuntime.Selector selector, NSObject argument)
		{
			m_thread = new Thread(() =>
			{
				object ignored;
				if (!Exports.TryInvoke(target, selector.Name, argument, out ignored))
					throw new ObjCRuntime.ObjCException("unrecognized selector sent to instance: " + selector.Name);
			}) { IsBackground = true };
		}

		public static bool IsMain => MainLoop.IsMainThread;

		/// <summary>
		/// Gives false whenever read from a thread other than the one wrapped, even for the main
		/// thread's object, whereas Apple's tells whether the receiver is the main thread from any
		/// thread.
		/// </summary>
		public bool IsMainThread => m_thread == Thread.CurrentThread ? MainLoop.IsMainThread : false;

		public static NSThread Current => new NSThread(Thread.CurrentThread);

		public static void Start(Action action) => new NSThread(action).Start();

		public void Start() => m_thread.Start();

		public string Name
		{
			get { return m_thread.Name; }
			set { m_thread.Name = value; }
		}
	}
}
