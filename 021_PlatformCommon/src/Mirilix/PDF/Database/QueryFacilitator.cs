using System;
using System.IO;
using System.Security.Cryptography;

using Mirilix.Framework.Doc.Interface;
using Mirilix.PDF;
using Mirilix.PDF.Sync;
using Mirilix.PDF.Util;
using SelleTro;
using SelleTro.Framework;
using SelleTro.IO;
using Mirilix.Core.Graphics;
using PlatformCommon;
using Redline = Mirilix.Framework.Redline;

namespace Mirilix.PDF.Database
{
    /// <summary>
    /// Shared helpers that map sync entities to .bsmx metadata files and read and write them.
    /// </summary>
    public static class QueryFacilitator
    {
        /// <summary>
        /// All data store operations lock on this object, so metadata reads and writes run one at a
        /// time.
        /// </summary>
        public static object SyncRoot { get { return s_oSyncRoot; } }

        /// <summary>
        /// Writes the given type into a bsmx file in the file system.
        /// </summary>
        /// <typeparam name="T">The type of the serializable object.</typeparam>
        /// <param name="pType">The serializable object as <see cref="System.Object"/>.</param>
        /// <param name="pPath">The full file system path the object should be serialized to.</param>
        public static void SerializeType<T>(T pType, string pPath) where T : class
        {
            if (pType != null)
            {
                string ext = Path.GetExtension(pPath);

                // The extension is added only when it is missing, so passing a path that already
                // ends in .bsmx does not produce ".bsmx.bsmx".
                if (ext != ".bsmx")
                    pPath += ".bsmx";

                string directory = Path.GetDirectoryName(pPath);

                // Creating the folder first lets the first record for an account or folder be
                // written without a separate setup step.
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // Sync records are written as their own class: callers hold them as ISyncFile or
                // ISyncConnection, and a serializer made for the interface does not know the class.
                if (pType is SyncFile)
                    IOUtilities.Serialize<SyncFile>(pPath, pType as SyncFile);
                else if (pType is SyncConnection)
                    IOUtilities.Serialize<SyncConnection>(pPath, pType as SyncConnection);
                else
                    IOUtilities.Serialize<T>(pPath, pType);
            }
        }

        /// <summary>
        /// Loads the given type from a bsmx file in the file system.
        /// </summary>
        /// <typeparam name="T">The being serialized/deserialized.</typeparam>
        /// <param name="pFullPath">The full file system path for the object.</param>
        /// <returns>The type serialized or null on file system not found.</returns>
        public static T DeserializeType<T>(string pFullPath) where T : class
        {
            string path = pFullPath;
            string extension = Path.GetExtension(pFullPath);

            // The extension is added only when the bare path exists as a file or folder. A bare
            // path that does not exist is checked as given, and the method returns null.
            if ((Directory.Exists(pFullPath) || File.Exists(path)) && string.Compare(extension, ".bsmx") != 0)
                path += ".bsmx";

            if (File.Exists(path))
                return IOUtilities.Deserialize<T>(path);

            return null;
        }

        /// <summary>
        /// Visits the given syncfile directory, calling the Visitor Action for each encountered element.
        /// </summary>
        /// <param name="pRoot">The absolute path the iterator should start at.</param>
        /// <param name="pVisitor">The callback action the iterator executes for each node.</param>
        public static void VisitFileSystemEntities(string pRoot, System.Action<string> pVisitor)
        {
            // The true flag is passed through to FileSystemIterator; the shown code does not say
            // what it controls.
            new SelleTro.IO.FileSystemIterator(pRoot, (FileSystemInfo info) =>
            {
                if (info != null)
                    pVisitor(info.FullName);
            },
            true).Iterate();
        }

        /// <summary>
        /// Visits the given syncfile directory, calling the Visitor Action for each encountered element.
        /// </summary>
        /// <param name="pRoot">The absolute path the iterator should start at.</param>
        /// <param name="pVisitor">The callback action the iterator executes for each node.</param>
        public static void VisitMetadata<T>(string pRoot, System.Action<T> pVisitor) where T : class
        {
            new SelleTro.IO.FileSystemIterator(pRoot, (FileSystemInfo info) =>
            {
                if (info != null)
                {
                    // Visits every entry, folders included; entries that cannot be read as T reach
                    // the visitor as null, so visitors must check for null.
                    T syncfile = DeserializeType<T>(info.FullName);
                    pVisitor(syncfile);
                }
            },
            true).Iterate();
        }

        /// <summary>
        /// Gets the sha1 hash which represents the given path on the provided account.
        /// </summary>
        /// <param name="pAccountHash">The account hash.</param>
        /// <param name="pPath">The file or directory path.</param>
        /// <returns>The hash value as <see cref="System.String"/>.</returns>
        public static string GetHash(string pAccountHash, string pPath)
        {
            // The account hash comes first, so the same path under two accounts hashes to two
            // different names.
            var input = pAccountHash + pPath;
            var hash = new SHA1CryptoServiceProvider();

            byte[] tmpSource = PDFUtil.StrToByte(input);
            byte[] tmpHash = hash.ComputeHash(tmpSource);

            // BitConverter gives uppercase pairs joined by dashes. Removing the dashes from the
            // 20-byte SHA-1 result leaves a 40-character hex name.
            string hashed = BitConverter.ToString(tmpHash);
            return hashed.Replace("-", string.Empty);
        }

        public static string GetSyncConnectionFile(string pAccountHash, string pPath)
        {
            string hashed = GetHash(pAccountHash, pPath);
            // Connection files live at SYNC_CONNECTION_DIRECTORY/accountHash/hash.bsmx, one folder
            // per account.
            string filename = Path.Combine(Mirilix.PDF.Sync.SyncManager.SYNC_CONNECTION_DIRECTORY, pAccountHash, hashed);

            filename += ".bsmx";
            return filename;
        }

        /// <summary>
        /// Gets the sync connection from the given connection.
        /// </summary>
        /// <param name="pConnectionFile">The sync connection.</param>
        public static ISyncConnection GetSyncConnection(string pConnectionFile)
        {
            if (File.Exists(pConnectionFile))
                return DeserializeType<SyncConnection>(pConnectionFile);

            return null;
        }

        /// <summary>
        /// Gets the full file path of the given sync entity.
        /// </summary>
        public static string GetPath<T>(T pType) where T : class
        {
            // Sync files mirror the server tree under the account's SyncFileLocation. Connections
            // use the flat hashed layout instead.
            if (pType is SyncFile)
            {
                SyncFile file = (pType as SyncFile);
                // This path assumes the account is found; GetAccount returning null would throw
                // here.
                var account = Redline.Core.DocumentInterfaceManager.GetAccount(file.AccountHash);

                string fullSyncFilePath = Path.Combine(account.SyncFileLocation,
                                                       PlatformCommonUtilities.StripLeadingForwardSlash(file.Path),
                                                       file.Name);

                return fullSyncFilePath + ".bsmx";
            }
            else if (pType is SyncConnection)
            {
                ISyncConnection connection = (pType as SyncConnection);

                string path = Path.Combine(connection.Path, connection.Name);
                // The hash input must match the one in GetSyncConnectionFile, Path + Name, or
                // inserts and lookups would point at different files.
                path = Path.Combine(Mirilix.PDF.Sync.SyncManager.SYNC_CONNECTION_DIRECTORY, connection.AccountHash, GetHash(connection.AccountHash, path));
                return path + ".bsmx";
            }

            // Any other type gets an empty path.
            return string.Empty;
        }

        /// <summary>
        /// Gets the root path where the provided document syncfiles are placed.
        /// </summary>
        /// <param name="pDocument">The document.</param>
        public static string GetSyncFileRoot(ACloudStorageDocument pDocument)
        {
            // The leading slash is stripped because Path.Combine would otherwise discard
            // SyncFileLocation and return the rooted server path.
            return Path.Combine(pDocument.Account.SyncFileLocation, PlatformCommonUtilities.StripLeadingForwardSlash(pDocument.ServerPath));
        }

        private static object s_oSyncRoot = new object();
    }
}
