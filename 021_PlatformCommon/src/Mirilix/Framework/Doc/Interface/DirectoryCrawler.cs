/*
 * Resolves a server path to a cloud entry by walking folders through the account. It first finds
 * the nearest folder at or above the target's parent that has a local sync file, or else the root,
 * and fetches that folder's listing. It then descends one folder name at a time and finally scans
 * the parent's entries for the last path segment. Results arrive through account callbacks
 * captured into locals, so each account call must invoke its callback before returning. A miss is
 * reported to the failure callback with code 404.
 */
using System;
using TelbeNix;
using System.Threading;
using System.IO;

namespace Mirilix.Framework.Doc.Interface
{
    public class DirectoryCrawler
    {
        private Action<int, string> m_oFailed;
        private ACloudStorageAccount m_oAccount;
        private CancellationToken m_oToken;
        
        public DirectoryCrawler(Action<int, string> pFailed, 
                                ACloudStorageAccount pAccount,
                                CancellationToken pToken)
        {
            this.m_oFailed = pFailed;
            this.m_oAccount = pAccount;
            this.m_oToken = pToken;
        }

        public void GetEntity(string pEntity, Action<ICloudEntry> pComplete)
        {
            pComplete(FindCloudEntry(pEntity,false));
        }

        public void GetFile(string pFile, Action<ICloudFile> pComplete)
        {
            pComplete(FindCloudEntry(pFile) as ICloudFile);
        }


        /// <summary>
        /// Names are compared case-insensitively using the current culture. With filesOnly set,
        /// folders are skipped, so GetFile never returns a folder. Cancellation during the scan
        /// returns null without a report, while a null parent, from no match or a cancelled
        /// descent, falls through to the 404 report.
        /// </summary>
        private ICloudEntry FindCloudEntry(string pEntry, bool filesOnly = true)
        {
            var parentDir = GetParentDirectory(Path.GetDirectoryName(pEntry));
            if (parentDir != null)
            {
                var filename = Path.GetFileName(pEntry);

                foreach (var child in parentDir.Entries)
                {
                    if (WebUtilities.CheckCancelToken(m_oToken))
                    {
                        return null;
                    }

                    if (filesOnly && !(child is ICloudFile))
                    {
                        continue;
                    }

                    if (String.Compare(child.Name, filename, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        return child;
                    }
                }
            }

            m_oFailed(404, "Unable to find file");
            return null;
        }

        /// <summary>
        /// Example: "/Work/Drafts/Old" with a sync file at "/Work" gives the relative path
        /// "Drafts/Old", split into ["Drafts", "Old"], and RecurseDirectory descends through both.
        /// If the nearest folder is the path itself, no descent is needed.
        /// </summary>
        private ICloudDirectory GetParentDirectory(string pPath)
        {
            var normalizedPath = NormalizePath(pPath);

            var nearestDirectoryWithSyncFile = GetNearestDirectoryWithSyncFile(normalizedPath);
            if (nearestDirectoryWithSyncFile == null)
                return null;
            if (nearestDirectoryWithSyncFile.FullPath != normalizedPath)
            {
                var relativePath = normalizedPath.Substring(nearestDirectoryWithSyncFile.FullPath.Length);
                if (relativePath.StartsWith("/", StringComparison.InvariantCulture))
                    relativePath = relativePath.TrimStart('/');

                var directoryParts = relativePath.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.None);

                var folder = directoryParts[0];

                nearestDirectoryWithSyncFile = RecurseDirectory(nearestDirectoryWithSyncFile, normalizedPath, folder, 0, directoryParts);
            }

            return nearestDirectoryWithSyncFile;
        }

        /// <summary>
        /// Null or empty becomes "/", which is what Path.GetDirectoryName yields for a bare file
        /// name; any other path only gains a leading slash.
        /// </summary>
        private static string NormalizePath(string pPath)
        {
            if (string.IsNullOrEmpty(pPath))
                return "/";

            var normalizedPath = pPath;
            if(!normalizedPath.StartsWith("/", StringComparison.InvariantCulture))
                normalizedPath = "/" + normalizedPath;
            return normalizedPath;
        }

        /// <summary>
        /// The root is always fetched from the account. Any other folder counts as found only when
        /// LoadSyncFile produces a sync file; otherwise its parent folder is tried.
        /// </summary>
        private ICloudDirectory GetNearestDirectoryWithSyncFile(string pFolder)
        {
            if (pFolder == "/")
            {
                ICloudDirectory root = null;
                m_oAccount.GetRootDirectory((dir) => { root = dir; }, m_oFailed, m_oToken);
                return root;
            }

            //this will return if the folder has a sync file saved for it locally, or truly the next closest parent folder with a sync file.
            var shareFileFolder = m_oAccount.CreateCloudStorageDocument(pFolder);
            shareFileFolder.IsDirectory = true;

            shareFileFolder.LoadSyncFile();

            if (shareFileFolder.SyncFile != null)
            {
                // Its listing is then fetched through GetDirectory, whose callback replaces
                // firstFolder.
                var firstFolder = shareFileFolder.GetCloudDocument() as ICloudDirectory;

                m_oAccount.GetDirectory(firstFolder, (dir) => { firstFolder = dir; }, m_oFailed, m_oToken);

                return firstFolder;
            }

            var parentFolder = NormalizePath(Path.GetDirectoryName(pFolder));
            return GetNearestDirectoryWithSyncFile(parentFolder);
        }

        /// <summary>
        /// pIndex is the position of pLookupFolder in pFolderParts. A matching subfolder's listing
        /// is fetched and returned if it is the last part; otherwise the search continues inside it
        /// with the next part. No matching folder, or cancellation, gives null.
        /// </summary>
        private ICloudDirectory RecurseDirectory(ICloudDirectory pShareFileFolder, string pFolder, string pLookupFolder, int pIndex, string[] pFolderParts)
        {
            foreach (var entry in pShareFileFolder.Entries)
            {
                if (WebUtilities.CheckCancelToken(m_oToken))
                {
                    return null;
                }

                var subFolder = entry as ICloudDirectory;
                if (subFolder != null && String.Compare(entry.Name, pLookupFolder, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    m_oAccount.GetDirectory(subFolder, (dir) => { subFolder = dir; }, m_oFailed, m_oToken);

                    int currIdx = pIndex;
                    if (currIdx < pFolderParts.Length - 1)
                    {
                        currIdx++;
                    }
                    else
                    {
                        return subFolder;
                    }

                    return RecurseDirectory(subFolder, pFolder, pFolderParts[currIdx], ++pIndex, pFolderParts);
                }
            }

            return null;
        }            
    }
}
