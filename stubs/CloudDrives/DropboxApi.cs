// Stand-in for the Dropbox API v2 (api and content endpoints) over a folder on disk.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
	/// The files endpoints the Dropbox connector calls. Arguments come as a JSON body (api
	/// endpoints) or in the Dropbox-API-Arg header (content endpoints); errors are 409 with an
	/// error_summary such as "path/not_found/..".
	/// </summary>
	public class DropboxApi
	{
		private readonly CloudDrivesServer m_oServer;
		private readonly Drive m_oDrive;
		private readonly ConcurrentDictionary<string, MemoryStream> m_oSessions = new ConcurrentDictionary<string, MemoryStream>();

		public DropboxApi(CloudDrivesServer pServer, Drive pDrive)
		{
			m_oServer = pServer;
			m_oDrive = pDrive;
		}

		public void Map(WebApplication pApp)
		{
			Route(pApp, "/2/files/get_metadata", false, GetMetadata);
			Route(pApp, "/2/files/list_folder", false, ListFolder);
			Route(pApp, "/2/files/create_folder", false, CreateFolder);
			Route(pApp, "/2/files/delete", false, Delete);
			Route(pApp, "/2/files/download", true, Download);
			Route(pApp, "/2/files/upload", true, Upload);
			Route(pApp, "/2/files/upload_session/start", true, StartSession);
			Route(pApp, "/2/files/upload_session/append_v2", true, AppendSession);
			Route(pApp, "/2/files/upload_session/finish", true, FinishSession);
		}

		private void Route(WebApplication pApp, string pPath, bool pArgInHeader, Func<JsonNode, HttpContext, Task<IResult>> pHandler)
		{
			pApp.MapPost(pPath, (Func<HttpContext, Task<IResult>>)(async context =>
			{
				if (!m_oServer.IsAuthorized(context.Request))
					return Error(401, "invalid_access_token/", "invalid_access_token");
				string text;
				if (pArgInHeader)
					text = context.Request.Headers["Dropbox-API-Arg"].ToString();
				else
					using (StreamReader reader = new StreamReader(context.Request.Body))
						text = await reader.ReadToEndAsync();
				JsonNode arg;
				try
				{
					arg = JsonNode.Parse(text);
				}
				catch (JsonException e)
				{
					return Results.Text("Error in call to API function \"" + pPath + "\": could not decode input as JSON: " + e.Message, statusCode: 400);
				}
				return await pHandler(arg, context);
			}));
		}

		/// <summary>
		/// The error object nests one tag per part of the summary: "path/not_found/" gives
		/// {".tag":"path","path":{".tag":"not_found"}}.
		/// </summary>
		private static IResult Error(int pStatus, string pSummary, string pTag)
		{
			string[] tags = pSummary.Split('/', StringSplitOptions.RemoveEmptyEntries);
			JsonObject detail = null;
			for (int i = tags.Length - 1; i >= 0; i--)
			{
				JsonObject level = new JsonObject { [".tag"] = tags[i] };
				if (detail != null)
					level[tags[i]] = detail;
				detail = level;
			}
			JsonObject error = new JsonObject { ["error_summary"] = pSummary + "..", ["error"] = detail ?? new JsonObject { [".tag"] = pTag } };
			return Results.Text(error.ToJsonString(), "application/json", null, pStatus);
		}

		private static IResult NotFound(string pPrefix)
		{
			return Error(409, pPrefix + "/not_found/", pPrefix);
		}

		private static string PathArg(JsonNode pArg)
		{
			return (string)pArg?["path"] ?? string.Empty;
		}

		private JsonObject Metadata(string pDiskPath)
		{
			string path = m_oDrive.ToDrivePath(pDiskPath);
			JsonObject meta = new JsonObject
			{
				[".tag"] = Directory.Exists(pDiskPath) ? "folder" : "file",
				["name"] = Path.GetFileName(pDiskPath),
				["id"] = "id:" + m_oDrive.IdOf(pDiskPath),
				["path_display"] = path,
				["path_lower"] = path.ToLowerInvariant()
			};
			if (File.Exists(pDiskPath))
			{
				DateTime modified = Drive.Modified(pDiskPath);
				// Dropbox reports the client_modified time sent with the upload; here both times
				// are the file's last write time, and a client_modified in the commit is ignored.
				meta["client_modified"] = Drive.IsoTime(modified);
				meta["server_modified"] = Drive.IsoTime(modified);
				meta["rev"] = modified.Ticks.ToString("x");
				meta["size"] = new FileInfo(pDiskPath).Length;
			}
			return meta;
		}

		private static IResult Json(JsonNode pNode)
		{
			return Results.Text(pNode.ToJsonString(), "application/json");
		}

		private Task<IResult> GetMetadata(JsonNode pArg, HttpContext pContext)
		{
			string path = PathArg(pArg);
			string disk = m_oDrive.ToDisk(path);
			if (path.Trim('/').Length == 0)
				return Task.FromResult(Results.Text("Error in call to API function \"files/get_metadata\": request body: path: The root folder is unsupported.", statusCode: 400));
			if (!Drive.Exists(disk))
				return Task.FromResult(NotFound("path"));
			return Task.FromResult(Json(Metadata(disk)));
		}

		private Task<IResult> ListFolder(JsonNode pArg, HttpContext pContext)
		{
			string disk = m_oDrive.ToDisk(PathArg(pArg));
			if (!Drive.Exists(disk))
				return Task.FromResult(NotFound("path"));
			if (!Directory.Exists(disk))
				return Task.FromResult(Error(409, "path/not_folder/", "path"));
			JsonArray entries = new JsonArray();
			foreach (string entry in Directory.EnumerateFileSystemEntries(disk).OrderBy(e => e, StringComparer.Ordinal))
				entries.Add(Metadata(entry));
			// Dropbox may split a long listing into pages behind a cursor; here every entry comes
			// in one answer, with an empty cursor and has_more always false.
			return Task.FromResult(Json(new JsonObject { ["entries"] = entries, ["cursor"] = string.Empty, ["has_more"] = false }));
		}

		private Task<IResult> CreateFolder(JsonNode pArg, HttpContext pContext)
		{
			string disk = m_oDrive.ToDisk(PathArg(pArg));
			if (disk == null || disk == m_oDrive.Folder)
				return Task.FromResult(Error(409, "path/malformed_path/", "path"));
			if (Drive.Exists(disk))
				return Task.FromResult(Error(409, "path/conflict/folder/", "path"));
			Directory.CreateDirectory(disk);
			return Task.FromResult(Json(Metadata(disk)));
		}

		private Task<IResult> Delete(JsonNode pArg, HttpContext pContext)
		{
			string disk = m_oDrive.ToDisk(PathArg(pArg));
			if (disk == m_oDrive.Folder || !Drive.Exists(disk))
				return Task.FromResult(NotFound("path_lookup"));
			JsonObject meta = Metadata(disk);
			Drive.Delete(disk);
			return Task.FromResult(Json(meta));
		}

		private async Task<IResult> Download(JsonNode pArg, HttpContext pContext)
		{
			string disk = m_oDrive.ToDisk(PathArg(pArg));
			if (!Drive.Exists(disk))
				return NotFound("path");
			if (!File.Exists(disk))
				return Error(409, "path/not_file/", "path");
			pContext.Response.Headers["Dropbox-API-Result"] = Metadata(disk).ToJsonString();
			byte[] data = await File.ReadAllBytesAsync(disk);
			return Results.Bytes(data, "application/octet-stream");
		}

		/// <summary>
		/// Writes a file at the commit's path: mode "overwrite" replaces a file there, "add" (the
		/// default) refuses to.
		/// </summary>
		private async Task<IResult> Commit(JsonNode pCommit, byte[] pData)
		{
			string disk = m_oDrive.ToDisk(PathArg(pCommit));
			if (disk == null || disk == m_oDrive.Folder)
				return Error(409, "path/malformed_path/", "path");
			// Dropbox's autorename option, which picks a free name on a conflict, is ignored here,
			// so a conflict always fails.
			if (Directory.Exists(disk) || (File.Exists(disk) && (string)pCommit["mode"] != "overwrite"))
				return Error(409, "path/conflict/file/", "path");
			Directory.CreateDirectory(Path.GetDirectoryName(disk));
			await File.WriteAllBytesAsync(disk, pData);
			return Json(Metadata(disk));
		}

		private async Task<IResult> Upload(JsonNode pArg, HttpContext pContext)
		{
			return await Commit(pArg, await Drive.ReadBody(pContext.Request));
		}

		private async Task<IResult> StartSession(JsonNode pArg, HttpContext pContext)
		{
			string id = Guid.NewGuid().ToString("N");
			MemoryStream session = new MemoryStream();
			byte[] data = await Drive.ReadBody(pContext.Request);
			session.Write(data, 0, data.Length);
			// Dropbox ends an unfinished upload session after about a week; here a session stays
			// in memory until finish removes it.
			m_oSessions[id] = session;
			return Json(new JsonObject { ["session_id"] = id });
		}

		/// <summary>
		/// Adds the body to the session named by the cursor, whose offset must be the bytes the
		/// session already holds.
		/// </summary>
		private async Task<IResult> Append(JsonNode pCursor, HttpContext pContext, Func<MemoryStream, Task<IResult>> pThen)
		{
			MemoryStream session;
			if (pCursor == null || !m_oSessions.TryGetValue((string)pCursor["session_id"] ?? string.Empty, out session))
				return Error(409, "lookup_failed/not_found/", "lookup_failed");
			long offset = (long)pCursor["offset"];
			if (offset != session.Length)
			{
				JsonObject error = new JsonObject
				{
					["error_summary"] = "lookup_failed/incorrect_offset/..",
					["error"] = new JsonObject { [".tag"] = "incorrect_offset", ["correct_offset"] = session.Length }
				};
				return Results.Text(error.ToJsonString(), "application/json", null, 409);
			}
			byte[] data = await Drive.ReadBody(pContext.Request);
			session.Write(data, 0, data.Length);
			return await pThen(session);
		}

		private Task<IResult> AppendSession(JsonNode pArg, HttpContext pContext)
		{
			return Append(pArg["cursor"], pContext, session => Task.FromResult(Results.Text("null", "application/json")));
		}

		private Task<IResult> FinishSession(JsonNode pArg, HttpContext pContext)
		{
			return Append(pArg["cursor"], pContext, async session =>
			{
				IResult result = await Commit(pArg["commit"], session.ToArray());
				m_oSessions.TryRemove((string)pArg["cursor"]["session_id"], out _);
				return result;
			});
		}
	}
}
