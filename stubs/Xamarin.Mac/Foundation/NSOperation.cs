// Stand-in for Apple's Foundation (Xamarin.Mac): NSOperation, NSOperationQueuePriority and NSQualityOfService.
using System;

namespace Foundation
{
	/// <summary>A unit of work: Start runs Main unless cancelled, then marks it finished.</summary>
	public class NSOperation : NSObject
	{
		public virtual bool IsConcurrent => false;

		public virtual bool Asynchronous => false;

		public virtual bool IsCancelled { get; private set; }

		public virtual bool IsExecuting { get; private set; }

		public virtual bool IsFinished { get; private set; }

		public NSOperationQueuePriority QueuePriority { get; set; }

		public NSQualityOfService QualityOfService { get; set; }

		public string Name { get; set; }

		public Action CompletionBlock { get; set; }

		public virtual void Cancel() => IsCancelled = true;

		[Export("start")]
		public virtual void Start()
		{
			if (!IsCancelled)
			{
				IsExecuting = true;
				try { Main(); }
				finally { IsExecuting = false; }
			}
			// Finishing raises no key-value notifications here, and the completion block runs
			// inline on the calling thread, unlike Foundation.
			IsFinished = true;
			CompletionBlock?.Invoke();
		}

		[Export("main")]
		public virtual void Main() { }
	}

	public enum NSOperationQueuePriority : long
	{
		VeryLow = -8,
		Low = -4,
		Normal = 0,
		High = 4,
		VeryHigh = 8,
	}

	public enum NSQualityOfService : long
	{
		UserInteractive = 33,
		UserInitiated = 25,
		Utility = 17,
		Background = 9,
		Default = -1,
	}
}
