using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
	/// <summary>
	/// Continuations that run where the caller started the task: on its synchronization context
	/// (the main thread for UI callers), or on the default scheduler when there is none.
	/// </summary>
	public static class TaskContextExtensions
	{
		public static Task ContinueWithinContext(this Task pTask, Action<Task> pContinuation)
		{
			var scheduler = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default;
			return pTask.ContinueWith(pContinuation, scheduler);
		}
	}
}
