/*
 * Holds one payload bound for an API endpoint together with its API revision, either as a ready
 * string or as an Envelope whose text is produced when DataString is first read and then kept.
 * Hashing and equality both use the concatenation of endpoint, revision and data text, so
 * comparing or hashing a blob forces that text to be built.
 */
using System;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;
namespace Xamarin.InsightsCore
{
	using Xamarin.InsightsCore.Attributes;

	class ApiBlob
	{
		public readonly int ApiRevision;
		string dataStringLazyCached;
		public readonly string Endpoint;
		[JsonIgnore] public readonly long Timestamp;
		[JsonIgnore] public readonly long InTimestampOrder;
		readonly Envelope envelope;

		public string DataString
		{
			get
			{
				// An empty string counts as not yet built, so an envelope that serializes to empty
				// text is serialized again on every read.
				if (string.IsNullOrEmpty (dataStringLazyCached))
					dataStringLazyCached = envelope.ToString ();
				return dataStringLazyCached;
			}
		}

		public ApiBlob(string endpoint, int apiRevision, string dataString) {
			dataStringLazyCached = dataString;
			ApiRevision = apiRevision;
			Endpoint = endpoint;
		}

		public ApiBlob(string endpoint, Envelope dataEnvelope)
		{
			envelope = dataEnvelope;
			Endpoint = endpoint;
			ApiRevision = dataEnvelope.ApiRevision;
			Timestamp = dataEnvelope.Timestamp;
			InTimestampOrder = dataEnvelope.InTimestampOrder;
		}

		/// <summary>
		/// Builds the text now rather than on first read, replacing whatever was cached; it reads
		/// the envelope, which only the Envelope constructor sets.
		/// </summary>
		public void LazyCacheDataString()
		{
			dataStringLazyCached = envelope.ToString ();
		}

		public override int GetHashCode () {
			return (Endpoint + ApiRevision + DataString).GetHashCode ();
		}

		public override bool Equals (Object obj) {
			return obj != null && obj.GetHashCode () == GetHashCode ();
		}

		public override string ToString ()
		{
			return string.Format ("{0}({1}): {2}", Endpoint, ApiRevision, DataString);
		}

		public string GetApiPath (string apiKey)
		{
			// For endpoint "e" and revision 3 with key K, this gives "e?apikey=K&apiRevision=3".
			return string.Format ("{0}?apikey={1}&apiRevision={2}", Endpoint, apiKey, ApiRevision);
		}
	}
}
