using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace TelbeNix.WebDAV
{
	/// <summary>
	/// One resource of a PROPFIND reply: its path below the server address, and the properties
	/// the connector reads.
	/// </summary>
	public class WebDAVResource
	{
		public string Href { get; set; }

		public string Path { get; set; }

		public bool IsCollection { get; set; }

		public long Length { get; set; }

		public DateTime Modified { get; set; }
	}

	/// <summary>
	/// Reads a 207 Multi-Status reply to PROPFIND.
	/// </summary>
	public static class WebDAVMultiStatus
	{
		private static readonly XNamespace DAV = "DAV:";

		/// <summary>
		/// The PROPFIND body asking for the properties WebDAVResource holds.
		/// </summary>
		public const string PROPFIND_BODY = "<?xml version=\"1.0\" encoding=\"utf-8\"?><D:propfind xmlns:D=\"DAV:\"><D:prop><D:resourcetype/><D:getcontentlength/><D:getlastmodified/></D:prop></D:propfind>";

		/// <summary>
		/// Each response's href is made a path below pBase: with pBase "http://h/dav/", href
		/// "/dav/a/b%20c.pdf" gives "/a/b c.pdf" and the collection itself gives "/".
		/// </summary>
		public static List<WebDAVResource> Parse(string pReply, Uri pBase)
		{
			List<WebDAVResource> resources = new List<WebDAVResource>();
			string basePath = Uri.UnescapeDataString(pBase.AbsolutePath).TrimEnd('/');
			foreach (XElement response in XDocument.Parse(pReply).Descendants(DAV + "response"))
			{
				string href = (string)response.Element(DAV + "href");
				if (href == null)
					continue;
				string path = Uri.UnescapeDataString(new Uri(pBase, href.Trim()).AbsolutePath);
				if (path.StartsWith(basePath, StringComparison.Ordinal))
					path = path.Substring(basePath.Length);
				path = "/" + path.Trim('/');

				WebDAVResource resource = new WebDAVResource { Href = href.Trim(), Path = path };
				foreach (XElement prop in response.Descendants(DAV + "prop"))
				{
					XElement type = prop.Element(DAV + "resourcetype");
					if (type != null && type.Element(DAV + "collection") != null)
						resource.IsCollection = true;
					long length;
					if (long.TryParse((string)prop.Element(DAV + "getcontentlength"), out length))
						resource.Length = length;
					DateTime modified;
					if (DateTime.TryParse((string)prop.Element(DAV + "getlastmodified"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out modified))
						resource.Modified = modified;
				}
				resources.Add(resource);
			}
			return resources;
		}
	}
}
