// Stand-in for Mindscape.Raygun4Net (the Raygun crash reporter): RaygunMessage and its details.
using System;
using System.Collections;

namespace Mindscape.Raygun4Net
{
	public class RaygunMessage
	{
		public RaygunMessage(Exception exception)
		{
			OccurredOn = DateTime.UtcNow;
			Details = new RaygunMessageDetails { Error = exception };
		}

		public DateTime OccurredOn { get; }

		public RaygunMessageDetails Details { get; }
	}

	public class RaygunMessageDetails
	{
		/// <summary>
		/// The exception itself here; Raygun4Net holds a RaygunErrorMessage built from it instead.
		/// </summary>
		public Exception Error { get; set; }

		public IDictionary UserCustomData { get; set; }
	}

	public class RaygunSendingMessageEventArgs : EventArgs
	{
		public RaygunSendingMessageEventArgs(RaygunMessage message) { Message = message; }

		public RaygunMessage Message { get; }

		public bool Cancel { get; set; }
	}
}
