/*
 * Factory contract that builds tasks from actions, optionally with a cancellation token, and
 * string-identified queues; each queue's Start takes an action.
 */
using System;
using System.Threading;

namespace SelleTro.Tasks
{
	public interface ITaskFactory
	{
		ITask CreateTask (Action pAction);
		ITask CreateTask (Action pAction, CancellationToken pToken);
		IQueue CreateQueue (string pQueueID);
	}

	public interface ITask
	{
		void Start();

		bool IsRunning { get; }
	}

	public interface IQueue
	{
		void Start (Action pAction);
	}
}
