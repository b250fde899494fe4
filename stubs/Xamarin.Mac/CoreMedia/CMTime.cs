// Stand-in for Apple's CoreMedia (Xamarin.Mac): CMTime.
using System;

namespace CoreMedia
{
	/// <summary>A time as value / timescale seconds.</summary>
	public struct CMTime
	{
		public static readonly CMTime Zero = new CMTime(0, 1);

		public CMTime(long value, int timescale)
		{
			Value = value;
			TimeScale = timescale;
		}

		public long Value;
		public int TimeScale;

		public double Seconds => TimeScale == 0 ? 0 : (double)Value / TimeScale;

		public static CMTime FromSeconds(double seconds, int preferredTimeScale) => new CMTime((long)Math.Round(seconds * preferredTimeScale), preferredTimeScale);
	}
}
