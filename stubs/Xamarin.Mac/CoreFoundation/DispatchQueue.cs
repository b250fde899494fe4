// Stand-in for Apple's CoreFoundation (Xamarin.Mac): DispatchQueue.
using System;
using System.Threading.Tasks;

namespace CoreFoundation
{
	/// <summary>A named (serial) queue: runs its blocks one after another on a worker.</summary>
	public class DispatchQueue
	{
		readonly object m_lock = new object();
		Task m_last = Task.CompletedTask;

		public DispatchQueue(string label) { }

		public void DispatchAsync(Action action)
		{
			if (action == null)
				return;
			lock (m_lock)
				m_last = m_last.ContinueWith(_ => Run(action), TaskScheduler.Default);
		}

		static void Run(Action action)
		{
			try { action(); }
			catch (Exception ex) { Console.Error.WriteLine("Unhandled exception on a dispatch queue: " + ex); }
		}
	}
}
