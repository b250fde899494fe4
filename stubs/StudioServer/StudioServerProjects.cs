// Stand-in for the Studio server: projects, their folders, files, check-outs, check-ins and revisions, in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StudioServer
{
	/// <summary>
	/// The project operations of the HTTP service contract. Answers that describe project items carry them in
	/// MirilixCollaborationResponseXml: &lt;Items&gt; of &lt;Item ID ParentID Name Type Path LockOwner Revision/&gt;,
	/// &lt;Project ID Name Owner Created Users Files Folders Size/&gt; (its members, files and folders counted, the
	/// bytes of every revision of its files added up), or &lt;Revisions&gt; of &lt;Revision Number Timestamp Operation User Comment/&gt;.
	/// The root folder's id is 0. A file's content travels as the request's or the answer's body.
	/// </summary>
	public partial class StudioServerHost
	{
		public const int ErrorNoSuchProject = 5;
		public const int ErrorNoSuchItem = 6;
		public const int ErrorCheckedOut = 7;
		public const int ErrorNotCheckedOut = 8;

		private readonly ConcurrentDictionary<string, Project> m_oProjects = new ConcurrentDictionary<string, Project>();
		private readonly ConcurrentDictionary<string, ShareLink> m_oShareLinks = new ConcurrentDictionary<string, ShareLink>();

		/// <summary>
		/// Creates a project owned by pOwner and gives back its public id.
		/// </summary>
		public string AddProject(string pOwner, string pName)
		{
			string id;
			do
			{
				id = string.Join("-", Enumerable.Range(0, 3).Select(i => RandomNumberGenerator.GetInt32(100, 1000)));
			}
			while (!m_oProjects.TryAdd(id, new Project { Id = id, Name = pName, Owner = pOwner }));
			m_oProjects[id].Members.Add(pOwner);
			return id;
		}

		/// <summary>
		/// Adds a file at pPath ("Folder/Sub/name.pdf") to the project, making its folders; its first revision
		/// is pContent, added by the project's owner.
		/// </summary>
		public void AddProjectFile(string pProjectId, string pPath, byte[] pContent)
		{
			Project project = m_oProjects[pProjectId];
			lock (project)
			{
				string[] parts = pPath.Split('/', StringSplitOptions.RemoveEmptyEntries);
				int parent = 0;
				for (int i = 0; i < parts.Length - 1; i++)
				{
					Item folder = project.Items.FirstOrDefault(it => it.ParentId == parent && it.IsFolder && it.Name == parts[i])
						?? project.Add(parent, parts[i], true);
					parent = folder.Id;
				}
				Item file = project.Add(parent, parts[parts.Length - 1], false);
				file.Revisions.Add(new Revision { Number = 1, Time = DateTime.UtcNow, Operation = "Add", User = project.Owner, Content = pContent });
			}
		}

		/// <summary>
		/// The content of the file's latest revision; null when the project has no such file.
		/// </summary>
		public byte[] ProjectFileContent(string pProjectId, string pPath)
		{
			Project project = m_oProjects[pProjectId];
			lock (project)
				return project.Items.FirstOrDefault(it => !it.IsFolder && project.PathOf(it) == "/" + pPath.TrimStart('/'))?.Revisions.Last().Content;
		}

		private void MapProjects()
		{
			MapProjectFiles();
			Operation("CreateProject", request => WithUser(request, account =>
				Answer(new Dictionary<string, object> { ["PublicProjectID"] = AddProject(account.Email, Field(request, "ProjectName")) })));
			Operation("JoinProject", request => WithProject(request, (account, project) =>
			{
				project.Members.Add(account.Email);
				return Answer(null);
			}, false));
			Operation("GetProjectInfo", request => WithProject(request, (account, project) =>
				Xml(new XElement("Project", new XAttribute("ID", project.Id), new XAttribute("Name", project.Name), new XAttribute("Owner", project.Owner),
					new XAttribute("Created", project.Created), new XAttribute("Users", project.Members.Count), new XAttribute("Files", project.Items.Count(it => !it.IsFolder)),
					new XAttribute("Folders", project.Items.Count(it => it.IsFolder)), new XAttribute("Size", project.Items.Sum(it => it.Revisions.Sum(r => (long)r.Content.Length)))))));
			Operation("ListProjectFolderContents", request => WithProject(request, (account, project) =>
			{
				int folder = Number(request, "FolderItemID");
				bool recursive = request.TryGetProperty("Recursive", out JsonElement value) && value.ValueKind == JsonValueKind.True;
				var items = new XElement("Items");
				var parents = new List<int> { folder };
				for (int i = 0; i < parents.Count; i++)
				{
					foreach (Item item in project.Items.Where(it => it.ParentId == parents[i]))
					{
						items.Add(project.Describe(item));
						if (recursive && item.IsFolder)
							parents.Add(item.Id);
					}
				}
				return Xml(items);
			}));
			Operation("GetProjectItemInfo", request => WithItem(request, (account, project, item) => Xml(project.Describe(item))));
			Operation("GetProjectItemIDFromPath", request => WithProject(request, (account, project) =>
			{
				string path = "/" + (Field(request, "ProjectItemPath") ?? string.Empty).Trim('/');
				Item item = project.Items.FirstOrDefault(it => project.PathOf(it) == path);
				return item == null ? Error(ErrorNoSuchItem) : Answer(new Dictionary<string, object> { ["ProjectItemID"] = item.Id });
			}));
			Operation("GetProjectItemHistory", request => WithItem(request, (account, project, item) =>
				Xml(new XElement("Revisions", item.Revisions.Select(r => new XElement("Revision", new XAttribute("Number", r.Number),
					new XAttribute("Timestamp", r.Time.ToString("o")), new XAttribute("Operation", r.Operation), new XAttribute("User", r.User),
					new XAttribute("Comment", r.Comment ?? string.Empty)))))));
			Operation("CheckoutProjectItem", request => WithItem(request, (account, project, item) =>
			{
				if (item.LockOwner != null && item.LockOwner != account.Email)
					return Error(ErrorCheckedOut);
				item.LockOwner = account.Email;
				return Answer(null);
			}));
			// The user's own check-out, or, for the project's owner, anyone's (revoked).
			Operation("UndoProjectItemCheckout", request => WithItem(request, (account, project, item) =>
			{
				if (item.LockOwner == null || (item.LockOwner != account.Email && !account.Email.Equals(project.Owner, StringComparison.OrdinalIgnoreCase)))
					return Error(ErrorNotCheckedOut);
				item.LockOwner = null;
				return Answer(null);
			}));
			m_oApp.MapPost("/DownloadProjectFile", async (HttpContext context) =>
			{
				using (JsonDocument body = await JsonDocument.ParseAsync(context.Request.Body))
				{
					byte[] content = null;
					IResult refusal = WithItem(body.RootElement, (account, project, item) =>
					{
						content = item.IsFolder ? null : item.Revisions.Last().Content;
						return content == null ? Error(ErrorNoSuchItem) : null;
					});
					return refusal ?? Results.Bytes(content, "application/octet-stream");
				}
			});
			// The contract's download names no revision: an older one is asked for with its number beside the
			// request's fields.
			m_oApp.MapPost("/DownloadProjectFileRevision", async (HttpContext context) =>
			{
				using (JsonDocument body = await JsonDocument.ParseAsync(context.Request.Body))
				{
					byte[] content = null;
					int number = Number(body.RootElement, "RevisionNumber");
					IResult refusal = WithItem(body.RootElement, (account, project, item) =>
					{
						content = item.Revisions.FirstOrDefault(r => r.Number == number)?.Content;
						return content == null ? Error(ErrorNoSuchItem) : null;
					});
					return refusal ?? Results.Bytes(content, "application/octet-stream");
				}
			});
			// The contract has no share links: a file's link is asked for with its fields, the password (empty
			// for none) and the days it lasts (0: as long as the project); the link gives the file's latest
			// revision to whoever has it and its password.
			Operation("CreateProjectFileShareLink", request => WithItem(request, (account, project, item) =>
			{
				string token = Guid.NewGuid().ToString("N");
				int days = Number(request, "ExpiresInDays");
				m_oShareLinks[token] = new ShareLink { Item = item, Password = Field(request, "Password") ?? string.Empty,
					Expires = days > 0 ? DateTime.UtcNow.AddDays(days) : DateTime.MaxValue };
				return Answer(new Dictionary<string, object> { ["ShareLink"] = Address + "share/" + token });
			}));
			m_oApp.MapGet("/share/{token}", (string token, HttpContext context) =>
			{
				if (!m_oShareLinks.TryGetValue(token, out ShareLink link) || link.Expires < DateTime.UtcNow)
					return Results.NotFound();
				if (link.Password != context.Request.Query["password"].ToString())
					return Results.StatusCode(403);
				lock (link.Item)
					return Results.Bytes(link.Item.Revisions.Last().Content, "application/pdf");
			});
			ContentOperation("CheckinProjectItem", (query, account, project, content) =>
			{
				Item item = project.Items.FirstOrDefault(it => it.Id.ToString() == query["projectItemID"].ToString() && !it.IsFolder);
				if (item == null)
					return Error(ErrorNoSuchItem);
				if (item.LockOwner != account.Email)
					return Error(ErrorNotCheckedOut);
				item.Revisions.Add(new Revision { Number = item.Revisions.Count + 1, Time = DateTime.UtcNow, Operation = "Checkin",
					User = account.Email, Comment = query["comment"].ToString(), Content = content });
				item.LockOwner = null;
				return Answer(null);
			});
		}

		/// <summary>
		/// Maps an operation whose fields are in the address and whose body is a file's content: pHandler runs, with
		/// the project locked, for the signed-in user and the project the address names, if he is a member.
		/// </summary>
		private void ContentOperation(string pOperation, Func<IQueryCollection, Account, Project, byte[], IResult> pHandler)
		{
			m_oApp.MapPost("/" + pOperation, async (HttpContext context) =>
			{
				var query = context.Request.Query;
				var content = new MemoryStream();
				await context.Request.Body.CopyToAsync(content);
				if (!m_oTokens.TryGetValue(query["userToken"].ToString(), out Account account))
					return Error(ErrorNotSignedIn);
				if (!m_oProjects.TryGetValue(query["publicProjectID"].ToString(), out Project project) || !project.Members.Contains(account.Email))
					return Error(ErrorNoSuchProject);
				lock (project)
					return pHandler(query, account, project, content.ToArray());
			});
		}

		private IResult WithUser(JsonElement pRequest, Func<Account, IResult> pHandler)
		{
			return m_oTokens.TryGetValue(Field(pRequest, "UserToken") ?? string.Empty, out Account account) ? pHandler(account) : Error(ErrorNotSignedIn);
		}

		/// <summary>
		/// Runs pHandler for the signed-in user and the project the request names; unless pMembersOnly is false,
		/// only for a member of the project.
		/// </summary>
		private IResult WithProject(JsonElement pRequest, Func<Account, Project, IResult> pHandler, bool pMembersOnly = true)
		{
			return WithUser(pRequest, account =>
			{
				if (!m_oProjects.TryGetValue(Field(pRequest, "PublicProjectID") ?? string.Empty, out Project project)
					|| (pMembersOnly && !project.Members.Contains(account.Email)))
					return Error(ErrorNoSuchProject);
				lock (project)
					return pHandler(account, project);
			});
		}

		private IResult WithItem(JsonElement pRequest, Func<Account, Project, Item, IResult> pHandler)
		{
			return WithProject(pRequest, (account, project) =>
			{
				Item item = project.Items.FirstOrDefault(it => it.Id == Number(pRequest, "ProjectItemID"));
				return item == null ? Error(ErrorNoSuchItem) : pHandler(account, project, item);
			});
		}

		private static int Number(JsonElement pRequest, string pName)
		{
			return pRequest.ValueKind == JsonValueKind.Object && pRequest.TryGetProperty(pName, out JsonElement value) && value.ValueKind == JsonValueKind.Number
				? value.GetInt32() : 0;
		}

		private static IResult Xml(XElement pXml)
		{
			return Answer(new Dictionary<string, object> { ["MirilixCollaborationResponseXml"] = pXml.ToString(SaveOptions.DisableFormatting) });
		}

		private class Project
		{
			public string Id;
			public string Name;
			public string Owner;
			public readonly DateTime Created = DateTime.UtcNow;
			public readonly HashSet<string> Members = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			public readonly List<Item> Items = new List<Item>();
			private int m_iLastId;

			public Item Add(int pParent, string pName, bool pIsFolder)
			{
				var item = new Item { Id = ++m_iLastId, ParentId = pParent, Name = pName, IsFolder = pIsFolder };
				Items.Add(item);
				return item;
			}

			/// <summary>
			/// The item and everything in it.
			/// </summary>
			public IEnumerable<Item> Subtree(Item pItem)
			{
				return new[] { pItem }.Concat(Items.Where(it => it.ParentId == pItem.Id && pItem.IsFolder).SelectMany(Subtree));
			}

			public string PathOf(Item pItem)
			{
				string path = string.Empty;
				for (Item item = pItem; item != null; item = Items.FirstOrDefault(it => it.Id == item.ParentId))
					path = "/" + item.Name + path;
				return path;
			}

			public XElement Describe(Item pItem)
			{
				return new XElement("Item", new XAttribute("ID", pItem.Id), new XAttribute("ParentID", pItem.ParentId), new XAttribute("Name", pItem.Name),
					new XAttribute("Type", pItem.IsFolder ? "Folder" : "File"), new XAttribute("Path", PathOf(pItem)),
					new XAttribute("LockOwner", pItem.LockOwner ?? string.Empty), new XAttribute("Revision", pItem.Revisions.Count));
			}
		}

		private class Item
		{
			public int Id;
			public int ParentId;
			public string Name;
			public bool IsFolder;
			public string LockOwner;
			public readonly List<Revision> Revisions = new List<Revision>();
		}

		private class ShareLink
		{
			public Item Item;
			public string Password;
			public DateTime Expires;
		}

		private class Revision
		{
			public int Number;
			public DateTime Time;
			public string Operation;
			public string User;
			public string Comment;
			public byte[] Content;
		}
	}
}
