/*
 * Describes the service to the rest of the app through its name, icon paths and capabilities. It
 * also serves as the factory for its accounts and OAuth authenticator. Accounts are created with
 * Service pointing back at this instance, with or without credentials.
 */
namespace Mirilix.Framework.Doc.Interface
{
    using TelbeNix;

    public class ShareFileService : ACloudStorageService
    {
        #region Constants

        /// <summary>
        /// ShareFileAccount.Name returns the same display name as a separate literal, so the two
        /// must change together.
        /// </summary>
        public const string ShareFileInterfaceName = "Citrix ShareFile";

        #endregion

        public ShareFileService()
        {
        }

        public override string Name
        {
            get
            {
                return ShareFileInterfaceName;
            }
        }

        public override string IconFile
        {
            get
            {
                return "Images/DocManagerIcons/sharefile-mini.png";
            }
        }

        public override string IconPinnedFolder
        {
            get
            {
                return "Images/pinned-sharefile-folder.png";
            }
        }

        public override ACloudStorageAccount CreateAccount()
        {
            return new ShareFileAccount() { Service = this };
        }

        public override ACloudStorageAccount CreateAccount(CloudStorageServiceCredentials pCreds)
        {
            return new ShareFileAccount(pCreds) { Service = this };
        }

        /// <summary>
        /// URLs are not supported, while token authentication is, matching the OAuth authenticator
        /// returned below.
        /// </summary>
        public override bool SupportsUrl
        {
            get { return false; }
        }

        public override bool SupportsTokenAuthentication
        {
            get { return true; }
        }

        /// <summary>
        /// <see cref="ACloudStorageService.GetAuthenticator"/>.
        /// </summary>
        public override IOAuthAuthenticator GetAuthenticator()
        {
            return new ShareFileOAuthAuthenticator(new ShareFileOAuthConsumer());
        }

        /// <summary>
        /// <see cref="ACloudStorageService.JavaScriptForPopulatingAccount"/>.
        /// </summary>
        public override string JavaScriptForPopulatingAccount
        {
            get { return string.Empty; }
        }
    }
}
