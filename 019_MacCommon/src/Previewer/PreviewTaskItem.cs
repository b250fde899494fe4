/*
 * Holds the preview work, its cancellation token and the completion source whose Task the caller
 * awaits, so the queue can run it and hand back the bytes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Mirilix.Core.Utilities.Threading;

namespace Mac.Common.Previewer
{
	public class PreviewTaskItem : ITaskQueueItem<byte[]>
	{
		public PreviewTaskItem(Func<Task<byte[]>> pTask, CancellationToken pToken, TaskCompletionSource<byte[]> pSource)
		{
			this.Task = pTask;
			this.Token = pToken;
			this.Source = pSource;
		}

		public Func<Task<byte[]>> Task { get; }
		public CancellationToken Token { get; }
		public TaskCompletionSource<byte[]> Source { get; }
	}
}
