/*
 * Wraps Task.Delay, Task.FromResult and the UTC clock for the state code.
 */
using System;
using System.Threading.Tasks;

namespace Xamarin.InsightsCore.States
{
	internal static class Utilities
	{
		public static Task Delay(int milliseconds)
		{
			return Task.Delay (milliseconds);
		}

		public static Task<T> GetCompletedTask<T>(T result)
		{
			return Task.FromResult (result);
		}

		/// <summary>
		/// Seconds since 1970-01-01 UTC.
		/// </summary>
		public static int GetUnixTimestamp()
		{
			// ToUnixTimeSeconds drops partial seconds, and the long it gives is narrowed here to
			// int.
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds ();
		}
	}
}
