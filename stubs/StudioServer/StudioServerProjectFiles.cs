// Stand-in for the Studio server: uploading, making, renaming, moving, copying and deleting project files and folders, in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StudioServer
{
	/// <summary>
	/// The project operations that change the project's tree. A name must be given and be free in its folder; an item
	/// that is, or holds, a file someone has checked out is neither moved, renamed nor deleted.
	/// </summary>
	public partial class StudioServerHost
	{
		public const int ErrorNameTaken = 9;
		public const int ErrorNoName = 10;

		/// <summary>
		/// Creates a project owned by pOwner holding the files under the local folder pFolder (with their folders);
		/// gives back its public id.
		/// </summary>
		public string AddProject(string pOwner, string pName, string pFolder)
		{
			string id = AddProject(pOwner, pName);
			foreach (string file in Directory.GetFiles(pFolder, "*", SearchOption.AllDirectories))
				AddProjectFile(id, Path.GetRelativePath(pFolder, file).Replace('\\', '/'), File.ReadAllBytes(file));
			return id;
		}

		/// <summary>
		/// The paths of the project's items, folders ending with "/", in the order they were made.
		/// </summary>
		public string[] ProjectPaths(string pProjectId)
		{
			Project project = m_oProjects[pProjectId];
			lock (project)
				return project.Items.Select(it => project.PathOf(it) + (it.IsFolder ? "/" : string.Empty)).ToArray();
		}

		/// <summary>
		/// Who has the file at pPath checked out; null for nobody.
		/// </summary>
		public string ProjectFileLockOwner(string pProjectId, string pPath)
		{
			Project project = m_oProjects[pProjectId];
			lock (project)
				return project.Items.FirstOrDefault(it => project.PathOf(it) == "/" + pPath.TrimStart('/'))?.LockOwner;
		}

		private void MapProjectFiles()
		{
			ContentOperation("UploadProjectFile", (query, account, project, content) =>
				Place(project, int.TryParse(query["destinationFolderID"], out int folder) ? folder : -1, query["fileName"].ToString(), null, name =>
				{
					Item file = project.Add(folder, name, false);
					file.Revisions.Add(new Revision { Number = 1, Time = DateTime.UtcNow, Operation = "Add", User = account.Email,
						Comment = query["comment"].ToString(), Content = content });
					return Answer(new Dictionary<string, object> { ["ProjectItemID"] = file.Id });
				}));
			Operation("CreateProjectFolder", request => WithProject(request, (account, project) =>
				Place(project, Number(request, "ParentFolderID"), Field(request, "FolderName"), null, name =>
					Answer(new Dictionary<string, object> { ["ProjectFolderID"] = project.Add(Number(request, "ParentFolderID"), name, true).Id }))));
			Operation("RenameProjectItem", request => WithItem(request, (account, project, item) =>
				Place(project, item.ParentId, Field(request, "NewName"), item, name =>
				{
					item.Name = name;
					return Answer(null);
				})));
			Operation("MoveProjectSubtree", request => WithItem(request, (account, project, item) =>
			{
				int folder = Number(request, "DestinationFolderID");
				if (project.Subtree(item).Any(it => it.Id == folder))
					return Error(ErrorNoSuchItem);
				return Place(project, folder, Field(request, "NewItemName") ?? item.Name, item, name =>
				{
					item.ParentId = folder;
					item.Name = name;
					return Answer(null);
				});
			}));
			// The contract copies a file in two calls (BeginCopyProjectFile, EndCopyProjectFile) of one operation,
			// CopyProjectFile, posted here with the begin request's fields: the copy starts its own history.
			Operation("CopyProjectFile", request => WithItem(request, (account, project, item) =>
				item.IsFolder ? Error(ErrorNoSuchItem) : Place(project, Number(request, "DestinationFolderID"), Field(request, "NewFileName") ?? item.Name, null, name =>
				{
					Item copy = project.Add(Number(request, "DestinationFolderID"), name, false);
					copy.Revisions.Add(new Revision { Number = 1, Time = DateTime.UtcNow, Operation = "Copy", User = account.Email, Content = item.Revisions.Last().Content });
					return Answer(new Dictionary<string, object> { ["ProjectItemID"] = copy.Id });
				})));
			Operation("DeleteProjectItem", request => WithItem(request, (account, project, item) =>
			{
				List<Item> subtree = project.Subtree(item).ToList();
				if (subtree.Any(it => it.LockOwner != null))
					return Error(ErrorCheckedOut);
				project.Items.RemoveAll(subtree.Contains);
				return Answer(null);
			}));
		}

		/// <summary>
		/// Runs pPlace with the name once the folder is known, the name given and no other item of the folder has it;
		/// pMoved, the item that moves there, keeps it free, and neither it nor anything in it may be checked out.
		/// </summary>
		private static IResult Place(Project pProject, int pFolder, string pName, Item pMoved, Func<string, IResult> pPlace)
		{
			if (pFolder != 0 && !pProject.Items.Any(it => it.Id == pFolder && it.IsFolder))
				return Error(ErrorNoSuchItem);
			if (string.IsNullOrWhiteSpace(pName))
				return Error(ErrorNoName);
			if (pProject.Items.Any(it => it != pMoved && it.ParentId == pFolder && string.Equals(it.Name, pName, StringComparison.OrdinalIgnoreCase)))
				return Error(ErrorNameTaken);
			if (pMoved != null && pProject.Subtree(pMoved).Any(it => it.LockOwner != null))
				return Error(ErrorCheckedOut);
			return pPlace(pName);
		}
	}
}
