using System;
using Mirilix.Core.Utilities;

namespace Mirilix.Framework.Util
{
	/// <summary>
	/// Runs work on the main thread through Cocoa's main run loop. Called on the main thread the
	/// work runs at once, before the call returns.
	/// </summary>
	public class MainThreadInvoker : IMainThreadInvoker
	{
		private static readonly global::Foundation.NSObject s_oTarget = new global::Foundation.NSObject();

		/// <summary>
		/// Runs pAction now on the main thread, or queues it there from any other thread and
		/// returns without waiting.
		/// </summary>
		public static void ExecuteOnMainThread(Action pAction)
		{
			if (global::Foundation.NSThread.IsMain)
			{
				pAction();
			}
			else
			{
				s_oTarget.BeginInvokeOnMainThread(pAction);
			}
		}

		/// <summary>
		/// Runs pAction on the main thread, waiting until it has run when pWaitUntilDone is set (as
		/// ExecuteInvokeOnMainThread does), else as ExecuteOnMainThread(pAction).
		/// </summary>
		public static void ExecuteOnMainThread(Action pAction, bool pWaitUntilDone)
		{
			if (pWaitUntilDone)
			{
				ExecuteInvokeOnMainThread(pAction);
			}
			else
			{
				ExecuteOnMainThread(pAction);
			}
		}

		/// <summary>
		/// Runs pAction on the main thread and waits until it has run.
		/// </summary>
		public static void ExecuteInvokeOnMainThread(Action pAction)
		{
			if (global::Foundation.NSThread.IsMain)
			{
				pAction();
			}
			else
			{
				s_oTarget.InvokeOnMainThread(pAction);
			}
		}

		public object Invoke(Delegate pMethod, params object[] pArgs)
		{
			object oResult = null;
			ExecuteInvokeOnMainThread(() => oResult = pMethod.DynamicInvoke(pArgs));
			return oResult;
		}

		public void BeginInvoke(Delegate pMethod, params object[] pArgs)
		{
			ExecuteOnMainThread(() => pMethod.DynamicInvoke(pArgs));
		}
	}
}
