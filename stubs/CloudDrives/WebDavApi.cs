// Stand-in for a WebDAV server (class 1) over a folder on disk, with Basic sign-in.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CloudDrives
{
	/// <summary>
	/// The drive at /dav/: OPTIONS, PROPFIND (Depth 0 or 1), GET, PUT, MKCOL and DELETE, for the
	/// one user the server was started with (name:password); without one every request is refused.
	/// </summary>
	public class WebDavApi
	{
		private static readonly XNamespace DAV = "DAV:";
		private const string PREFIX = "/dav";

		private readonly Drive m_oDrive;
		private readonly string m_sUser;

		public WebDavApi(Drive pDrive, string pUser)
		{
			m_oDrive = pDrive;
			m_sUser = pUser;
		}

		public void Map(WebApplication pApp)
		{
			foreach (string pattern in new[] { PREFIX, PREFIX + "/{**path}" })
				pApp.MapMethods(pattern, new[] { "OPTIONS", "PROPFIND", "GET", "PUT", "MKCOL", "DELETE" }, (Func<HttpContext, Task<IResult>>)Handle);
		}

		private bool IsAuthorized(HttpRequest pRequest)
		{
			string header = pRequest.Headers.Authorization.ToString();
			if (m_sUser == null || !header.StartsWith("Basic ", StringComparison.Ordinal))
				return false;
			try
			{
				return Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6))) == m_sUser;
			}
			catch (FormatException)
			{
				return false;
			}
		}

		private async Task<IResult> Handle(HttpContext pContext)
		{
			HttpRequest request = pContext.Request;
			if (!IsAuthorized(request))
			{
				pContext.Response.Headers.WWWAuthenticate = "Basic realm=\"CloudDrives\"";
				return Results.StatusCode(401);
			}
			string path = Uri.UnescapeDataString(request.Path.Value.Substring(PREFIX.Length));
			string disk = m_oDrive.ToDisk(path);
			if (disk == null)
				return Results.StatusCode(403);
			string parent = (disk == m_oDrive.Folder) ? null : Path.GetDirectoryName(disk);

			switch (request.Method)
			{
				case "OPTIONS":
					pContext.Response.Headers["DAV"] = "1";
					pContext.Response.Headers.Allow = "OPTIONS, PROPFIND, GET, PUT, MKCOL, DELETE";
					return Results.Ok();
				case "PROPFIND":
					if (!Drive.Exists(disk))
						return Results.NotFound();
					// Any Depth other than 0 is answered as depth 1 here, including a missing
					// header and "infinity". WebDAV treats a PROPFIND without Depth as infinity.
					// The request body is never read, so a prop or propname request still gets the
					// same fixed properties.
					return PropFind(disk, request.Headers["Depth"].ToString() == "0" ? 0 : 1);
				case "GET":
					return File.Exists(disk) ? Results.File(disk, "application/octet-stream") : Results.NotFound();
				case "PUT":
					if (parent == null || Directory.Exists(disk))
						return Results.StatusCode(405);
					if (!Directory.Exists(parent))
						return Results.Conflict();
					bool existed = File.Exists(disk);
					using (FileStream file = new FileStream(disk, FileMode.Create, FileAccess.Write))
						await request.Body.CopyToAsync(file);
					return existed ? Results.NoContent() : Results.StatusCode(201);
				// Any request body is ignored here. WebDAV answers a MKCOL body of a type it does
				// not support with 415.
				case "MKCOL":
					if (Drive.Exists(disk))
						return Results.StatusCode(405);
					if (!Directory.Exists(parent))
						return Results.Conflict();
					Directory.CreateDirectory(disk);
					return Results.StatusCode(201);
				default:
					if (parent == null || !Drive.Exists(disk))
						return Results.NotFound();
					Drive.Delete(disk);
					return Results.NoContent();
			}
		}

		private IResult PropFind(string pDisk, int pDepth)
		{
			XElement status = new XElement(DAV + "multistatus", new XAttribute(XNamespace.Xmlns + "D", DAV), Response(pDisk));
			if (pDepth == 1 && Directory.Exists(pDisk))
			{
				foreach (string entry in Directory.EnumerateFileSystemEntries(pDisk).OrderBy(e => e, StringComparer.Ordinal))
					status.Add(Response(entry));
			}
			string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + status.ToString(SaveOptions.DisableFormatting);
			return Results.Text(xml, "application/xml; charset=utf-8", Encoding.UTF8, 207);
		}

		private XElement Response(string pDisk)
		{
			bool folder = Directory.Exists(pDisk);
			string path = m_oDrive.ToDrivePath(pDisk);
			string href = PREFIX + string.Join("/", path.Split('/').Select(Uri.EscapeDataString)) + (folder && path != "/" ? "/" : string.Empty);
			XElement prop = new XElement(DAV + "prop",
				new XElement(DAV + "resourcetype", folder ? new XElement(DAV + "collection") : null),
				new XElement(DAV + "getlastmodified", Drive.Modified(pDisk).ToString("R")));
			if (!folder)
				prop.Add(new XElement(DAV + "getcontentlength", new FileInfo(pDisk).Length));
			return new XElement(DAV + "response",
				new XElement(DAV + "href", href),
				new XElement(DAV + "propstat", prop, new XElement(DAV + "status", "HTTP/1.1 200 OK")));
		}
	}
}
