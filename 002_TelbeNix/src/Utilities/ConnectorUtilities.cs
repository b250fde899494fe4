using System;
using System.Threading;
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

		/// <summary>
		/// For a drive with no lookup by path: walks pPath down from pConnector's root directory by
		/// name (ignoring case), one folder listing per level. A failed listing is reported once
		/// through pFailed; a name that is not there reports 404.
		/// </summary>
		public static void GetEntityByPath(ICloudConnector pConnector, string pPath, Action<ICloudEntry> pComplete, Action<int, string> pFailed, CancellationToken pToken)
		{
			ICloudDirectory directory = null;
			bool failed = false;
			Action<int, string> failedOnce = (code, error) => { failed = true; pFailed(code, error); };
			pConnector.GetRootDirectory(root => directory = root, failedOnce, pToken);
			ICloudEntry entry = directory;
			foreach (string name in pPath.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (failed)
					return;
				entry = (directory != null) ? directory.Entries.Find(e => string.Compare(e.Name, name, StringComparison.OrdinalIgnoreCase) == 0) : null;
				directory = null;
				if (entry is ICloudDirectory)
				{
					pConnector.GetDirectory(entry as ICloudDirectory, dir => directory = dir, failedOnce, pToken);
					entry = directory;
				}
				if (entry == null)
					break;
			}

			if (failed)
				return;
			if (entry != null)
				pComplete(entry);
			else
				WebUtilities.FileNotFoundError(pFailed);
		}
	}
}
