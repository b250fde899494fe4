// Stand-in for Apple's Foundation (Xamarin.Mac): NSOperationQueue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Foundation
{
	/// <summary>The main queue runs its operations on the main thread; another queue runs them on worker threads,
	/// one after another while MaxConcurrentOperationCount is 1, otherwise side by side.</summary>
	public class NSOperationQueue : NSObject
	{
		static readonly NSOperationQueue s_main = new NSOperationQueue(true);

		readonly bool m_isMain;
		readonly object m_lock = new object();
		Task m_last = Task.CompletedTask;

		NSOperationQueue(bool isMain) { m_isMain = isMain; MaxConcurrentOperationCount = 1; }

		public NSOperationQueue() : this(false) { MaxConcurrentOperationCount = -1; }

		public static NSOperationQueue MainQueue => s_main;

		public nint MaxConcurrentOperationCount { get; set; }

		public string Name { get; set; }

		public bool Suspended { get; set; }

		public void AddOperation(Action operation)
		{
			if (operation == null)
				return;
			if (m_isMain)
			{
				MainLoop.Post(operation);
				return;
			}
			Action run = () =>
			{
				try { operation(); }
				catch (Exception ex) { Console.Error.WriteLine("Unhandled exception in an operation: " + ex); }
			};
			lock (m_lock)
			{
				if (MaxConcurrentOperationCount == 1)
					m_last = m_last.ContinueWith(_ => run(), TaskScheduler.Default);
				else
					m_last = Task.WhenAll(m_last, Task.Run(run));
			}
		}

		readonly List<NSOperation> m_operations = new List<NSOperation>();

		public NSQualityOfService QualityOfService { get; set; } = NSQualityOfService.Default;

		/// <summary>The operations added and not yet started.</summary>
		public NSOperation[] Operations
		{
			get { lock (m_operations) return m_operations.ToArray(); }
		}

		/// <summary>Queues the operation; each turn of the queue starts the waiting operation of highest priority,
		/// the earliest added first among equals.</summary>
		public void AddOperation(NSOperation op)
		{
			if (op == null)
				return;
			lock (m_operations)
				m_operations.Add(op);
			AddOperation(() =>
			{
				NSOperation next;
				lock (m_operations)
				{
					next = m_operations.OrderByDescending(o => (long)o.QueuePriority).FirstOrDefault();
					if (next != null)
						m_operations.Remove(next);
				}
				next?.Start();
			});
		}
	}
}
