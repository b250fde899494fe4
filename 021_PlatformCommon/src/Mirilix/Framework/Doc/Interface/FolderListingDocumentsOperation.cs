namespace Mirilix.Framework.Doc.Interface
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    using Mirilix.PDF;
    using Mirilix.PDF.Util;


    using PlatformCommon = PlatformCommon.PlatformCommonUtilities;

    /// <summary>
    /// Cloud operation to get a directory listing from the OS.
    /// </summary>
    public class FolderListingDocumentsOperation : CloudOperation<ACloudStorageFolder>
    {
        /// <summary>
        /// The folder to retrieve.
        /// </summary>
        private string m_sFolder;

        /// <summary>
        /// Whether or not to recurse the directory.
        /// </summary>
        private bool m_bRecurse;

        /// <summary>
        /// A list of the valid file extensions.
        /// </summary>
        /// <remarks>If it's necessary to have a specific list of file extensions that will be returned,
        /// this member should be set.  Otherwise, it should remain null.</remarks>
        private HashSet<string> m_oValidExtensions;

        /// <summary>
        /// The method for sorting the document list.
        /// </summary>
        private SortOrder m_eSortOrder;

        /// <summary>
        /// Creates a <see cref="FolderListingDocumentsOperation"/>.
        /// </summary>
        /// <param name="pAccount"><see cref="ACloudStorageAccount"/>.</param>
        /// <param name="pParameters"><see cref="GetDocumentsParameters"/>.</param>
        public FolderListingDocumentsOperation(ACloudStorageAccount pAccount, GetDocumentsParameters pParameters)
            : base(pAccount, pParameters.Token, null)
        {
            m_sFolder = pParameters.Folder;
            m_bRecurse = pParameters.Recurse;
            m_oValidExtensions = pParameters.Extensions;
            m_eSortOrder = pParameters.SortOrder;
        }

        /// <summary>
        /// Retrieves the directory listing.
        /// </summary>
        public override ACloudStorageFolder Execute()
        {
            ACloudStorageFolder result = new CloudStorageFolder();
            RecurseDirectories(m_sFolder, Token, result, m_bRecurse);
            return result;
        }

        private bool IsValidFileExtension(string pFile)
        {
            if (m_oValidExtensions == null)
            {
                return Redline.Core.Container.IsValidFileExtension(pFile);
            }
            return Redline.Core.Container.IsValidFileExtension(pFile, m_oValidExtensions);
        }

        /// <summary>
        /// Lists a folder under the user's Documents folder, skipping the Inbox folder, and returns
        /// local entries whose server paths are relative to Documents.
        /// </summary>
        void RecurseDirectories(string pFolder, CancellationToken pToken, ACloudStorageFolder pDocuments, bool pRecurse = false)
        {
            string myDirectory = null;
            myDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (!string.IsNullOrEmpty(pFolder))
            {
                // An empty pFolder means Documents itself, which is listed as server path "/".
                myDirectory = Path.Combine(myDirectory, PlatformCommon.NormalizeServerPath(pFolder));
            }
            string sPath = pFolder;
            if (string.IsNullOrEmpty(sPath))
            {
                sPath = "/";
            }

            DirectoryInfo myDirectoryInfo = new DirectoryInfo(myDirectory);
            List<ACloudStorageDocument> folders = new List<ACloudStorageDocument>();
            List<ACloudStorageDocument> docs = new List<ACloudStorageDocument>();
            foreach (DirectoryInfo directory in myDirectoryInfo.GetDirectories())
            {
                // Compared by full path ignoring case, so Inbox is hidden only directly under
                // Documents.
                if (string.Compare(directory.FullName, InboxFolder, StringComparison.CurrentCultureIgnoreCase) == 0)
                    continue;

                var dd = Account.CreateCloudStorageDocument(Path.Combine(sPath, directory.Name));
                dd.IsDirectory = true;
                // Local folders report 0 files, while cloud listings use -1 for an unknown count.
                dd.FileCount = 0;
                dd.ServerModificationDate = directory.LastWriteTime;
                dd.IsLocal = true;
                folders.Add(dd);
                if (pRecurse)
                {
                    // Recursing passes the server path of the subfolder and collects its entries
                    // into a separate result, whose contents are then added to this level.
                    ACloudStorageFolder subFolder = new CloudStorageFolder();
                    RecurseDirectories(Path.Combine(sPath, directory.Name), pToken, subFolder, pRecurse);
                    docs.AddRange(subFolder.Contents);
                }
            }

            foreach (FileInfo file in myDirectoryInfo.GetFiles())
            {
                if (!IsValidFileExtension(file.FullName))
                    continue;

                var dd = Account.CreateCloudStorageDocument(Path.Combine(sPath, file.Name));
                dd.FileSize = file.Length;
                dd.IsDirectory = false;
                dd.ServerModificationDate = file.LastWriteTime;
                docs.Add(dd);
            }

            // The folder entry is the server path of the folder that was listed.
            pDocuments.Folder = new DocumentsFolderDocument(sPath);
            pDocuments.Folder.IsDirectory = true;
            pDocuments.Contents = Sort(folders, m_eSortOrder);
            pDocuments.Contents.AddRange(Sort(docs, m_eSortOrder));
        }

        static readonly string InboxFolder = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Inbox");
    }
}
