using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.HttpServices;

namespace Mirilix.Studio.Client.SDK.Projects
{
    /// <summary>
    /// The work on the project's tree: files uploaded into folders, folders made, items renamed,
    /// moved, copied and deleted, and copies of files downloaded. Items are named by their ids.
    /// </summary>
    public partial class StudioProject
    {
        /// <summary>
        /// Uploads the local file into the folder under its own name; gives back its item id.
        /// </summary>
        public Task<int> Upload(int pFolderId, string pLocalPath)
        {
            return Connection.UploadProjectFile(Id.ProjectId, pFolderId, Path.GetFileName(pLocalPath), pLocalPath);
        }

        /// <summary>
        /// Uploads the local folder, with its files and folders, into the folder.
        /// </summary>
        public async Task UploadFolder(int pFolderId, string pLocalFolder)
        {
            int folder = await CreateFolder(pFolderId, Path.GetFileName(Path.TrimEndingDirectorySeparator(pLocalFolder)));
            foreach (var file in Directory.GetFiles(pLocalFolder))
            {
                await Upload(folder, file);
            }
            foreach (var subfolder in Directory.GetDirectories(pLocalFolder))
            {
                await UploadFolder(folder, subfolder);
            }
        }

        public async Task<int> CreateFolder(int pParentId, string pName)
        {
            var request = new CreateProjectFolderRequest { UserToken = Connection.UserToken, PublicProjectID = Id.ProjectId, ParentFolderID = pParentId, FolderName = pName };
            return (await Connection.SendProjectRequest<CreateProjectFolderResponse>("CreateProjectFolder", request)).ProjectFolderID;
        }

        public Task Rename(int pItemId, string pNewName)
        {
            var request = ItemRequest<RenameProjectItemRequest>(pItemId);
            request.NewName = pNewName;
            return Connection.SendProjectRequest<RenameProjectItemResponse>("RenameProjectItem", request);
        }

        /// <summary>
        /// Moves the item, with what it holds, into the folder, under its own name.
        /// </summary>
        public Task Move(int pItemId, int pFolderId, string pName)
        {
            var request = ItemRequest<MoveProjectSubtreeRequest>(pItemId);
            request.DestinationFolderID = pFolderId;
            request.NewItemName = pName;
            return Connection.SendProjectRequest<MoveProjectSubtreeResponse>("MoveProjectSubtree", request);
        }

        /// <summary>
        /// Copies the file into the folder under its own name. The contract copies in two calls
        /// (BeginCopyProjectFile, EndCopyProjectFile): the operation is posted once with the
        /// begin request's fields.
        /// </summary>
        public Task Copy(int pItemId, int pFolderId, string pName)
        {
            var request = new { UserToken = Connection.UserToken, PublicProjectID = Id.ProjectId, ProjectItemID = pItemId, DestinationFolderID = pFolderId, NewFileName = pName };
            return Connection.SendProjectRequest<EndCopyProjectFileResponse>("CopyProjectFile", request);
        }

        public Task Delete(int pItemId)
        {
            return Connection.SendProjectRequest<DeleteProjectItemResponse>("DeleteProjectItem", ItemRequest<DeleteProjectItemRequest>(pItemId));
        }

        /// <summary>
        /// Downloads the file's latest revision to pPath.
        /// </summary>
        public Task DownloadCopy(StudioProjectFile pFile, string pPath)
        {
            return Connection.DownloadTo("DownloadProjectFile", ItemRequest<DownloadProjectFileRequest>(pFile.Info.Id.Value), pPath);
        }

        /// <summary>
        /// The files in the folder and in its folders, as the server lists them.
        /// </summary>
        public async Task<List<StudioProjectFile>> ListFiles(int pFolderId)
        {
            return (await ListFolder(pFolderId, true)).Where(i => (string)i.Attribute("Type") == "File").Select(TakeFile).ToList();
        }
    }
}
