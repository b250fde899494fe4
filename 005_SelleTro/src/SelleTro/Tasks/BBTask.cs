using System;
using System.Threading.Tasks;
using System.Threading;
using CoreFoundation;
using SelleTro.Tasks;
using Mirilix.PDF.Util;
using System.Security.Cryptography;
#if MAC
using Mirilix; 
#endif

namespace SelleTro.Tasks
{
	public class BBTask : ITask
	{
		#region Private members

		private Task m_oTask;

		#endregion

		public BBTask(Action pAction)
		{
			m_oTask = new Task(pAction);
		}

		public BBTask(Action pAction, CancellationToken pToken)
		{
			m_oTask = new Task(pAction, pToken);
		}

		#region ITask Implementation

		public void Start()
		{
			m_oTask.Start();
		}

		public bool IsRunning
		{
			get { return m_oTask.Status == TaskStatus.Running; }
		}

		#endregion
	}

	public class BBQueue : IQueue
	{
		#region Private Members
		private DispatchQueue m_oDispatchQueue;
		#endregion

		public BBQueue(string pQueueID)
		{
			m_oDispatchQueue = new DispatchQueue(pQueueID);
		}

		#region IQueue Implementation
		public void Start(Action pAction)
		{
			this.m_oDispatchQueue.DispatchAsync(() =>
			{
				pAction();
			});
		}
		#endregion

	}
}

namespace SelleTro.Tasks
{
	public class BBTaskFactory : ITaskFactory
	{
		public BBTaskFactory()
		{
		}

		#region ITaskFactory Implementation
		public ITask CreateTask(Action pAction)
		{
			return new BBTask(pAction);
		}

		public ITask CreateTask(Action pAction, CancellationToken pToken)
		{
			return new BBTask(pAction, pToken);
		}

		public IQueue CreateQueue(string pQueueID)
		{
			return new BBQueue(pQueueID);
		}
		#endregion
	}
}
