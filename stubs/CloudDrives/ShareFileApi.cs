// Stand-in for the ShareFile API v3 (OData items) over a folder on disk.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CloudDrives
{
	/// <summary>
	/// Items addressed as Items(id); the folders at the top of the drive are the user's top
	/// folders. Each item names its kind in "odata.metadata" against the account's own address
	/// (https://SUBDOMAIN.sf-api.com/sf/v3/), as the service does. Uploads go in two steps: Upload
	/// gives a ChunkUri on this server, which takes the multipart body.
	/// </summary>
	public class ShareFileApi
	{
		private readonly CloudDrivesServer m_oServer;
		private readonly Drive m_oDrive;
		private readonly ConcurrentDictionary<string, string> m_oUploads = new ConcurrentDictionary<string, string>();

		public ShareFileApi(CloudDrivesServer pServer, Drive pDrive)
		{
			m_oServer = pServer;
			m_oDrive = pDrive;
		}

		private string BaseUrl
		{
			get { return "https://" + m_oServer.Subdomain + ".sf-api.com/sf/v3/"; }
		}

		public void Map(WebApplication pApp)
		{
			pApp.MapGet("/sf/v3/Users/TopFolders", (Func<HttpContext, Task<IResult>>)(c => Authorized(c, () => Task.FromResult(TopFolders()))));
			// Items(id) and Items(id)/Action: the id sits inside the path segment.
			pApp.MapMethods("/sf/v3/{item}/{action?}", new[] { "GET", "POST", "DELETE" }, (HttpContext c, string item, string action) => Authorized(c, () => ItemRequest(c, item, action)));
			pApp.MapPost("/sf/upload/{ticket}", (HttpContext c, string ticket) => Upload(c, ticket));
		}

		private async Task<IResult> Authorized(HttpContext pContext, Func<Task<IResult>> pHandler)
		{
			if (!m_oServer.IsAuthorized(pContext.Request))
				return Error(401, "Unauthorized", "Unauthorized");
			return await pHandler();
		}

		private static IResult Error(int pStatus, string pCode, string pMessage)
		{
			JsonObject error = new JsonObject { ["code"] = pCode, ["message"] = new JsonObject { ["lang"] = "en-US", ["value"] = pMessage } };
			return Results.Text(error.ToJsonString(), "application/json", null, pStatus);
		}

		private static IResult Json(JsonNode pNode, int pStatus = 200)
		{
			return Results.Text(pNode.ToJsonString(), "application/json", null, pStatus);
		}

		private string IdOf(string pDiskPath)
		{
			return (Directory.Exists(pDiskPath) ? "fo" : "fi") + m_oDrive.IdOf(pDiskPath);
		}

		private string Find(string pId)
		{
			if (pId == null || pId.Length != 18)
				return null;
			string disk = m_oDrive.FindById(pId.Substring(2));
			return (disk != null && IdOf(disk) == pId) ? disk : null;
		}

		private JsonObject Item(string pDiskPath, bool pChildren)
		{
			bool folder = Directory.Exists(pDiskPath);
			JsonObject item = new JsonObject
			{
				["odata.metadata"] = BaseUrl + "$metadata#Items/ShareFile.Api.Models." + (folder ? "Folder" : "File") + "@Element",
				["Id"] = IdOf(pDiskPath),
				["Name"] = Path.GetFileName(pDiskPath),
				["CreationDate"] = Drive.IsoTime(Drive.Modified(pDiskPath)),
				["FileSizeInKB"] = (Drive.SizeOf(pDiskPath) + 999) / 1000
			};
			if (folder)
			{
				string[] entries = Directory.EnumerateFileSystemEntries(pDiskPath).OrderBy(e => e, StringComparer.Ordinal).ToArray();
				item["FileCount"] = entries.Length;
				if (pChildren)
					item["Children"] = new JsonArray(entries.Select(e => (JsonNode)Item(e, false)).ToArray());
			}
			return item;
		}

		private IResult TopFolders()
		{
			JsonArray folders = new JsonArray(Directory.EnumerateDirectories(m_oDrive.Folder).OrderBy(e => e, StringComparer.Ordinal).Select(e => (JsonNode)Item(e, false)).ToArray());
			return Json(new JsonObject { ["odata.metadata"] = BaseUrl + "$metadata#Items", ["value"] = folders });
		}

		private async Task<IResult> ItemRequest(HttpContext pContext, string pItem, string pAction)
		{
			Match match = Regex.Match(pItem, @"^Items\(([^)]*)\)$");
			if (!match.Success)
				return Error(404, "NotFound", "Unknown resource");
			string disk = Find(match.Groups[1].Value);
			if (disk == null)
				return Error(404, "NotFound", "Item not found");
			string method = pContext.Request.Method;

			if (pAction == null && method == "GET")
				return Json(Item(disk, pContext.Request.Query["$expand"].ToString().Contains("Children")));
			if (pAction == null && method == "DELETE")
			{
				Drive.Delete(disk);
				return Results.NoContent();
			}
			// The bytes are served directly and any redirect query value is ignored. The ShareFile
			// service by default answers Download with a redirect to the download link rather than
			// the content.
			if (pAction == "Download" && method == "GET" && File.Exists(disk))
				return Results.File(disk, "application/octet-stream");
			if (pAction == "Upload" && method == "GET" && Directory.Exists(disk))
			{
				string ticket = Guid.NewGuid().ToString("N");
				m_oUploads[ticket] = disk;
				string chunkUri = pContext.Request.Scheme + "://" + pContext.Request.Host + "/sf/upload/" + ticket;
				return Json(new JsonObject { ["Method"] = "Standard", ["ChunkUri"] = chunkUri });
			}
			if (pAction == "Folder" && method == "POST" && Directory.Exists(disk))
				return await CreateFolder(pContext, disk);
			return Error(400, "BadRequest", "Not supported for this item");
		}

		private async Task<IResult> CreateFolder(HttpContext pContext, string pParent)
		{
			JsonNode body;
			try
			{
				body = await JsonNode.ParseAsync(pContext.Request.Body);
			}
			catch (JsonException)
			{
				return Error(400, "BadRequest", "Could not parse JSON");
			}
			string name = (string)body?["Name"];
			if (string.IsNullOrEmpty(name) || Path.GetFileName(name) != name || name == "." || name == "..")
				return Error(400, "BadRequest", "Invalid folder name");
			string disk = Path.Combine(pParent, name);
			if (Drive.Exists(disk))
				return Error(409, "Conflict", "An item with this name already exists");
			Directory.CreateDirectory(disk);
			return Json(Item(disk, false));
		}

		/// <summary>
		/// The ChunkUri: a multipart body whose file part goes into the folder the ticket was given
		/// for; an existing file of that name is replaced.
		/// </summary>
		private async Task<IResult> Upload(HttpContext pContext, string pTicket)
		{
			string folder;
			if (!m_oUploads.TryRemove(pTicket, out folder) || !Directory.Exists(folder))
				return Error(404, "NotFound", "Upload not found");
			var parts = await Drive.ReadMultipart(pContext.Request);
			if (parts == null)
				return Error(400, "BadRequest", "multipart/form-data body expected");
			var file = parts.FirstOrDefault(p => Drive.DispositionValue(p.Key, "filename") != null);
			string name = (file.Key == null) ? null : Drive.DispositionValue(file.Key, "filename");
			if (string.IsNullOrEmpty(name) || Path.GetFileName(name) != name)
				return Error(400, "BadRequest", "No file part");
			string disk = Path.Combine(folder, name);
			if (Directory.Exists(disk))
				return Error(409, "Conflict", "A folder with this name already exists");
			await File.WriteAllBytesAsync(disk, file.Value);
			return Json(Item(disk, false));
		}
	}
}
