using System.Collections.Generic;
using System.Threading;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore.Json
{
	/// <summary>
	/// One event's data, stamped with the second it was made and its place among the envelopes
	/// made in that second; ToString gives the JSON sent as the blob's DataString.
	/// </summary>
	internal class Envelope
	{
		static long inTimestampCounter;

		public readonly int ApiRevision;
		public readonly long Timestamp;
		public readonly long InTimestampOrder;
		readonly IDictionary<string, object> data;

		public Envelope(int apiRevision, IDictionary<string, object> data)
		{
			ApiRevision = apiRevision;
			Timestamp = Utilities.GetUnixTimestamp ();
			InTimestampOrder = Interlocked.Increment (ref inTimestampCounter);
			this.data = data;
		}

		public override string ToString ()
		{
			return TinyJson.Serialize (data);
		}
	}
}
