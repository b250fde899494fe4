/*
 * Holds the server whitelist and the sign-in flags for the application core.
 */
using Mirilix.Core.Application;
using VeldaTix.Cocoa;

namespace Mac.Common
{
	public class ServerProvider : IServerProvider
	{
		private ServerList _whiteList;

		public ServerProvider()
		{
		}

		public bool HasWhiteList { get { return WhiteList != null; } }

		/// <summary>
		/// Studio is turned off only when a whitelist exists but lists no servers; having no
		/// whitelist leaves it on.
		/// </summary>
		public bool DisableStudio { get { return _whiteList != null && _whiteList.Servers.Count < 1; } }

		public ServerList WhiteList
		{
			get
			{
				return _whiteList;
			}

			set
			{
				_whiteList = value;
			}
		}

		public bool WindowsAuthenticationOnly
		{
			// Always false here; the setter only logs.
			get { return false; }
			set
			{
				SelleTro.Logging.LoggerUtilities.Logger.Log("Setting windows authentication flag for Mac");
			}
		}

		public bool OpenIDAuthenticationOnly { get; set; }

		public bool ADFSAuthenticationOnly { get; set; }
	}
}
