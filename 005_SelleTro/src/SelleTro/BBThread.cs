/*
 * Runs a supplied Action once on a native NSThread, which calls back through the exported "Worker"
 * selector.
 */
using System;

using Foundation;
using ObjCRuntime;

using Mirilix.PDF.Util;

namespace SelleTro
{
	public class BBThread : NSObject
	{
		#region private Members

		private NSThread m_oThread;

		private Action m_oThreadAction;

		#endregion

		public BBThread(Action pThreadAction)
			: this(pThreadAction, true)
		{

		}

		public BBThread(Action pThreadAction, bool pStart)
			: base()
		{
			// The selector name must match the Export attribute on Worker, or the thread cannot
			// find its entry point.
			m_oThread = new NSThread(this, new Selector("Worker"), null);

			m_oThreadAction = pThreadAction;
			if (pStart)
			{
				m_oThread.Start();
			}
		}

		public void Start()
		{
			m_oThread.Start();
		}

		[Export("Worker")]
		void Worker()
		{
			if (m_oThreadAction != null)
			{
				m_oThreadAction();
			}
		}
	}
}
