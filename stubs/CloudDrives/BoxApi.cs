// Stand-in for the Box API 2.0 (www and upload endpoints) over a folder on disk.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CloudDrives
{
	/// <summary>
	/// Folders and files addressed by ID (the root folder is "0", named "All Files"); errors are
	/// {"type":"error","status","code","message"} with the same HTTP status. A download answers
	/// with a redirect to a one-time address, as Box does.
	/// </summary>
	public class BoxApi
	{
		private const string ROOT_ID = "0";

		private readonly CloudDrivesServer m_oServer;
		private readonly Drive m_oDrive;
		private readonly ConcurrentDictionary<string, string> m_oDownloads = new ConcurrentDictionary<string, string>();

		public BoxApi(CloudDrivesServer pServer, Drive pDrive)
		{
			m_oServer = pServer;
			m_oDrive = pDrive;
		}

		public void Map(WebApplication pApp)
		{
			pApp.MapGet("/api/2.0/folders/{id}", (HttpContext c, string id) => Authorized(c, () => GetFolder(c, id)));
			pApp.MapPost("/api/2.0/folders", (Func<HttpContext, Task<IResult>>)(c => Authorized(c, () => CreateFolder(c))));
			pApp.MapDelete("/api/2.0/folders/{id}", (HttpContext c, string id) => Authorized(c, () => DeleteFolder(c, id)));
			pApp.MapGet("/api/2.0/files/{id}", (HttpContext c, string id) => Authorized(c, () => Task.FromResult(GetFile(id))));
			pApp.MapDelete("/api/2.0/files/{id}", (HttpContext c, string id) => Authorized(c, () => Task.FromResult(DeleteFile(id))));
			pApp.MapGet("/api/2.0/files/{id}/content", (HttpContext c, string id) => Authorized(c, () => Task.FromResult(Download(id))));
			pApp.MapPost("/api/2.0/files/content", (Func<HttpContext, Task<IResult>>)(c => Authorized(c, () => Upload(c, null))));
			pApp.MapPost("/api/2.0/files/{id}/content", (HttpContext c, string id) => Authorized(c, () => Upload(c, id)));
			pApp.MapGet("/boxcloud/{ticket}", (string ticket) => DownloadData(ticket));
		}

		private async Task<IResult> Authorized(HttpContext pContext, Func<Task<IResult>> pHandler)
		{
			if (!m_oServer.IsAuthorized(pContext.Request))
				return Results.StatusCode(401);
			return await pHandler();
		}

		private static IResult Error(int pStatus, string pCode, string pMessage)
		{
			JsonObject error = new JsonObject
			{
				["type"] = "error", ["status"] = pStatus, ["code"] = pCode, ["message"] = pMessage,
				["request_id"] = Guid.NewGuid().ToString("N")
			};
			return Results.Text(error.ToJsonString(), "application/json", null, pStatus);
		}

		private static IResult Json(JsonNode pNode, int pStatus = 200)
		{
			return Results.Text(pNode.ToJsonString(), "application/json", null, pStatus);
		}

		private string IdOf(string pDiskPath)
		{
			// Box IDs are numbers.
			return pDiskPath == m_oDrive.Folder ? ROOT_ID : ulong.Parse(m_oDrive.IdOf(pDiskPath), System.Globalization.NumberStyles.HexNumber).ToString();
		}

		/// <summary>
		/// The folder (Directory.Exists) or file with that ID on disk, or null.
		/// </summary>
		private string Find(string pId)
		{
			if (pId == ROOT_ID)
				return m_oDrive.Folder;
			ulong number;
			if (!ulong.TryParse(pId, out number))
				return null;
			return m_oDrive.FindById(number.ToString("x16"));
		}

		private JsonObject Item(string pDiskPath)
		{
			bool folder = Directory.Exists(pDiskPath);
			JsonObject item = new JsonObject
			{
				["type"] = folder ? "folder" : "file",
				["id"] = IdOf(pDiskPath),
				["name"] = pDiskPath == m_oDrive.Folder ? "All Files" : Path.GetFileName(pDiskPath),
				["size"] = Drive.SizeOf(pDiskPath),
				["modified_at"] = Drive.IsoTime(Drive.Modified(pDiskPath))
			};
			if (pDiskPath != m_oDrive.Folder)
			{
				string parent = Path.GetDirectoryName(pDiskPath);
				item["parent"] = new JsonObject { ["type"] = "folder", ["id"] = IdOf(parent), ["name"] = parent == m_oDrive.Folder ? "All Files" : Path.GetFileName(parent) };
				// Box items carry path_collection, a list of ancestor folders; this stub gives a
				// plain path string instead, which Box has no such field for.
				item["path"] = m_oDrive.ToDrivePath(parent);
			}
			return item;
		}

		/// <summary>
		/// The folder with one page of its items, as limit and offset ask (at most 1000).
		/// </summary>
		private Task<IResult> GetFolder(HttpContext pContext, string pId)
		{
			string disk = Find(pId);
			if (disk == null || !Directory.Exists(disk))
				return Task.FromResult(Error(404, "not_found", "Not Found"));
			int limit, offset;
			if (!int.TryParse(pContext.Request.Query["limit"], out limit))
				limit = 100;
			limit = Math.Clamp(limit, 1, 1000);
			int.TryParse(pContext.Request.Query["offset"], out offset);

			string[] entries = Directory.EnumerateFileSystemEntries(disk).OrderBy(e => e, StringComparer.Ordinal).ToArray();
			JsonArray page = new JsonArray();
			foreach (string entry in entries.Skip(Math.Max(0, offset)).Take(limit))
			{
				JsonObject item = Item(entry);
				item.Remove("parent");
				item.Remove("path");
				page.Add(item);
			}
			JsonObject folder = Item(disk);
			folder["item_collection"] = new JsonObject { ["total_count"] = entries.Length, ["offset"] = offset, ["limit"] = limit, ["entries"] = page };
			return Task.FromResult(Json(folder));
		}

		private async Task<IResult> CreateFolder(HttpContext pContext)
		{
			JsonNode body;
			try
			{
				body = await JsonNode.ParseAsync(pContext.Request.Body);
			}
			catch (JsonException)
			{
				return Error(400, "bad_request", "Could not parse JSON");
			}
			string name = (string)body?["name"];
			string parent = Find((string)body?["parent"]?["id"] ?? string.Empty);
			if (string.IsNullOrEmpty(name) || name.Contains('/') || name.Contains('\\') || name == "." || name == "..")
				return Error(400, "bad_request", "Invalid folder name");
			if (parent == null || !Directory.Exists(parent))
				return Error(404, "not_found", "Parent folder not found");
			string disk = Path.Combine(parent, name);
			if (Drive.Exists(disk))
				return Error(409, "item_name_in_use", "Item with the same name already exists");
			Directory.CreateDirectory(disk);
			return Json(Item(disk), 201);
		}

		private Task<IResult> DeleteFolder(HttpContext pContext, string pId)
		{
			string disk = Find(pId);
			if (disk == null || !Directory.Exists(disk) || disk == m_oDrive.Folder)
				return Task.FromResult(Error(404, "not_found", "Not Found"));
			if (pContext.Request.Query["recursive"] != "true" && Directory.EnumerateFileSystemEntries(disk).Any())
				return Task.FromResult(Error(400, "folder_not_empty", "Cannot delete - folder not empty"));
			// Box moves a deleted folder to the trash; here it is removed from disk for good.
			Directory.Delete(disk, true);
			return Task.FromResult(Results.NoContent());
		}

		private IResult GetFile(string pId)
		{
			string disk = Find(pId);
			if (disk == null || !File.Exists(disk))
				return Error(404, "not_found", "Not Found");
			return Json(Item(disk));
		}

		private IResult DeleteFile(string pId)
		{
			string disk = Find(pId);
			if (disk == null || !File.Exists(disk))
				return Error(404, "not_found", "Not Found");
			// As with folders, Box would move the file to the trash; here it is deleted outright.
			File.Delete(disk);
			return Results.NoContent();
		}

		private IResult Download(string pId)
		{
			string disk = Find(pId);
			if (disk == null || !File.Exists(disk))
				return Error(404, "not_found", "Not Found");
			string ticket = Guid.NewGuid().ToString("N");
			m_oDownloads[ticket] = disk;
			// Box's download links expire after a short while; a ticket here has no time limit and
			// lasts until its one use.
			return Results.Redirect("/boxcloud/" + ticket);
		}

		private IResult DownloadData(string pTicket)
		{
			string disk;
			if (!m_oDownloads.TryRemove(pTicket, out disk) || !File.Exists(disk))
				return Results.NotFound();
			return Results.File(disk, "application/octet-stream");
		}

		/// <summary>
		/// A multipart body with the file part and "parent_id": a new file in that folder, or, with
		/// pId, a new version of that file.
		/// </summary>
		private async Task<IResult> Upload(HttpContext pContext, string pId)
		{
			// Box reads the new file's name and parent from a JSON attributes part; this stub
			// ignores such a part and takes the name from the file part's filename and the folder
			// from a parent_id field.
			var parts = await Drive.ReadMultipart(pContext.Request);
			if (parts == null)
				return Error(400, "bad_request", "multipart/form-data body expected");
			byte[] data = null;
			string name = null, parentId = null;
			foreach (var part in parts)
			{
				string filename = Drive.DispositionValue(part.Key, "filename");
				if (filename != null)
				{
					name = filename;
					data = part.Value;
				}
				else if (Drive.DispositionValue(part.Key, "name") == "parent_id")
				{
					parentId = System.Text.Encoding.UTF8.GetString(part.Value).Trim();
				}
			}
			if (data == null || string.IsNullOrEmpty(name) || Path.GetFileName(name) != name)
				return Error(400, "bad_request", "No file part");

			string disk;
			if (pId != null)
			{
				disk = Find(pId);
				if (disk == null || !File.Exists(disk))
					return Error(404, "not_found", "Not Found");
			}
			else
			{
				string parent = Find(parentId ?? string.Empty);
				if (parent == null || !Directory.Exists(parent))
					return Error(404, "not_found", "Parent folder not found");
				disk = Path.Combine(parent, name);
				if (Drive.Exists(disk))
					return Error(409, "item_name_in_use", "Item with the same name already exists");
			}
			await File.WriteAllBytesAsync(disk, data);
			return Json(new JsonObject { ["total_count"] = 1, ["entries"] = new JsonArray(Item(disk)) }, 201);
		}
	}
}
