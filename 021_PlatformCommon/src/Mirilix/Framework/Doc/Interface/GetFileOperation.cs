/*
 * Looks up one file on the account by path and name and turns it into a cloud storage document,
 * filling its size, dates, revision and whether a local copy exists.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using System.IO;
    using System.Threading;

    public class GetFileOperation : CloudOperation<ACloudStorageDocument>
    {
        public GetFileOperation(ACloudStorageAccount pAccount, CancellationToken pToken, string pPath, string pName):base(pAccount, pToken)
        {
            this.Path = pPath;
            this.Name = pName;
        }

        public string Path
        {
            get; private set;
        }

        public string Name
        {
            get; private set;
        }

        public override ACloudStorageDocument Execute()
        {
            // Stays null if the completion callback never runs; on failure,
            // ThrowConnectorException throws instead.
            ACloudStorageDocument document = null;
            var directoryPath = System.IO.Path.Combine(Path, Name);
            Account.GetFile(directoryPath, cloudFile =>
            {
                document = Account.CreateCloudStorageDocument(cloudFile);
                // ServerPath is rebuilt from the entry's own path and name rather than from the
                // requested Path and Name.
                document.ServerPath = System.IO.Path.Combine(cloudFile.Path, cloudFile.Name);
                document.IsDirectory = false;
                document.FileCount = -1;
                document.FileSize = cloudFile.Size;
                document.ServerModificationDate = cloudFile.Modified;
                document.LocalModificationDate = cloudFile.Modified;
                document.Revision = Account.GetRevisionHash(cloudFile, Token);
                document.IsLocal = File.Exists(document.FullLocalFile);
            }, CloudUtilities.ThrowConnectorException, this.Token);
            return document;
        }
    }
}
