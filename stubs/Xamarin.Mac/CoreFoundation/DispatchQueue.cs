// Stand-in for Apple's CoreFoundation (Xamarin.Mac): DispatchQueue.
using System;
using System.Threading;
using System.Threading.Tasks;
using Foundation;

namespace CoreFoundation
{
	/// <summary>The main queue runs blocks on the main thread; a named queue runs them one after another on a
	/// worker; a global queue runs them side by side.</summary>
	public class DispatchQueue
	{
		static readonly DispatchQueue s_main = new DispatchQueue("com.apple.main-thread", true, false);
		static readonly DispatchQueue s_global = new DispatchQueue("com.apple.root.default-qos", false, true);

		readonly bool m_isMain;
		readonly bool m_concurrent;
		readonly object m_lock = new object();
		Task m_last = Task.CompletedTask;

		DispatchQueue(string label, bool isMain, bool concurrent)
		{
			Label = label;
			m_isMain = isMain;
			m_concurrent = concurrent;
		}

		public DispatchQueue(string label) : this(label, false, false) { }

		public DispatchQueue(string label, bool concurrent) : this(label, false, concurrent) { }

		public static DispatchQueue MainQueue => s_main;

		public static DispatchQueue DefaultGlobalQueue => s_global;

		public static DispatchQueue GetGlobalQueue(DispatchQueuePriority priority) => s_global;

		public string Label { get; }

		public void DispatchAsync(Action action)
		{
			if (action == null)
				return;
			if (m_isMain)
			{
				MainLoop.Post(action);
				return;
			}
			if (m_concurrent)
			{
				Task.Run(() => Run(action));
				return;
			}
			lock (m_lock)
				m_last = m_last.ContinueWith(_ => Run(action), TaskScheduler.Default);
		}

		public void DispatchSync(Action action)
		{
			if (action == null)
				return;
			if (m_isMain)
			{
				MainLoop.Send(action);
				return;
			}
			if (m_concurrent)
			{
				action();
				return;
			}
			Task task;
			lock (m_lock)
				task = m_last = m_last.ContinueWith(_ => action(), TaskScheduler.Default);
			task.GetAwaiter().GetResult();
		}

		public void DispatchAfter(DispatchTime when, Action action)
		{
			var delay = when.Delay;
			if (delay <= TimeSpan.Zero)
			{
				DispatchAsync(action);
				return;
			}
			Timer timer = null;
			timer = new Timer(_ => { timer.Dispose(); DispatchAsync(action); }, null, delay, Timeout.InfiniteTimeSpan);
		}

		static void Run(Action action)
		{
			try { action(); }
			catch (Exception ex) { Console.Error.WriteLine("Unhandled exception on a dispatch queue: " + ex); }
		}
	}

	public enum DispatchQueuePriority
	{
		High = 2,
		Default = 0,
		Low = -2,
		Background = short.MinValue,
	}

	/// <summary>A point in time, measured from now.</summary>
	public struct DispatchTime
	{
		public static readonly DispatchTime Now = new DispatchTime(DateTime.UtcNow);
		public static readonly DispatchTime Forever = new DispatchTime(DateTime.MaxValue);

		readonly DateTime m_when;

		DispatchTime(DateTime when) { m_when = when; }

		public DispatchTime(DispatchTime when, long deltaNanoseconds) { m_when = DateTime.UtcNow.AddTicks(deltaNanoseconds / 100); }

		public DispatchTime(DispatchTime when, TimeSpan delta) { m_when = DateTime.UtcNow + delta; }

		internal TimeSpan Delay => m_when == DateTime.MaxValue ? Timeout.InfiniteTimeSpan : m_when - DateTime.UtcNow;
	}
}
