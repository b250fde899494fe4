// Stand-in for Apple's Foundation (Xamarin.Mac): NSOperation.
using System;

namespace Foundation
{
	public enum NSQualityOfService : long { UserInteractive = 33, UserInitiated = 25, Utility = 17, Background = 9, Default = -1 }

	public enum NSOperationQueuePriority : long { VeryLow = -8, Low = -4, Normal = 0, High = 4, VeryHigh = 8 }

	/// <summary>A unit of work run once by a queue: Main runs unless the operation was cancelled first.</summary>
	public class NSOperation : NSObject
	{
		volatile bool m_cancelled, m_executing, m_finished;

		public NSOperation () : base () { }

		public virtual bool IsCancelled => m_cancelled;
		public virtual bool IsExecuting => m_executing;
		public virtual bool IsFinished => m_finished;
		public virtual bool IsConcurrent => false;
		public virtual bool Asynchronous => false;
		public virtual NSQualityOfService QualityOfService { get; set; } = NSQualityOfService.Default;
		public virtual NSOperationQueuePriority QueuePriority { get; set; } = NSOperationQueuePriority.Normal;

		public virtual void Main () { }

		public virtual void Cancel () { m_cancelled = true; }

		/// <summary>Runs Main on the calling thread (nothing when cancelled) and marks the operation finished.</summary>
		public virtual void Start ()
		{
			if (m_finished)
				return;
			if (!m_cancelled) {
				m_executing = true;
				try {
					Main ();
				} finally {
					m_executing = false;
				}
			}
			m_finished = true;
		}
	}
}
