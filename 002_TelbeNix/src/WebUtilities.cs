using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace TelbeNix
{
	/// <summary>
	/// Helpers the connectors share for URLs, paths, header values, status codes and failure
	/// callbacks, and the setting that points every service request at another server.
	/// </summary>
	public static class WebUtilities
	{
		/// <summary>
		/// Address the service sign-in pages send the browser back to once the user has allowed
		/// access; the code comes back as its "code" query value.
		/// </summary>
		public const string AUTHENTICATED_URL = "http://127.0.0.1/authenticated";

		/// <summary>
		/// Name of the environment variable that gives ServiceAddress its starting value.
		/// </summary>
		public const string SERVICE_ADDRESS_VARIABLE = "TELBENIX_SERVICE_ADDRESS";

		/// <summary>
		/// Hosts of the cloud services the connectors call; a host ending in one of the suffixes
		/// (an account subdomain) counts too.
		/// </summary>
		private static readonly string[] s_aServiceHosts =
		{
			"api.dropbox.com", "api.dropboxapi.com", "content.dropboxapi.com", "api-content.dropbox.com", "www.dropbox.com",
			"www.box.com", "upload.box.com", "api.box.com", "account.box.com",
			"secure.sharefile.com"
		};

		private static readonly string[] s_aServiceHostSuffixes = { ".sf-api.com", ".sharefile.com" };

		static WebUtilities()
		{
			ServiceAddress = Environment.GetEnvironmentVariable(SERVICE_ADDRESS_VARIABLE);
		}

		/// <summary>
		/// When set (for example "http://127.0.0.1:5080"), every request to a cloud service host goes
		/// to this address instead, with the same path and query. Empty or null leaves the service
		/// addresses as they are.
		/// </summary>
		public static string ServiceAddress { get; set; }

		public static bool IsServiceHost(string pHost)
		{
			foreach (string host in s_aServiceHosts)
			{
				if (string.Equals(host, pHost, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			foreach (string suffix in s_aServiceHostSuffixes)
			{
				if (pHost.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gives the URL to send a service request to: pUrl itself, or pUrl moved to ServiceAddress
		/// when that is set and pUrl names a cloud service host.
		/// </summary>
		public static string MapServiceUrl(string pUrl)
		{
			Uri uri;
			if (string.IsNullOrEmpty(ServiceAddress) || !Uri.TryCreate(pUrl, UriKind.Absolute, out uri) || !IsServiceHost(uri.Host))
			{
				return pUrl;
			}
			return ServiceAddress.TrimEnd('/') + uri.PathAndQuery;
		}

		/// <summary>
		/// Escapes a path for use in a URL, keeping its separators.
		/// </summary>
		public static string EncodeUrl(string pPath)
		{
			if (string.IsNullOrEmpty(pPath))
			{
				return string.Empty;
			}
			return Uri.EscapeDataString(pPath).Replace("%2F", "/");
		}

		/// <summary>
		/// JSON sent in a header must be plain ASCII: every other character is written as a \uXXXX
		/// escape, which the JSON reader on the other side turns back into the character.
		/// </summary>
		public static string ConvertUnicodeForHeaderValue(string pValue)
		{
			if (pValue == null)
			{
				return null;
			}
			StringBuilder builder = new StringBuilder(pValue.Length);
			foreach (char c in pValue)
			{
				if (c > 0x7E)
					builder.AppendFormat("\\u{0:x4}", (int)c);
				else
					builder.Append(c);
			}
			return builder.ToString();
		}

		public static bool CheckCancelToken(this CancellationToken pToken)
		{
			return pToken.IsCancellationRequested;
		}

		/// <summary>
		/// The last name of a path: "/a/b" gives "b", and "" or "/" give "".
		/// </summary>
		public static string StripFolder(this string pPath)
		{
			if (string.IsNullOrEmpty(pPath))
			{
				return string.Empty;
			}
			return Path.GetFileName(pPath.TrimEnd('/', '\\'));
		}

		/// <summary>
		/// The part of pPath below pFolder, e.g. folder "/a" and path "/a/b/c" give "b/c"; a path that
		/// is not below pFolder gives its last name. The leading and trailing separators of the result
		/// are removed unless asked to keep them.
		/// </summary>
		public static string StripFolder(this string pFolder, string pPath, bool pIgnoreCase = true, bool pKeepLeadingSeparator = false, bool pKeepTrailingSeparator = false)
		{
			if (pPath == null)
			{
				return string.Empty;
			}
			string folder = (pFolder ?? string.Empty).TrimEnd('/', '\\');
			StringComparison comparison = pIgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

			string result;
			if (pPath.StartsWith(folder, comparison) && (pPath.Length == folder.Length || pPath[folder.Length] == '/' || pPath[folder.Length] == '\\'))
				result = pPath.Substring(folder.Length);
			else
				result = "/" + StripFolder(pPath);

			if (!pKeepLeadingSeparator)
				result = result.TrimStart('/', '\\');
			if (!pKeepTrailingSeparator)
				result = result.TrimEnd('/', '\\');
			return result;
		}

		public static void ExecuteFailedCallback(int pCode, string pMessage, Action<int, string> pFailed)
		{
			if (pFailed != null)
			{
				pFailed(pCode, pMessage);
			}
		}

		public static void FileNotFoundError(Action<int, string> pFailed)
		{
			ExecuteFailedCallback(404, "File Not Found", pFailed);
		}

		/// <summary>
		/// Anything outside 2xx is an error, including the 0 and -1 the connectors use for a
		/// cancelled or failed request.
		/// </summary>
		public static bool IsErrorHttpStatusCode(int pCode)
		{
			return pCode < 200 || pCode > 299;
		}

		public static string GetMessageForStatusCode(int pCode)
		{
			switch (pCode)
			{
				case 0:
					return "The operation was canceled.";
				case -1:
					return "The server could not be reached.";
				default:
					return string.Format("The server replied {0} ({1}).", pCode, (HttpStatusCode)pCode);
			}
		}
	}
}
