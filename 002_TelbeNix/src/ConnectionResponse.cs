namespace TelbeNix
{
	/// <summary>
	/// What a finished request hands to its callback: the HTTP status code and the body as text.
	/// </summary>
	public class ConnectionResponse
	{
		public ConnectionResponse()
		{
		}

		public int StatusCode { get; set; }

		public string Response { get; set; }
	}
}
