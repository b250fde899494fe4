using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Studio.HttpServices;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// The projects of the connection's server, through the project operations of its HTTP
    /// service. The answers that describe project items carry them as XML
    /// (MirilixCollaborationResponseXml); a file's content travels as a request's or an
    /// answer's body.
    /// </summary>
    public partial class AuthenticatedConnection
    {
        private HttpClient m_oContentClient;

        /// <summary>
        /// The project opened last over the connection; null before one is opened.
        /// </summary>
        public StudioProject Project { get; private set; }

        /// <summary>
        /// The projects opened in this run, by server and id.
        /// </summary>
        private static readonly Dictionary<string, StudioProject> s_oProjects = new Dictionary<string, StudioProject>();

        /// <summary>
        /// Where the local copies of the projects' files are kept.
        /// </summary>
        public ICacheRootPathProvider ProjectCacheRootPathProvider { get; set; }

        /// <summary>
        /// Joins the signed-in user to the project and opens it, with its root folder's contents;
        /// a project of another server cannot be opened over this connection (false). An id the
        /// server does not know is refused with the server's error. A project opened again, over this
        /// connection or one signed in later, stays the same project, so the documents open from its
        /// files keep them.
        /// </summary>
        public async Task<bool> OpenProject(StudioProjectId pProjectId)
        {
            if (pProjectId == null || pProjectId.Endpoint == null || pProjectId.Endpoint.Server != Endpoint.Server)
            {
                return false;
            }
            await Send<JoinProjectResponse>(m_oSender, "JoinProject", new JoinProjectRequest { UserToken = UserToken, PublicProjectID = pProjectId.ProjectId }).ConfigureAwait(false);
            var info = await GetProjectInfo(pProjectId).ConfigureAwait(false);
            string cacheRoot = ProjectCacheRootPathProvider != null ? ProjectCacheRootPathProvider.GetBasePath() : Path.Combine(Path.GetTempPath(), "ProjectCache");
            StudioProject project;
            string key = Endpoint.Server + "/" + pProjectId.ProjectId;
            lock (s_oProjects)
            {
                if (!s_oProjects.TryGetValue(key, out project))
                {
                    project = s_oProjects[key] = new StudioProject(this, pProjectId, (string)info.Attribute("Name"), Path.Combine(cacheRoot, pProjectId.ProjectId));
                }
            }
            project.Connection = this;
            await project.Root.GetContents(false).ConfigureAwait(false);
            Project = project;
            return true;
        }

        /// <summary>
        /// The server's record of the project: its name, owner, creation time and totals.
        /// </summary>
        internal Task<XElement> GetProjectInfo(StudioProjectId pProjectId)
        {
            return SendXml<GetProjectInfoResponse>("GetProjectInfo", new GetProjectInfoRequest { UserToken = UserToken, PublicProjectID = pProjectId.ProjectId }, r => r.MirilixCollaborationResponseXml);
        }

        /// <summary>
        /// Creates a project owned by the signed-in user; gives back its id.
        /// </summary>
        public async Task<StudioProjectId> CreateProject(string pName)
        {
            var response = await Send<CreateProjectResponse>(m_oSender, "CreateProject", new CreateProjectRequest { UserToken = UserToken, ProjectName = pName }).ConfigureAwait(false);
            return new StudioProjectId(Endpoint, response.PublicProjectID);
        }

        /// <summary>
        /// The projects the signed-in user owns (pOwned), or has joined without owning them, each
        /// with its owner, its creation time and the sessions held in it.
        /// </summary>
        public async Task<List<StudioProjectInfo>> GetProjects(bool pOwned)
        {
            var list = pOwned
                ? await SendXml<GetProjectsOwnedResponse>("GetProjectsOwned", new GetProjectsOwnedRequest { UserToken = UserToken }, r => r.MirilixCollaborationResponseXml).ConfigureAwait(false)
                : await SendXml<GetProjectsJoinedResponse>("GetProjectsJoined", new GetProjectsJoinedRequest { UserToken = UserToken }, r => r.MirilixCollaborationResponseXml).ConfigureAwait(false);
            var projects = new List<StudioProjectInfo>();
            foreach (var element in list.Elements("Project"))
            {
                var project = new StudioProjectInfo(new StudioProjectId(Endpoint, (string)element.Attribute("ID")), (string)element.Attribute("Name"))
                {
                    Owner = (string)element.Attribute("Owner"),
                    Created = ((DateTime)element.Attribute("Created")).ToLocalTime()
                };
                var sessions = await SendXml<GetProjectSessionsResponse>("GetProjectSessions", new GetProjectSessionsRequest { UserToken = UserToken, PublicProjectID = project.Id.ProjectId }, r => r.MirilixCollaborationResponseXml).ConfigureAwait(false);
                foreach (var session in sessions.Elements("Session"))
                {
                    project.Sessions.Add(new ProjectSessionInfo { PublicID = (string)session.Attribute("ID"), Name = (string)session.Attribute("Name"), Archived = (bool)session.Attribute("Finished") });
                }
                projects.Add(project);
            }
            return projects;
        }

        /// <summary>
        /// Deletes the project on the server; only its owner may.
        /// </summary>
        public Task DeleteProject(StudioProjectId pProjectId)
        {
            return Send<DeleteProjectResponse>(m_oSender, "DeleteProject", new DeleteProjectRequest { UserToken = UserToken, PublicProjectID = pProjectId.ProjectId });
        }

        /// <summary>
        /// A link that gives the project file to whoever has it and the password (none when
        /// empty), for pDays days (0: as long as the project lasts). The contract has no share
        /// links, so the request is posted under its own name.
        /// </summary>
        internal async Task<string> CreateShareLink(string pProjectId, int pItemId, string pPassword, int pDays, bool pFlatten)
        {
            var request = new { UserToken = UserToken, PublicProjectID = pProjectId, ProjectItemID = pItemId, Password = pPassword ?? string.Empty, ExpiresInDays = pDays, Flatten = pFlatten };
            return (await Send<ShareLinkResponse>(m_oSender, "CreateProjectFileShareLink", request).ConfigureAwait(false)).ShareLink;
        }

        [System.Runtime.Serialization.DataContract(Namespace = "")]
        private class ShareLinkResponse : StudioHttpResponse
        {
            [System.Runtime.Serialization.DataMember]
            public string ShareLink;
        }

        internal async Task<XElement> SendXml<T>(string pOperation, object pRequest, Func<T, string> pXml) where T : StudioHttpResponse
        {
            return XElement.Parse(pXml(await Send<T>(m_oSender, pOperation, pRequest).ConfigureAwait(false)));
        }

        internal Task<T> SendProjectRequest<T>(string pOperation, object pRequest) where T : StudioHttpResponse
        {
            return Send<T>(m_oSender, pOperation, pRequest);
        }

        /// <summary>
        /// Posts the request and writes the answer's body, a file's content, to pPath.
        /// </summary>
        internal async Task DownloadTo(string pOperation, object pRequest, string pPath)
        {
            var content = new StringContent(JsonConvert.SerializeObject(pRequest), Encoding.UTF8, "application/json");
            byte[] body = await Post(pOperation, content).ConfigureAwait(false);
            Directory.CreateDirectory(Path.GetDirectoryName(pPath));
            File.WriteAllBytes(pPath, body);
        }

        /// <summary>
        /// Checks the file at pPath in as the item's new revision (CheckinProjectItem, the
        /// request's fields in the address and the file as its body).
        /// </summary>
        internal Task CheckinProjectItem(string pProjectId, int pItemId, string pPath, string pComment)
        {
            string address = "CheckinProjectItem?" + CheckinProjectItemParameters.UserToken + "=" + Uri.EscapeDataString(UserToken ?? string.Empty)
                + "&" + CheckinProjectItemParameters.PublicProjectID + "=" + Uri.EscapeDataString(pProjectId)
                + "&" + CheckinProjectItemParameters.ProjectItemID + "=" + pItemId
                + "&" + CheckinProjectItemParameters.CRC + "="
                + "&" + CheckinProjectItemParameters.Comment + "=" + Uri.EscapeDataString(pComment ?? string.Empty);
            return Post(address, new ByteArrayContent(File.ReadAllBytes(pPath)));
        }

        /// <summary>
        /// Uploads the file at pPath into the folder as a new project file named pFileName
        /// (UploadProjectFile, the request's fields in the address and the file as its body);
        /// gives back its item id.
        /// </summary>
        internal async Task<int> UploadProjectFile(string pProjectId, int pFolderId, string pFileName, string pPath)
        {
            string address = "UploadProjectFile?" + UploadProjectFileParameters.UserToken + "=" + Uri.EscapeDataString(UserToken ?? string.Empty)
                + "&" + UploadProjectFileParameters.PublicProjectID + "=" + Uri.EscapeDataString(pProjectId)
                + "&" + UploadProjectFileParameters.DestinationFolderID + "=" + pFolderId
                + "&" + UploadProjectFileParameters.FileName + "=" + Uri.EscapeDataString(pFileName)
                + "&" + UploadProjectFileParameters.CRC + "="
                + "&" + UploadProjectFileParameters.Comment + "=";
            byte[] answer = await Post(address, new ByteArrayContent(File.ReadAllBytes(pPath))).ConfigureAwait(false);
            return JsonConvert.DeserializeObject<UploadProjectFileResponse>(Encoding.UTF8.GetString(answer)).ProjectItemID;
        }

        /// <summary>
        /// The answer's body; an answer in JSON is the server's refusal, thrown with its code.
        /// </summary>
        private async Task<byte[]> Post(string pAddress, HttpContent pContent)
        {
            if (m_oContentClient == null)
            {
                m_oContentClient = new HttpClient { BaseAddress = Endpoint.ServiceAddress };
            }
            HttpResponseMessage response;
            try
            {
                response = await m_oContentClient.PostAsync(pAddress, pContent).ConfigureAwait(false);
            }
            catch (HttpRequestException ex)
            {
                throw new LegacyStudioException(ex.Message, ex);
            }
            byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new LegacyStudioException((int)response.StatusCode);
            }
            if (response.Content.Headers.ContentType?.MediaType == "application/json")
            {
                var answer = JsonConvert.DeserializeObject<StudioHttpResponse>(Encoding.UTF8.GetString(body));
                if (answer != null && answer.ErrorCode != 0)
                {
                    throw new LegacyStudioException(answer.ErrorCode);
                }
            }
            return body;
        }
    }
}
