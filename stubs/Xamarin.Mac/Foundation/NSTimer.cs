// Stand-in for Apple's Foundation (Xamarin.Mac): NSTimer.
using System;
using System.Threading;

namespace Foundation
{
	/// <summary>Fires on the main thread after its interval, once or repeatedly until invalidated.</summary>
	public class NSTimer : NSObject
	{
		readonly double m_interval;
		readonly bool m_repeats;
		readonly Action<NSTimer> m_action;
		Timer m_timer;

		public NSTimer(NSDate date, double seconds, Action<NSTimer> action, bool repeats)
		{
			m_interval = Math.Max(seconds, 0.0001);
			m_repeats = repeats;
			m_action = action;
			FireDate = date;
		}

		public static NSTimer CreateTimer(double seconds, bool repeats, Action<NSTimer> block) => new NSTimer(NSDate.FromTimeIntervalSinceNow(seconds), seconds, block, repeats);

		public static NSTimer CreateScheduledTimer(double seconds, Action<NSTimer> block) => CreateScheduledTimer(seconds, false, block);

		public static NSTimer CreateScheduledTimer(double seconds, bool repeats, Action<NSTimer> block) => CreateTimer(seconds, repeats, block).Schedule();

		public static NSTimer CreateRepeatingScheduledTimer(double seconds, Action<NSTimer> block) => CreateScheduledTimer(seconds, true, block);

		public static NSTimer CreateRepeatingScheduledTimer(TimeSpan when, Action<NSTimer> block) => CreateScheduledTimer(when.TotalSeconds, true, block);

		public static NSTimer CreateScheduledTimer(TimeSpan when, Action<NSTimer> block) => CreateScheduledTimer(when.TotalSeconds, false, block);

		/// <summary>
		/// Setting this does not move the next firing, which Schedule times from the interval
		/// alone; Apple's timer reschedules itself to the new date.
		/// </summary>
		public NSDate FireDate { get; set; }

		public double TimeInterval => m_repeats ? m_interval : 0;

		public bool IsValid { get; private set; } = true;

		internal NSTimer Schedule()
		{
			if (m_timer != null || !IsValid)
				return this;
			var due = TimeSpan.FromSeconds(m_interval);
			m_timer = new Timer(_ => MainLoop.Post(() => { if (IsValid) Fire(); }), null, due, m_repeats ? due : Timeout.InfiniteTimeSpan);
			return this;
		}

		public void Fire()
		{
			m_action?.Invoke(this);
			if (!m_repeats)
				Invalidate();
		}

		public void Invalidate()
		{
			IsValid = false;
			m_timer?.Dispose();
			m_timer = null;
		}
	}
}
