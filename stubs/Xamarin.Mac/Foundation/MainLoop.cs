// Stand-in for Apple's Foundation (Xamarin.Mac): the main thread's run loop that the main-thread dispatchers feed.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Foundation
{
	/// <summary>
	/// The main thread's work queue. Once a thread has claimed the main role (NSApplication.Init or Main), work
	/// posted from anywhere runs on that thread, in the order it was posted, while the loop runs. Before that
	/// (for instance in a library host) work posted runs on one serial worker, still in order.
	/// </summary>
	internal static class MainLoop
	{
		static readonly object s_lock = new object();
		static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();
		static Thread s_mainThread;
		static volatile bool s_running;
		static Task s_serial = Task.CompletedTask;

		public static bool HasMainThread => s_mainThread != null;

		public static bool IsMainThread => s_mainThread == null || s_mainThread == Thread.CurrentThread;

		public static bool IsRunning => s_running;

		public static void ClaimMainThread()
		{
			lock (s_lock)
			{
				if (s_mainThread == null)
				{
					s_mainThread = Thread.CurrentThread;
					// as on the Mac, an await begun on the main thread goes on there
					SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
				}
			}
		}

		/// <summary>The main thread's synchronization context: what is posted to it runs on the main loop.</summary>
		sealed class MainThreadContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));

			public override void Send(SendOrPostCallback d, object state) => MainLoop.Send(() => d(state));

			public override SynchronizationContext CreateCopy() => this;
		}

		public static void Post(Action action)
		{
			if (action == null)
				return;
			if (s_mainThread != null)
			{
				s_queue.Add(action);
				return;
			}
			lock (s_lock)
				s_serial = s_serial.ContinueWith(_ => RunOne(action), TaskScheduler.Default);
		}

		public static void Send(Action action)
		{
			if (action == null)
				return;
			if (IsMainThread || !s_running)
			{
				action();
				return;
			}
			Exception error = null;
			using (var done = new ManualResetEventSlim(false))
			{
				s_queue.Add(() =>
				{
					try { action(); }
					catch (Exception ex) { error = ex; }
					finally { done.Set(); }
				});
				done.Wait();
			}
			if (error != null)
				throw new AggregateException(error);
		}

		/// <summary>Runs posted work on the calling (main) thread until <paramref name="stop"/> says so.</summary>
		public static void Run(Func<bool> stop)
		{
			ClaimMainThread();
			// a modal run nests in the main loop: once it ends, the loop around it still runs
			bool outer = s_running;
			s_running = true;
			try
			{
				while (!stop())
				{
					Action action;
					if (s_queue.TryTake(out action, 100))
						RunOne(action);
				}
			}
			finally
			{
				s_running = outer;
			}
		}

		/// <summary>Runs the work already waiting, then returns.</summary>
		public static void RunPending()
		{
			Action action;
			int count = s_queue.Count;
			while (count-- > 0 && s_queue.TryTake(out action))
				RunOne(action);
		}

		static void RunOne(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("Unhandled exception on the main thread: " + ex);
			}
		}
	}
}
