using SelleTro.Logging;

namespace TelbeNix.Utilities
{
	/// <summary>
	/// Settings the connectors share with the program; the program hands in its logger at start.
	/// </summary>
	public static class ConnectorUtilities
	{
		/// <summary>
		/// Null until the program sets it; the connectors then log nothing.
		/// </summary>
		public static ILogger Logger { get; set; }

		public static void Log(string pMessage)
		{
			if (Logger != null)
			{
				Logger.Log(pMessage);
			}
		}
	}
}
