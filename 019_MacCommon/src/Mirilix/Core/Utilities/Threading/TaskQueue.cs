using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
	/// <summary>
	/// Runs queued jobs in the order they came, at most a given number at once. Each job's result,
	/// error or cancellation goes to its item's Source; a job whose token is cancelled before it
	/// starts is not run.
	/// </summary>
	public class TaskQueue<T>
	{
		private readonly object m_oLock = new object();
		private readonly Queue<ITaskQueueItem<T>> m_oWaiting = new Queue<ITaskQueueItem<T>>();
		private readonly int m_nMaxRunning;
		private int m_nRunning;

		public TaskQueue(int pMaxRunning)
		{
			if (pMaxRunning < 1)
				throw new ArgumentOutOfRangeException(nameof(pMaxRunning));

			m_nMaxRunning = pMaxRunning;
		}

		public void Enqueue(ITaskQueueItem<T> pItem)
		{
			lock (m_oLock)
			{
				m_oWaiting.Enqueue(pItem);
			}
			StartWaiting();
		}

		private void StartWaiting()
		{
			while (true)
			{
				ITaskQueueItem<T> oItem;
				lock (m_oLock)
				{
					if (m_nRunning >= m_nMaxRunning || m_oWaiting.Count == 0)
						return;

					oItem = m_oWaiting.Dequeue();
					m_nRunning++;
				}
				_ = RunAsync(oItem);
			}
		}

		private async Task RunAsync(ITaskQueueItem<T> pItem)
		{
			try
			{
				if (pItem.Token.IsCancellationRequested)
				{
					pItem.Source.TrySetCanceled(pItem.Token);
				}
				else
				{
					pItem.Source.TrySetResult(await Task.Run(pItem.Task, pItem.Token).ConfigureAwait(false));
				}
			}
			catch (OperationCanceledException)
			{
				pItem.Source.TrySetCanceled(pItem.Token);
			}
			catch (Exception oException)
			{
				pItem.Source.TrySetException(oException);
			}
			finally
			{
				lock (m_oLock)
				{
					m_nRunning--;
				}
				StartWaiting();
			}
		}
	}
}
