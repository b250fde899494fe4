// Stand-in for the Studio server: its sessions (HTTP service operations and the "StudioServerHub" SignalR 2 hub), in memory.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Text.Json;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StudioServer
{
	/// <summary>
	/// Sessions: created, checked and listed through the HTTP service's operations (POST /Operation, JSON), their
	/// documents and markups uploaded as the contract's query string plus body, and the real-time part through a
	/// SignalR 2 hub at /signalr (negotiate, server-sent events, start, send, abort), which is what the client's
	/// HubConnection speaks: LoginToSession, ExitSession and FinishSession are invoked on it, and the server's events (CCommands:
	/// EC record entry (a chat line, or a markup uploaded, with its document and page), EAU attendees, EDU documents, EMA markup, EAAC access, EMU session) are pushed to every attendee
	/// connected to the session, each as a dictionary of the protocol's keys. Rights are the client's
	/// SessionPermissionType numbers; the host has full control (1). A restricted session lets in only the users
	/// allowed (by the host, or by an invitation): the others are refused, and one who is neither allowed nor denied
	/// waits as pending; the access right is number -1 (UpdateSessionPermission sets it for everyone, that is whether
	/// the session is open, UpdateSessionUserPermission for one user).
	/// </summary>
	public partial class StudioServerHost
	{
		public const int ErrorNoSuchSession = 5;
		public const int ErrorNotAllowed = 6;
		const int FullControl = 1;
		const int MarkupRight = 2;
		const int Access = -1;
		static readonly int[] s_attendeeRights = { 0, 2, 4, 5 };

		readonly ConcurrentDictionary<string, Session> m_oSessions = new ConcurrentDictionary<string, Session>(StringComparer.OrdinalIgnoreCase);
		readonly ConcurrentDictionary<string, int> m_oUserIds = new ConcurrentDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		readonly ConcurrentDictionary<string, HubClient> m_oHubClients = new ConcurrentDictionary<string, HubClient>();
		int m_iNextId;

		/// <summary>
		/// The invitations sent (session ID, e-mail address, message), in order.
		/// </summary>
		public ConcurrentQueue<(string Session, string Email, string Message)> Invitations { get; } = new ConcurrentQueue<(string, string, string)>();

		int UserId(Account pAccount) => m_oUserIds.GetOrAdd(pAccount.Email, e => System.Threading.Interlocked.Increment(ref m_iNextId));

		private void MapSessions()
		{
			Operation("CreateSession", request => Signed(request, account =>
			{
				string name = Field(request, "Name");
				if (string.IsNullOrWhiteSpace(name))
					return Error(ErrorNotAllowed);
				var session = new Session { Id = NewPublicId(), Name = name, Host = account, Restricted = Int(request, "RestrictAttendees") != 0 };
				session.Rights[account.Email] = new HashSet<int> { FullControl };
				m_oSessions[session.Id] = session;
				return Answer(new Dictionary<string, object> { ["Session"] = new Dictionary<string, object> { ["Name"] = name, ["PublicID"] = session.Id, ["Permission"] = FullControl } });
			}));
			Operation("SessionExists", request => Signed(request, account =>
				Answer(new Dictionary<string, object> { ["Exists"] = m_oSessions.TryGetValue(Field(request, "PublicSessionID") ?? "", out Session s) && !s.Finished })));
			Operation("GetSessionAttendees", request => InSession(request, "MeetingID", (account, session) =>
				Xml("Attendees", session.Attendees.Select(a => $"<Attendee UserID=\"{a.UserId}\" Name=\"{Esc(a.Account.Name)}\" Email=\"{Esc(a.Account.Email)}\" Online=\"{a.Online}\"/>"))));
			Operation("GetSessionDocuments", request => InSession(request, "MeetingID", (account, session) =>
				Xml("Documents", session.Documents.Select(d => $"<Document ID=\"{d.Id}\" Name=\"{Esc(d.Name)}\" UploaderID=\"{d.UploaderId}\" Source=\"{Esc(d.Source)}\" Size=\"{d.Content.Length}\"/>"))));
			Operation("GetSessionChatHistory", request => InSession(request, "MeetingID", (account, session) =>
				Xml("Chats", session.Chats.Select(c => $"<Chat ID=\"{c["CID"]}\" UserID=\"{c["UI"]}\" Name=\"{Esc(c["AN"])}\" Type=\"{Esc(c["CT"])}\" Message=\"{Esc(c["CM"])}\" Time=\"{c["TS"]}\" DocumentID=\"{c.GetValueOrDefault("DID")}\" Page=\"{c.GetValueOrDefault("PN")}\"/>"))));
			Operation("Chat", request => InSession(request, "PublicSessionID", (account, session) =>
			{
				Record(session, new Dictionary<string, string> { ["CM"] = Field(request, "ChatMessage") ?? "", ["CT"] = Field(request, "ChatType") ?? "Chat", ["AN"] = account.Name, ["UI"] = UserId(account).ToString(), ["MID"] = session.Id });
				return Answer(null);
			}));
			Operation("GetSessionUserPrivileges", request => InSession(request, "PublicSessionID", (account, session) =>
				Xml("Privileges", RightsOf(session, account.Email).Select(r => $"<Privilege Type=\"{r}\"/>"), "MirilixCollaborationResponseXml")));
			Operation("GetSessionPermissions", request => InSession(request, "PublicSessionID", (account, session) =>
				Xml("Permissions", session.Attendees.SelectMany(a => RightsOf(session, a.Account.Email).Select(r => $"<User Email=\"{Esc(a.Account.Email)}\" Type=\"{r}\"/>")), "MirilixCollaborationResponseXml")));
			Operation("GetSessionRestrictedUsers", request => InSession(request, "PublicSessionID", (account, session) =>
				!RightsOf(session, account.Email).Contains(FullControl) ? Error(ErrorNotAllowed)
					: Xml("Users", session.Access.Select(u => $"<User Name=\"{Esc(m_oAccounts.TryGetValue(u.Key, out Account a) ? a.Name : u.Key)}\" Email=\"{Esc(u.Key)}\" Status=\"{u.Value}\"/>"))));
			Operation("UpdateSessionPermission", request => InSession(request, "PublicSessionID", (account, session) =>
			{
				if (!RightsOf(session, account.Email).Contains(FullControl) || Int(request, "PermissionType") != Access)
					return Error(ErrorNotAllowed);
				session.Restricted = Int(request, "PermissionSetting") == 0;
				return Answer(null);
			}));
			Operation("InviteToSession", request => InSession(request, "PublicSessionID", (account, session) =>
			{
				if (!session.Attendees.Any(a => a.Account == account && a.Online))
					return Error(ErrorNotAllowed);
				foreach (string email in (Field(request, "EmailList") ?? "").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					session.Access[email] = "Allowed";
					Invitations.Enqueue((session.Id, email, Field(request, "InviteMessage")));
				}
				return Answer(null);
			}));
			Operation("UpdateSessionUserPermission", request => InSession(request, "PublicSessionID", (account, session) =>
			{
				string email = Field(request, "UserEmail") ?? "";
				if (RightsOf(session, account.Email).Contains(FullControl) && Int(request, "PermissionType") == Access && email.Length > 0)
				{
					session.Access[email] = Int(request, "PermissionSetting") != 0 ? "Allowed" : "Denied";
					return Answer(null);
				}
				if (!RightsOf(session, account.Email).Contains(FullControl) || !session.Attendees.Any(a => a.Account.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
					return Error(ErrorNotAllowed);
				lock (session)
				{
					var rights = new HashSet<int>(RightsOf(session, email));
					if (Int(request, "PermissionSetting") != 0)
						rights.Add(Int(request, "PermissionType"));
					else
						rights.Remove(Int(request, "PermissionType"));
					session.Rights[email] = rights;
				}
				Push(session, "EAAC", new Dictionary<string, string> { ["UE"] = email, ["MID"] = session.Id });
				return Answer(null);
			}));
			Operation("DownloadFile", request => Signed(request, account =>
			{
				var document = m_oSessions.Values.SelectMany(s => s.Documents).FirstOrDefault(d => d.Id == Int(request, "DocumentID"));
				return document == null ? Results.NotFound() : Results.Bytes(document.Content, "application/pdf");
			}));
			Operation("GetDocumentMarkups", request => Signed(request, account =>
			{
				var document = m_oSessions.Values.SelectMany(s => s.Documents).FirstOrDefault(d => d.Id == Int(request, "DocumentID"));
				return document == null ? Error(ErrorNoSuchSession)
					: Xml("Markups", document.Markups.Values.Select(m => $"<Markup ID=\"{m.Id}\" Page=\"{m.Page}\" Type=\"{Esc(m.Type)}\" UserID=\"{m.UserId}\"/>"));
			}));
			Operation("DownloadMarkup", request => InSession(request, "PublicSessionID", (account, session) =>
			{
				var document = session.Documents.FirstOrDefault(d => d.Id == Int(request, "DocumentID"));
				return document != null && document.Markups.TryGetValue(Int(request, "MarkupID"), out Markup markup) ? Results.Bytes(markup.Content) : Results.NotFound();
			}));
			m_oApp.MapPost("/UploadFile", async (HttpContext context) =>
			{
				var query = context.Request.Query;
				if (!Resolve(query["userToken"], query["publicSessionID"], out Account account, out Session session))
					return Error(ErrorNoSuchSession);
				var document = new Document { Name = query["fileName"], Source = query["source"], UploaderId = UserId(account), Content = await Body(context) };
				lock (session)
				{
					document.Id = System.Threading.Interlocked.Increment(ref m_iNextId);
					session.Documents.Add(document);
				}
				Push(session, "EDU", new Dictionary<string, string> { ["DID"] = document.Id.ToString(), ["MID"] = session.Id });
				return Answer(null);
			});
			m_oApp.MapPost("/UploadMarkup", async (HttpContext context) =>
			{
				var query = context.Request.Query;
				if (!Resolve(query["userToken"], query["publicSessionID"], out Account account, out Session session))
					return Error(ErrorNoSuchSession);
				// An attendee whose rights lack Markup (the host has full control) is refused, as a denied user's join is.
				if (!RightsOf(session, account.Email).Any(r => r == FullControl || r == MarkupRight))
					return Error(ErrorNotAllowed);
				var document = session.Documents.FirstOrDefault(d => d.Id.ToString() == query["documentID"]);
				if (document == null)
					return Error(ErrorNoSuchSession);
				int.TryParse(query["markupID"], out int id);
				int.TryParse(query["pageNumber"], out int page);
				var markup = new Markup { Id = id > 0 ? id : System.Threading.Interlocked.Increment(ref m_iNextId), Page = page, Type = query["type"], UserId = UserId(account), Content = await Body(context) };
				document.Markups[markup.Id] = markup;
				Push(session, "EMA", new Dictionary<string, string> { ["DID"] = document.Id.ToString(), ["MKID"] = markup.Id.ToString(), ["MT"] = markup.Type ?? "", ["PN"] = page.ToString(), ["UI"] = markup.UserId.ToString(), ["MID"] = session.Id });
				Record(session, new Dictionary<string, string> { ["CM"] = markup.Type ?? "", ["CT"] = "Markup", ["AN"] = account.Name, ["UI"] = markup.UserId.ToString(), ["MID"] = session.Id, ["DID"] = document.Id.ToString(), ["PN"] = page.ToString() });
				return Answer(new Dictionary<string, object> { ["MarkupID"] = markup.Id });
			});
			MapHub();
		}

		/// <summary>
		/// The session's attendees and the server's events for it, over the hub's SignalR 2 protocol.
		/// </summary>
		private void MapHub()
		{
			m_oApp.MapGet("/signalr/negotiate", (HttpContext context) =>
			{
				if (!m_oTokens.TryGetValue(Bearer(context), out Account account))
					return Results.StatusCode(401);
				var client = new HubClient { Id = Guid.NewGuid().ToString("N"), Account = account };
				m_oHubClients[client.Id] = client;
				return Results.Json(new Dictionary<string, object>
				{
					["Url"] = "/signalr", ["ConnectionToken"] = client.Id, ["ConnectionId"] = client.Id, ["KeepAliveTimeout"] = null,
					["DisconnectTimeout"] = 30.0, ["ConnectionTimeout"] = 110.0, ["TryWebSockets"] = false,
					["ProtocolVersion"] = context.Request.Query["clientProtocol"].ToString(), ["TransportConnectTimeout"] = 5.0, ["LongPollDelay"] = 0.0
				});
			});
			// This connect endpoint answers 400 for any transport other than serverSentEvents, and
			// negotiate above always reports TryWebSockets as false. A SignalR 2 server also
			// accepts the webSockets, longPolling and foreverFrame transports here.
			m_oApp.MapGet("/signalr/connect", async (HttpContext context) =>
			{
				if (context.Request.Query["transport"] != "serverSentEvents" || !m_oHubClients.TryGetValue(context.Request.Query["connectionToken"].ToString(), out HubClient client))
				{
					context.Response.StatusCode = 400;
					return;
				}
				context.Response.ContentType = "text/event-stream";
				await context.Response.WriteAsync("data: initialized\n\ndata: {\"C\":\"s-0\",\"S\":1,\"M\":[]}\n\n");
				await context.Response.Body.FlushAsync();
				try
				{
					while (await client.Out.Reader.WaitToReadAsync(context.RequestAborted))
					{
						while (client.Out.Reader.TryRead(out string message))
							await context.Response.WriteAsync("data: " + message + "\n\n");
						await context.Response.Body.FlushAsync();
					}
				}
				catch (OperationCanceledException)
				{
				}
				Drop(client);
			});
			// Start answers "started" without reading the connection token or the transport, so it
			// succeeds even for a connection that negotiate never created. A SignalR 2 server
			// checks the connection token on every request after negotiate.
			m_oApp.MapGet("/signalr/start", () => Results.Json(new Dictionary<string, object> { ["Response"] = "started" }));
			m_oApp.MapPost("/signalr/abort", (HttpContext context) =>
			{
				if (m_oHubClients.TryGetValue(context.Request.Query["connectionToken"].ToString(), out HubClient client))
					Drop(client);
				return Results.Ok();
			});
			m_oApp.MapPost("/signalr/send", async (HttpContext context) =>
			{
				if (!m_oHubClients.TryGetValue(context.Request.Query["connectionToken"].ToString(), out HubClient client))
					return Results.StatusCode(400);
				var form = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(Encoding.UTF8.GetString(await Body(context)));
				using (JsonDocument invocation = JsonDocument.Parse(form["data"].ToString()))
				{
					// The call's hub name ("H") is never read, so a call naming any hub reaches
					// the same few methods in Invoke. SignalR 2 dispatches each call by its hub
					// name and fails a call to a hub it does not have.
					JsonElement call = invocation.RootElement;
					string id = call.GetProperty("I").ToString();
					JsonElement[] args = call.TryGetProperty("A", out JsonElement a) ? a.EnumerateArray().ToArray() : new JsonElement[0];
					string sessionId = args.Length > 0 && args[0].ValueKind == JsonValueKind.String ? args[0].GetString() : client.SessionId;
					object result = Invoke(client, call.GetProperty("M").GetString(), sessionId ?? "");
					return result == null ? Results.Json(new Dictionary<string, object> { ["I"] = id, ["E"] = "Unknown hub method" })
						: Results.Json(new Dictionary<string, object> { ["I"] = id, ["R"] = result });
				}
			});
		}

		/// <summary>
		/// The hub's methods; null for a method the hub lacks.
		/// </summary>
		object Invoke(HubClient pClient, string pMethod, string pSessionId)
		{
			if (pMethod == "TestConnection")
			{
				Send(pClient, "TestConnection", null);
				return new Dictionary<string, object>();
			}
			if (pMethod != "LoginToSession" && pMethod != "ExitSession" && pMethod != "FinishSession")
				return null;
			if (!m_oSessions.TryGetValue(pSessionId, out Session session) || (session.Finished && pMethod != "ExitSession"))
				return new Dictionary<string, object> { ["errorCode"] = ErrorNoSuchSession, ["errorMessage"] = "No session has the ID " + pSessionId };
			if (pMethod == "FinishSession")
			{
				// Finishing: the session is gone for the hub and for joining, and its attendees are told.
				if (!RightsOf(session, pClient.Account.Email).Contains(FullControl))
					return new Dictionary<string, object> { ["errorCode"] = ErrorNotAllowed };
				session.Finished = true;
				Push(session, "EMU", new Dictionary<string, string> { ["MID"] = session.Id, ["Expired"] = "True" });
				return new Dictionary<string, object> { ["errorCode"] = 0 };
			}
			int userId = UserId(pClient.Account);
			// Into a restricted session only the host and the users allowed; one the host has not decided on waits as pending.
			if (pMethod == "LoginToSession" && session.Restricted && session.Host != pClient.Account
				&& session.Access.GetOrAdd(pClient.Account.Email, "Pending") != "Allowed")
				return new Dictionary<string, object> { ["errorCode"] = ErrorNotAllowed, ["errorMessage"] = "Not allowed into session " + session.Id };
			lock (session)
			{
				var attendee = session.Attendees.FirstOrDefault(x => x.UserId == userId);
				if (attendee == null && pMethod == "LoginToSession")
					session.Attendees.Add(attendee = new Attendee { UserId = userId, Account = pClient.Account });
				if (attendee != null)
					attendee.Online = pMethod == "LoginToSession";
				pClient.SessionId = attendee != null && attendee.Online ? session.Id : null;
			}
			Push(session, "EAU", new Dictionary<string, string> { ["UI"] = userId.ToString(), ["MID"] = session.Id });
			if (pMethod == "ExitSession")
				return new Dictionary<string, object> { ["errorCode"] = 0 };
			return new Dictionary<string, object>
			{
				["errorCode"] = 0, ["SessionPublicID"] = session.Id, ["SessionName"] = session.Name, ["SessionCreated"] = session.Created, ["AttendeeName"] = pClient.Account.Name,
				["AttendeeIsHost"] = session.Host == pClient.Account, ["SessionRestrictedAttendees"] = session.Restricted, ["UserID"] = userId, ["DefaultName"] = pClient.Account.Name
			};
		}

		/// <summary>
		/// Adds an entry to the session's record, numbered and stamped with the time taken (UTC ticks), and sends it to the
		/// attendees (EC).
		/// </summary>
		void Record(Session pSession, Dictionary<string, string> pEntry)
		{
			lock (pSession)
			{
				pEntry["CID"] = (pSession.Chats.Count + 1).ToString();
				pEntry["TS"] = DateTime.UtcNow.Ticks.ToString();
				pSession.Chats.Add(pEntry);
			}
			Push(pSession, "EC", pEntry);
		}

		void Push(Session pSession, string pEvent, Dictionary<string, string> pData)
		{
			foreach (HubClient client in m_oHubClients.Values.Where(c => pSession.Id.Equals(c.SessionId, StringComparison.OrdinalIgnoreCase)))
				Send(client, pEvent, pData);
		}

		static void Send(HubClient pClient, string pEvent, Dictionary<string, string> pData)
		{
			int number = System.Threading.Interlocked.Increment(ref pClient.Sent);
			var invocation = new Dictionary<string, object> { ["H"] = "StudioServerHub", ["M"] = pEvent, ["A"] = pData == null ? new object[0] : new object[] { pData } };
			pClient.Out.Writer.TryWrite(JsonSerializer.Serialize(new Dictionary<string, object> { ["C"] = "d-" + number, ["M"] = new[] { invocation } }));
		}

		void Drop(HubClient pClient)
		{
			if (!m_oHubClients.TryRemove(pClient.Id, out _))
				return;
			pClient.Out.Writer.TryComplete();
			if (pClient.SessionId != null && m_oSessions.TryGetValue(pClient.SessionId, out Session session))
				Invoke(pClient, "ExitSession", session.Id);
		}

		IEnumerable<int> RightsOf(Session pSession, string pEmail)
		{
			return pSession.Rights.TryGetValue(pEmail, out HashSet<int> rights) ? rights : s_attendeeRights;
		}

		IResult Signed(JsonElement pRequest, Func<Account, IResult> pHandler)
		{
			return m_oTokens.TryGetValue(Field(pRequest, "UserToken") ?? "", out Account account) ? pHandler(account) : Error(ErrorNotSignedIn);
		}

		IResult InSession(JsonElement pRequest, string pIdField, Func<Account, Session, IResult> pHandler)
		{
			return Resolve(Field(pRequest, "UserToken"), Field(pRequest, pIdField), out Account account, out Session session)
				? pHandler(account, session) : Error(account == null ? ErrorNotSignedIn : ErrorNoSuchSession);
		}

		bool Resolve(string pToken, string pSessionId, out Account pAccount, out Session pSession)
		{
			pSession = null;
			return m_oTokens.TryGetValue(pToken ?? "", out pAccount) && m_oSessions.TryGetValue(pSessionId ?? "", out pSession) && !pSession.Finished;
		}

		static string Bearer(HttpContext pContext)
		{
			string header = pContext.Request.Headers["Authorization"].ToString();
			return header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7) : header;
		}

		static async Task<byte[]> Body(HttpContext pContext)
		{
			using (var memory = new MemoryStream())
			{
				await pContext.Request.Body.CopyToAsync(memory);
				return memory.ToArray();
			}
		}

		static int Int(JsonElement pRequest, string pName)
		{
			return pRequest.TryGetProperty(pName, out JsonElement value) && value.ValueKind == JsonValueKind.Number ? value.GetInt32() : 0;
		}

		static IResult Xml(string pRoot, IEnumerable<string> pItems, string pField = "Xml")
		{
			return Answer(new Dictionary<string, object> { [pField] = "<" + pRoot + ">" + string.Concat(pItems) + "</" + pRoot + ">" });
		}

		static string Esc(string pText) => SecurityElement.Escape(pText ?? "");

		static string NewPublicId()
		{
			var random = new Random();
			return string.Join("-", Enumerable.Range(0, 3).Select(i => random.Next(100, 1000)));
		}

		class Session
		{
			public string Id;
			public string Name;
			public Account Host;
			public string ProjectId;
			public readonly DateTime Created = DateTime.UtcNow;
			public volatile bool Finished;
			public volatile bool Restricted;
			public readonly ConcurrentDictionary<string, string> Access = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			public readonly List<Attendee> Attendees = new List<Attendee>();
			public readonly List<Dictionary<string, string>> Chats = new List<Dictionary<string, string>>();
			public readonly List<Document> Documents = new List<Document>();
			public readonly ConcurrentDictionary<string, HashSet<int>> Rights = new ConcurrentDictionary<string, HashSet<int>>(StringComparer.OrdinalIgnoreCase);
		}

		class Attendee
		{
			public int UserId;
			public Account Account;
			public bool Online;
		}

		class Document
		{
			public int Id;
			public string Name;
			public string Source;
			public int UploaderId;
			public byte[] Content;
			public readonly ConcurrentDictionary<int, Markup> Markups = new ConcurrentDictionary<int, Markup>();
		}

		class Markup
		{
			public int Id;
			public int Page;
			public string Type;
			public int UserId;
			public byte[] Content;
		}

		class HubClient
		{
			public string Id;
			public Account Account;
			public volatile string SessionId;
			public int Sent;
			public readonly Channel<string> Out = Channel.CreateUnbounded<string>();
		}
	}
}
