/*
 * Declares the contracts the telemetry core uses to post data and check the network, the events
 * its message bus carries, and the exception a failed post raises.
 */
using System.Collections.Generic;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	interface IWebPoster
	{
		void WebPostBlob(string host, string apiKey, ApiBlob blob);
		void WebPostString(string endpoint, string json, CompressionType compressionType);
		void WebPostBytes(string endpoint, byte[] data, CompressionType compressionType);
		/// <summary>
		/// The reply's headers, or an empty dictionary when the host cannot be reached.
		/// </summary>
		IDictionary<string, string> TestPing(string host);
	}

	interface INetworkAvailability
	{
		/// <summary>
		/// IsActive can be set as well as read, while IsActiveReason is read-only.
		/// </summary>
		bool IsActive { get; set; }
		string IsActiveReason { get; }
		bool TestCommunication(string apiHost);
	}

	enum MessageBusEvent
	{
		SendDeviceInfo,
		NetworkActive
	}

	class WebPostFailed : System.Exception
	{
		public WebPostFailed(string message) : base(message) {}
	}
}
