/*
 * Describes the Box storage service: its name, icons, OAuth authenticator and ordinal sort order.
 * It also creates BoxAccount objects that point back to this service.
 */
using TelbeNix;
using TelbeNix.OAuth;
using Mirilix.PDF.Annotations;
using Mirilix.PDF.Util;

namespace Mirilix.Framework.Doc.Interface
{
    public class BoxService : ACloudStorageService
    {
        #region Construction
        public BoxService()
        {
        }
        #endregion

        #region Constants
        /// <summary>
        /// BoxAccount.Name returns the same text, which is what lets RegisterAccount attach Box
        /// accounts to this service.
        /// </summary>
        public const string BoxNetInterfaceName = "Box";

        internal const string API_KEY ="YOUR_BOX_API_KEY";
        
        #endregion
        
        #region Properties
        
        public override string IconFile { get { return "Images/DocManagerIcons/box-net-mini.png"; } }
        public override string IconPinnedFolder { get { return "Images/pinned-box-folder.png"; } }
       
        public override string JavaScriptForPopulatingAccount
        {
            // A format string: {0} is replaced with the account name, and the script puts it into
            // the first element named login.
            get { return "document.getElementsByName('login')[0].value='{0}'"; }
        }

        public override string Name { get { return BoxNetInterfaceName; } }
        public override bool SupportsTokenAuthentication { get { return true; } }

        #endregion

        /// <summary>
        /// Returns a new authenticator with a new consumer on every call.
        /// </summary>
        public override IOAuthAuthenticator GetAuthenticator()
        {
            return new BoxOAuthAuthenticator(new BoxConsumer());
        }

        #region Construction Methods
        /// <summary>
        /// Create an account for Box
        /// </summary>
        public override ACloudStorageAccount CreateAccount()
        {
            // Service is set here so the account refers to this service even before it is
            // registered with the manager.
            return new BoxAccount() { Service = this};
        }

        /// <summary>
        /// Create an account for Box with credentials
        /// </summary>
        public override ACloudStorageAccount CreateAccount(CloudStorageServiceCredentials pCreds)
        {
            return new BoxAccount(pCreds) { Service = this };
        }

        #endregion
        public override SortOrder SortOrder { get { return SortOrder.Ordinal; } }
    }
}
