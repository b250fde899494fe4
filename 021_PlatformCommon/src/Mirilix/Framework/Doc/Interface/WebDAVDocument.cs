/*
 * Represents a WebDAV path as a cloud document and converts it back into a server entry.
 * Directories become WebDAVDirectory and everything else WebDAVFile, each filled with this
 * document's name, path and server modification date.
 */
using TelbeNix;

namespace Mirilix.Framework.Doc.Interface
{
    public class WebDAVDocument : CloudDocument
    {
        public WebDAVDocument(ACloudStorageAccount pAccount, string pServerPath)
            : base(pAccount, pServerPath)
        {
        }

        public override ICloudEntry GetCloudDocument()
        {
            WebDAVEntry tDbItem = CreateWebDAVEntry();
            tDbItem.Name = Name;
            tDbItem.Path = Path;
            tDbItem.Modified = ServerModificationDate;
            return tDbItem;
            
        }

        private WebDAVEntry CreateWebDAVEntry()
        {
            if (this.IsDirectory)
            {
                return new WebDAVDirectory();
            }
            else
            {
                return new WebDAVFile();
            }
        }

    }
}
