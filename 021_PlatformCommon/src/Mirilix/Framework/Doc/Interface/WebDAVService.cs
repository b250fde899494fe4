/*
 * Describes the WebDAV storage service: its icons, display name, and that accounts take a URL and
 * a password. Both CreateAccount overloads build a WebDAVAccount and set its Service to this
 * instance, linking the account back to the service that made it.
 */
using TelbeNix;

using static Mirilix.Framework.Redline;

namespace Mirilix.Framework.Doc.Interface
{
    public class WebDAVService : ACloudStorageService
    {
        /// <summary>
        /// Same text as the account's private WebDavInterfaceName, so service and account report
        /// the same Name.
        /// </summary>
        public const string WebDavInterfaceName = "WebDAV";

        public WebDAVService()
            : base()
        {}

        public override string IconFile
        {
            get { return "Images/DocManagerIcons/webdav-mini.png"; }
        }

        public override string IconPinnedFolder
        {
            get { return "Images/pinned-webdav-folder.png"; }
        }

        public override string Name
        {
            get { return WebDavInterfaceName; }
        }

        public override bool SupportsUrl
        {
            get { return true; }
        }

        public override bool RequiresPassword
        {
            get { return true; }
        }

        public override ACloudStorageAccount CreateAccount()
        {
            return new WebDAVAccount() { Service = this };
        }

        public override ACloudStorageAccount CreateAccount(CloudStorageServiceCredentials pCreds)
        {
            return new WebDAVAccount(pCreds) { Service = this };
        }
    }
}
