using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Mirilix.Core.Utilities.Dependencies.Studio;
using Mirilix.Studio.Client.SDK.Sessions.SessionPrivileges;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Studio.HttpServices;
using SelleTro.Collaboration;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// A joined session's work with the server: its record, attendees, documents, markups and
    /// rights through the HTTP service, and the server's events (CCommands) over the session's hub
    /// connection, each raised here on the thread it arrives on. A session made by hand (the
    /// public constructor) has no server: its requests do nothing.
    /// </summary>
    public partial class StudioSession
    {
        readonly AuthenticatedConnection _connection;
        readonly ASignalRClient _hub;

        internal StudioSession(AuthenticatedConnection pConnection, ASignalRClient pHub) : this(0)
        {
            _connection = pConnection;
            _hub = pHub;
            _hub.RegisterCommand(CCommands.CMD_EVENT_CHAT, OnChat);
            _hub.RegisterCommand(CCommands.CMD_EVENT_ATTENDEE_UPDATE, d => AttendeesChanged?.Invoke());
            _hub.RegisterCommand(CCommands.CMD_EVENT_DOCUMENT_UPDATE, d => DocumentsChanged?.Invoke());
            _hub.RegisterCommand(CCommands.CMD_EVENT_ATTENDEE_ACCESS_CHANGED, d => AccessChanged?.Invoke(CCommands.GetString(d, CCommands.KEY_USER_EMAIL, null)));
            _hub.RegisterCommand(CCommands.CMD_EVENT_SESSION_UPDATE, d => SessionUpdated?.Invoke());
            _hub.RegisterCommand(CCommands.CMD_EVENT_MARKUP_NOTIFY, d => MarkupChanged?.Invoke(CCommands.GetInt(d, CCommands.KEY_DOCUMENT_ID, 0),
                CCommands.GetInt(d, CCommands.KEY_MARKUP_ID, 0), CCommands.GetInt(d, CCommands.KEY_USER_ID, 0),
                CCommands.GetInt(d, CCommands.KEY_PAGE_NUMBER, 0), CCommands.GetString(d, CCommands.KEY_MARKUP_TYPE, null)));
        }

        /// <summary>
        /// A record entry arrived (the user's own ones too, once the server has taken them).
        /// </summary>
        public event Action<StudioSessionChat> ChatReceived;

        /// <summary>
        /// An attendee joined, left, or came back.
        /// </summary>
        public event Action AttendeesChanged;

        /// <summary>
        /// A document was added to the session.
        /// </summary>
        public event Action DocumentsChanged;

        /// <summary>
        /// The rights of the attendee with this e-mail address changed.
        /// </summary>
        public event Action<string> AccessChanged;

        /// <summary>
        /// The session itself changed: it was finished, for one.
        /// </summary>
        public event Action SessionUpdated;

        /// <summary>
        /// A markup (document id, markup id) was added or changed by the attendee with the user id,
        /// on the page (its index) with the markup type given.
        /// </summary>
        public event Action<int, int, int, int, string> MarkupChanged;

        /// <summary>
        /// The session's name; null for a session made by hand.
        /// </summary>
        public string Name { get; private set; }

        public bool IsHost { get; private set; }

        /// <summary>
        /// When the session was created (UTC).
        /// </summary>
        public DateTime Created { get; private set; }

        /// <summary>
        /// Only the attendees allowed in may join (the others wait as pending, or are denied).
        /// </summary>
        public bool RestrictAttendees { get; private set; }

        /// <summary>
        /// The right to be in the session at all, by the server's number: set for everyone
        /// (UpdateSessionPermission: the session is restricted while it is denied) or for one
        /// attendee (UpdateSessionUserPermission: allowed or denied in).
        /// </summary>
        public const int AccessPermission = -1;

        /// <summary>
        /// False for a session made by hand, and once the user has left or finished it.
        /// </summary>
        public bool IsConnected
        {
            get { return _connection != null && _connection.UserToken != null && _hub != null && _hub.Connected; }
        }

        internal async Task Joined(LoginToSessionResponse pLogin)
        {
            UserID = pLogin.UserID;
            ID = pLogin.SessionPublicID;
            Name = pLogin.SessionName;
            IsHost = pLogin.AttendeeIsHost;
            RestrictAttendees = pLogin.SessionRestrictedAttendees;
            Created = pLogin.SessionCreated;
            var history = await _connection.Request<GetSessionChatHistoryResponse>("GetSessionChatHistory",
                new GetSessionChatHistoryRequest { UserToken = _connection.UserToken, MeetingID = ID });
            foreach (var chat in Parse(history.Xml))
            {
                History.Chats.Add(ChatOf(chat.Attribute("ID").Value, chat.Attribute("Name").Value, chat.Attribute("Message").Value,
                    (string)chat.Attribute("Type"), (string)chat.Attribute("Time"), (string)chat.Attribute("DocumentID"), (string)chat.Attribute("Page")));
            }
            await RefreshDocuments();
        }

        /// <summary>
        /// Sends a chat line to the session.
        /// </summary>
        public Task Chat(string pMessage)
        {
            if (_connection == null)
            {
                return Task.CompletedTask;
            }
            return _connection.Request<ChatResponse>("Chat", new ChatRequest
            {
                UserToken = _connection.UserToken,
                PublicSessionID = ID,
                ChatMessage = pMessage,
                ChatType = ChatType.Chat.ToString()
            });
        }

        /// <summary>
        /// The session's attendees as the server lists them.
        /// </summary>
        public async Task<List<StudioSessionAttendee>> GetAttendees()
        {
            if (_connection == null)
            {
                return new List<StudioSessionAttendee>();
            }
            var response = await _connection.Request<GetSessionAttendeesResponse>("GetSessionAttendees",
                new GetSessionAttendeesRequest { UserToken = _connection.UserToken, MeetingID = ID });
            return Parse(response.Xml).Select(a => new StudioSessionAttendee
            {
                UserID = int.Parse(a.Attribute("UserID").Value, CultureInfo.InvariantCulture),
                Name = a.Attribute("Name").Value,
                Email = a.Attribute("Email").Value,
                Online = bool.Parse(a.Attribute("Online").Value)
            }).ToList();
        }

        /// <summary>
        /// Takes the session's documents as the server lists them into Documents, keeping the
        /// ones already known.
        /// </summary>
        public async Task RefreshDocuments()
        {
            if (_connection == null)
            {
                return;
            }
            var response = await _connection.Request<GetSessionDocumentsResponse>("GetSessionDocuments",
                new GetSessionDocumentsRequest { UserToken = _connection.UserToken, MeetingID = ID });
            lock (Documents)
            {
                foreach (var element in Parse(response.Xml))
                {
                    int id = int.Parse(element.Attribute("ID").Value, CultureInfo.InvariantCulture);
                    if (!Documents.Any(d => d.Id != null && d.Id.id == id))
                    {
                        var document = new StudioSessionDocument { Id = new SessionDocumentId(id, element.Attribute("Name").Value) };
                        document.Info.data = new SessionDocumentData
                        {
                            UploaderID = int.Parse(element.Attribute("UploaderID").Value, CultureInfo.InvariantCulture),
                            Source = element.Attribute("Source")?.Value,
                            Size = (long)element.Attribute("Size")
                        };
                        Documents.Add(document);
                    }
                }
            }
        }

        /// <summary>
        /// Uploads the file to the session under its file name.
        /// </summary>
        public Task AddDocument(string pFilePath)
        {
            var content = System.IO.File.ReadAllBytes(pFilePath);
            var name = System.IO.Path.GetFileName(pFilePath);
            return _connection.Upload<UploadFileResponse>(string.Format(CultureInfo.InvariantCulture,
                "UploadFile?userToken={0}&publicSessionID={1}&fileName={2}&source={3}&size={4}&crc=&created={5:o}",
                Uri.EscapeDataString(_connection.UserToken), Uri.EscapeDataString(ID), Uri.EscapeDataString(name),
                Uri.EscapeDataString(pFilePath), content.Length, DateTime.UtcNow), content);
        }

        /// <summary>
        /// The document's content as the session holds it.
        /// </summary>
        public Task<byte[]> DownloadDocument(StudioSessionDocument pDocument)
        {
            return _connection.Download("DownloadFile", new DownloadFileRequest { UserToken = _connection.UserToken, DocumentID = pDocument.Id.id });
        }

        /// <summary>
        /// Uploads a markup of the document (pMarkupId 0 for a new one); the answer is its id in
        /// the session.
        /// </summary>
        public async Task<int> UploadMarkup(StudioSessionDocument pDocument, int pMarkupId, int pPageNumber, string pType, byte[] pContent)
        {
            var response = await _connection.Upload<UploadMarkupResponse>(string.Format(CultureInfo.InvariantCulture,
                "UploadMarkup?userToken={0}&publicSessionID={1}&documentID={2}&markupID={3}&pageNumber={4}&size={5}&crc=&type={6}",
                Uri.EscapeDataString(_connection.UserToken), Uri.EscapeDataString(ID), pDocument.Id.id, pMarkupId, pPageNumber,
                pContent.Length, Uri.EscapeDataString(pType ?? string.Empty)), pContent);
            return response.MarkupID;
        }

        /// <summary>
        /// The document's markups in the session: each one's id, page index and type.
        /// </summary>
        public async Task<List<Tuple<int, int, string>>> GetMarkups(StudioSessionDocument pDocument)
        {
            var response = await _connection.Request<GetDocumentMarkupsResponse>("GetDocumentMarkups",
                new GetDocumentMarkupsRequest { UserToken = _connection.UserToken, DocumentID = pDocument.Id.id });
            return Parse(response.Xml).Select(m => Tuple.Create(int.Parse(m.Attribute("ID").Value, CultureInfo.InvariantCulture),
                int.Parse(m.Attribute("Page").Value, CultureInfo.InvariantCulture), m.Attribute("Type").Value)).ToList();
        }

        /// <summary>
        /// A markup's content as it was uploaded.
        /// </summary>
        public Task<byte[]> DownloadMarkup(int pDocumentId, int pMarkupId)
        {
            return _connection.Download("DownloadMarkup", new DownloadMarkupRequest
            {
                UserToken = _connection.UserToken,
                PublicSessionID = ID,
                DocumentID = pDocumentId,
                MarkupID = pMarkupId
            });
        }

        /// <summary>
        /// The signed-in user's rights in the session; none for a session made by hand.
        /// </summary>
        public async Task<IReadOnlyCollection<SessionPermissionType>> GetMyPermissions()
        {
            if (_connection == null)
            {
                return new List<SessionPermissionType>();
            }
            var response = await _connection.Request<GetSessionUserPrivilegesResponse>("GetSessionUserPrivileges",
                new GetSessionUserPrivilegesRequest { UserToken = _connection.UserToken, PublicSessionID = ID });
            return WithSettingsNames(Parse(response.MirilixCollaborationResponseXml));
        }

        /// <summary>
        /// The rights of the attendee with the e-mail address, as the server lists everyone's.
        /// </summary>
        public async Task<IReadOnlyCollection<SessionPermissionType>> GetPermissions(string pEmail)
        {
            var response = await _connection.Request<GetSessionPermissionsResponse>("GetSessionPermissions",
                new GetSessionPermissionsRequest { UserToken = _connection.UserToken, PublicSessionID = ID });
            return WithSettingsNames(Parse(response.MirilixCollaborationResponseXml)
                .Where(u => string.Equals(u.Attribute("Email").Value, pEmail, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// The server keeps a right by its first name (AddDocuments … SaveAs); the settings pages
        /// name the same six rights in the same order under their second names (AddToSession …
        /// SaveDocumentToDesk), so each right is given under both.
        /// </summary>
        static IReadOnlyCollection<SessionPermissionType> WithSettingsNames(IEnumerable<XElement> pRights)
        {
            return pRights.Select(p => int.Parse(p.Attribute("Type").Value, CultureInfo.InvariantCulture))
                .SelectMany(r => new[] { (SessionPermissionType)r, (SessionPermissionType)(r + (int)SessionPermissionType.AddToSession) }).ToList();
        }

        /// <summary>
        /// Gives (or takes) a right of the attendee with the e-mail address; only a user with full
        /// control may.
        /// </summary>
        public Task SetPermission(string pEmail, SessionPermissionType pPermission, bool pAllowed)
        {
            return SetPermission(pEmail, pPermission >= SessionPermissionType.AddToSession ? pPermission - SessionPermissionType.AddToSession : (int)pPermission, pAllowed);
        }

        /// <summary>
        /// Allows the attendee with the e-mail address into the restricted session, or denies him.
        /// </summary>
        public Task SetAccess(string pEmail, bool pAllowed)
        {
            return SetPermission(pEmail, AccessPermission, pAllowed);
        }

        Task SetPermission(string pEmail, int pType, bool pAllowed)
        {
            return _connection.Request<UpdateSessionUserPermissionResponse>("UpdateSessionUserPermission", new UpdateSessionUserPermissionRequest
            {
                UserToken = _connection.UserToken,
                PublicSessionID = ID,
                UserEmail = pEmail,
                PermissionType = pType,
                PermissionSetting = pAllowed ? 1 : 0
            });
        }

        /// <summary>
        /// Restricts the session to the attendees allowed in, or opens it to everyone.
        /// </summary>
        public async Task SetRestricted(bool pRestricted)
        {
            await _connection.Request<UpdateSessionPermissionResponse>("UpdateSessionPermission", new UpdateSessionPermissionRequest
            {
                UserToken = _connection.UserToken,
                PublicSessionID = ID,
                PermissionType = AccessPermission,
                PermissionSetting = pRestricted ? 0 : 1
            });
            RestrictAttendees = pRestricted;
        }

        /// <summary>
        /// The users a restricted session knows, with their access: allowed or denied by the
        /// host, or pending (they asked to join).
        /// </summary>
        public async Task<List<SessionRestrictedUser>> GetRestrictedUsers()
        {
            var response = await _connection.Request<GetSessionRestrictedUsersResponse>("GetSessionRestrictedUsers",
                new GetSessionRestrictedUsersRequest { UserToken = _connection.UserToken, PublicSessionID = ID });
            return Parse(response.Xml).Select(u => new SessionRestrictedUser(u.Attribute("Name").Value, u.Attribute("Email").Value,
                (SessionRestrictedStatus)Enum.Parse(typeof(SessionRestrictedStatus), u.Attribute("Status").Value))).ToList();
        }

        /// <summary>
        /// Invites the e-mail addresses (separated by commas, semicolons or spaces) to the session;
        /// an invited user is allowed in.
        /// </summary>
        public Task Invite(string pEmails, string pMessage)
        {
            return _connection.Request<InviteToSessionResponse>("InviteToSession", new InviteToSessionRequest
            {
                UserToken = _connection.UserToken,
                PublicSessionID = ID,
                EmailList = pEmails,
                InviteMessage = pMessage
            });
        }

        /// <summary>
        /// Leaves the session: the user is offline in it and its events stop.
        /// </summary>
        public Task Leave()
        {
            return EndHub("ExitSession");
        }

        /// <summary>
        /// Finishes the session for everyone (full control only) and leaves it.
        /// </summary>
        public Task Finish()
        {
            return EndHub("FinishSession");
        }

        async Task EndHub(string pMethod)
        {
            if (_hub == null)
            {
                return;
            }
            if (_hub.Connected)
            {
                var response = await _hub.Invoke<SignalRResponse>(pMethod, ID);
                if (response.errorCode != 0)
                {
                    throw new LegacyStudioException(response.errorCode);
                }
            }
            _hub.Close(false);
        }

        void OnChat(Dictionary<string, string> pData)
        {
            ChatReceived?.Invoke(ChatOf(CCommands.GetString(pData, CCommands.KEY_CHAT_ID, "0"),
                CCommands.GetString(pData, CCommands.KEY_ATTENDEE_NAME, string.Empty), CCommands.GetString(pData, CCommands.KEY_CHAT_MESSAGE, string.Empty),
                CCommands.GetString(pData, CCommands.KEY_CHAT_TYPE, null), CCommands.GetString(pData, CCommands.KEY_TIME_STAMP, null),
                CCommands.GetString(pData, CCommands.KEY_DOCUMENT_ID, null), CCommands.GetString(pData, CCommands.KEY_PAGE_NUMBER, null)));
        }

        /// <summary>
        /// A record entry from the server's values: its kind by name (a chat when not given), the time it was taken
        /// (UTC ticks), and the document (its id) and page (its index) it is about, when it is about one.
        /// </summary>
        static StudioSessionChat ChatOf(string pIndex, string pName, string pMessage, string pType, string pTime, string pDocument, string pPage)
        {
            ChatType type;
            long ticks;
            int document, page;
            return new StudioSessionChat
            {
                Type = Enum.TryParse(pType, out type) ? type : ChatType.Chat,
                Index = int.Parse(pIndex, CultureInfo.InvariantCulture),
                Name = pName,
                Message = pMessage,
                Time = long.TryParse(pTime, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) ? new DateTime(ticks, DateTimeKind.Utc) : DateTime.MinValue,
                DocumentID = int.TryParse(pDocument, NumberStyles.Integer, CultureInfo.InvariantCulture, out document) ? document : (int?)null,
                Page = int.TryParse(pPage, NumberStyles.Integer, CultureInfo.InvariantCulture, out page) ? page : (int?)null
            };
        }

        static IEnumerable<XElement> Parse(string pXml)
        {
            return string.IsNullOrEmpty(pXml) ? Enumerable.Empty<XElement>() : XElement.Parse(pXml).Elements();
        }
    }
}
