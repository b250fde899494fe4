// Stand-in for the PDF engine: UniqueID, identifiers for layers, erasures and overlays, distinct within the run.
using System.Threading;

namespace Mirilix.PDF
{
	public static partial class UniqueID
	{
		static int s_iLast;

		/// <summary>A new identifier, one more than the last (from 1), safe across threads.</summary>
		public static int Get () => Interlocked.Increment (ref s_iLast);
	}
}
