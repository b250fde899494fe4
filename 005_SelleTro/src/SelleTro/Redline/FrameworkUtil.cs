using System;

namespace SelleTro.Redline
{
	public static class FrameworkUtil
	{
		#region Public Methods

		/// <summary>
		/// Ensures a garbage collection has run followed by a wait
		/// for any pending finalizers.
		/// </summary>
		public static void Collect()
		{
			// Blocks until pending finalizers finish. Objects released by those finalizers are
			// reclaimed only by a later collection.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// Ensures a garbage collection has run followed by a wait
		/// for any pending finalizers.
		/// </summary>
		public static void Collect(int pGeneration)
		{
			// Collects pGeneration and every younger generation.
			GC.Collect(pGeneration);
			GC.WaitForPendingFinalizers();
		}

		#endregion
	}
}
