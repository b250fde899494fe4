using System;

namespace TelbeNix
{
	/// <summary>
	/// A failure reported by a connector or a service, with the service's status code (-1 when
	/// there is none).
	/// </summary>
	public class CloudConnectorException : Exception
	{
		public CloudConnectorException(string pMessage)
			: this(-1, pMessage)
		{
		}

		public CloudConnectorException(int pCode, string pMessage)
			: base(pMessage)
		{
			Code = pCode;
		}

		public int Code { get; private set; }
	}
}
