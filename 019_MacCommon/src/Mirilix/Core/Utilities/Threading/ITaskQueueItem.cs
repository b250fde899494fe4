using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
	/// <summary>
	/// A job for TaskQueue: the work to start, the token that cancels it while it waits, and the
	/// completion source that receives its result.
	/// </summary>
	public interface ITaskQueueItem<T>
	{
		Func<Task<T>> Task { get; }

		CancellationToken Token { get; }

		TaskCompletionSource<T> Source { get; }
	}
}
