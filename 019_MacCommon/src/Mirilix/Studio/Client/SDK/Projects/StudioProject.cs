using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.HttpServices;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// A project opened over a signed-in connection: its folders and files as the server listed
    /// them, and the work on its files. Each file has a working copy under the project's cache
    /// folder, at its path in the project.
    /// </summary>
    public partial class StudioProject : IStudioProject, IProjectFileRepository
    {
        private readonly Dictionary<int, StudioProjectFile> m_oFiles = new Dictionary<int, StudioProjectFile>();

        public StudioProject(AuthenticatedConnection pConnection, StudioProjectId pId, string pName, string pCachePath)
        {
            Connection = pConnection;
            Id = pId;
            Info = new ProjectInfo { Name = pName };
            CachePath = pCachePath;
            Root = new StudioProjectFolder(this, new ProjectFolderInfo { Id = 0, Name = pName, Path = "/" });
        }

        public AuthenticatedConnection Connection { get; internal set; }

        public StudioProjectId Id { get; private set; }

        public ProjectInfo Info { get; private set; }

        public IProjectFileRepository FileRepository
        {
            get { return this; }
        }

        public string CachePath { get; private set; }

        public StudioProjectFolder Root { get; private set; }

        public bool Online()
        {
            return Connection.UserToken != null;
        }

        public IStudioProjectFile GetById(int? pId)
        {
            StudioProjectFile file;
            return pId.HasValue && m_oFiles.TryGetValue(pId.Value, out file) ? file : null;
        }

        /// <summary>
        /// The file at the path relative to the project's root, as the server finds it.
        /// </summary>
        public async Task<StudioProjectFile> GetFileByPath(string pRelativePath)
        {
            var response = await Connection.SendProjectRequest<GetProjectItemIDFromPathResponse>("GetProjectItemIDFromPath", new GetProjectItemIDFromPathRequest { UserToken = Connection.UserToken, PublicProjectID = Id.ProjectId, ProjectItemPath = pRelativePath });
            var info = await Connection.SendXml<GetProjectItemInfoResponse>("GetProjectItemInfo", ItemRequest<GetProjectItemInfoRequest>(response.ProjectItemID), r => r.MirilixCollaborationResponseXml);
            return TakeFile(info);
        }

        /// <summary>
        /// Asks the server again who has the file checked out and which is its latest revision.
        /// </summary>
        public async Task Refresh(StudioProjectFile pFile)
        {
            TakeFile(await Connection.SendXml<GetProjectItemInfoResponse>("GetProjectItemInfo", ItemRequest<GetProjectItemInfoRequest>(pFile.Info.Id.Value), r => r.MirilixCollaborationResponseXml));
        }

        /// <summary>
        /// Downloads the file's latest revision as its working copy.
        /// </summary>
        public Task Download(StudioProjectFile pFile)
        {
            return DownloadCopy(pFile, pFile.WorkingCopyPath);
        }

        /// <summary>
        /// Downloads a revision of the file beside its working copy; gives back its path. The
        /// contract's download names no revision, so the revision's number goes beside its fields.
        /// </summary>
        public async Task<string> DownloadRevision(StudioProjectFile pFile, int pRevision)
        {
            string path = Path.Combine(CachePath, "Revisions", pRevision.ToString(CultureInfo.InvariantCulture), pFile.Info.Path.TrimStart('/'));
            var request = new { UserToken = Connection.UserToken, PublicProjectID = Id.ProjectId, ProjectItemID = pFile.Info.Id.Value, RevisionNumber = pRevision };
            await Connection.DownloadTo("DownloadProjectFileRevision", request, path);
            return path;
        }

        public async Task Checkout(StudioProjectFile pFile)
        {
            await Connection.SendProjectRequest<CheckoutProjectItemResponse>("CheckoutProjectItem", ItemRequest<CheckoutProjectItemRequest>(pFile.Info.Id.Value));
            await Refresh(pFile);
        }

        public async Task UndoCheckout(StudioProjectFile pFile)
        {
            await Connection.SendProjectRequest<UndoProjectItemCheckoutResponse>("UndoProjectItemCheckout", ItemRequest<UndoProjectItemCheckoutRequest>(pFile.Info.Id.Value));
            await Refresh(pFile);
        }

        /// <summary>
        /// Checks the working copy in as the file's new revision, which ends the check-out.
        /// </summary>
        public async Task Checkin(StudioProjectFile pFile, string pComment)
        {
            await Connection.CheckinProjectItem(Id.ProjectId, pFile.Info.Id.Value, pFile.WorkingCopyPath, pComment);
            await Refresh(pFile);
        }

        /// <summary>
        /// A link to the file's latest revision, with a password (none when empty) and lasting
        /// pDays days (0: as long as the project).
        /// </summary>
        public Task<string> CreateShareLink(StudioProjectFile pFile, string pPassword, int pDays, bool pFlatten)
        {
            return Connection.CreateShareLink(Id.ProjectId, pFile.Info.Id.Value, pPassword, pDays, pFlatten);
        }

        /// <summary>
        /// The file's revisions, oldest first.
        /// </summary>
        public async Task<List<RESTProjectItemRevision>> GetHistory(StudioProjectFile pFile)
        {
            var history = await Connection.SendXml<GetProjectItemHistoryResponse>("GetProjectItemHistory", ItemRequest<GetProjectItemHistoryRequest>(pFile.Info.Id.Value), r => r.MirilixCollaborationResponseXml);
            return history.Elements("Revision").Select(r => new RESTProjectItemRevision
            {
                RevisionNumber = (int)r.Attribute("Number"),
                Timestamp = DateTime.Parse((string)r.Attribute("Timestamp"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                OperationType = (RESTProjectItemOperationType)Enum.Parse(typeof(RESTProjectItemOperationType), (string)r.Attribute("Operation")),
                UserEmail = (string)r.Attribute("User"),
                Comment = (string)r.Attribute("Comment")
            }).ToList();
        }

        /// <summary>
        /// The folder's items as the server lists them (recursive: and the items in its folders).
        /// </summary>
        internal async Task<IEnumerable<XElement>> ListFolder(int pFolderId, bool pRecursive = false)
        {
            var request = new ListProjectFolderContentsRequest { UserToken = Connection.UserToken, PublicProjectID = Id.ProjectId, FolderItemID = pFolderId, Recursive = pRecursive };
            return (await Connection.SendXml<ListProjectFolderContentsResponse>("ListProjectFolderContents", request, r => r.MirilixCollaborationResponseXml)).Elements("Item");
        }

        /// <summary>
        /// The file the item describes, its info updated when the project knows it already.
        /// </summary>
        internal StudioProjectFile TakeFile(XElement pItem)
        {
            int id = (int)pItem.Attribute("ID");
            StudioProjectFile file;
            if (!m_oFiles.TryGetValue(id, out file))
            {
                file = m_oFiles[id] = new StudioProjectFile(this, new ProjectFileInfo { Id = id });
            }
            file.Info.Name = (string)pItem.Attribute("Name");
            file.Info.Path = (string)pItem.Attribute("Path");
            string owner = (string)pItem.Attribute("LockOwner");
            file.Info.LockOwner = string.IsNullOrEmpty(owner) ? null : owner;
            file.Revision = (int)pItem.Attribute("Revision");
            return file;
        }

        private T ItemRequest<T>(int pItemId) where T : new()
        {
            // Every item request of the contract has these three fields.
            var request = new T();
            typeof(T).GetField("UserToken").SetValue(request, Connection.UserToken);
            typeof(T).GetField("PublicProjectID").SetValue(request, Id.ProjectId);
            typeof(T).GetField("ProjectItemID").SetValue(request, pItemId);
            return request;
        }
    }
}
