/*
 * Describes the Dropbox service to the app, namely its icons, login-page scripts, API access info,
 * token authentication and natural sort order, and acts as the factory for Dropbox accounts and
 * authenticators. The API info is read once from the core container at construction. Accounts
 * created here get this service set as their Service.
 */
using Mirilix.Apple.PDF;
using TelbeNix;
using TelbeNix.OAuth;


namespace Mirilix.Framework.Doc.Interface
{
	public class DropboxService : ACloudStorageService
	{
		public const string DropboxInterfaceName = "Dropbox";

		private readonly CloudStorageAccessInfo m_oApiInfo;

		public DropboxService() : base()
		{
            m_oApiInfo = Redline.Core.Container.CloudApiInfo;
		}

		#region Image files

		public override string IconFile 
		{
			get { return "Images/DocManagerIcons/dropbox-mini.png"; }
		} 

		public override string IconPinnedFolder 
		{
			get { return "Images/pinned-dropbox-folder.png"; }
		} 

		#endregion Image files

		#region Java Script

		public override string JavaScriptForPopulatingAccount
		{
			get
			{ 
				// {0} is a format placeholder for the account's login email; index 1 picks the
				// second element with that name on the page.
				return "document.getElementsByName('login_email')[1].focus();document.getElementsByName('login_email')[1].value='{0}'";
			}
		}

		public override string JavaScriptForSettingPasswordFocus
		{
			get { return "document.getElementsByName('login_password')[1].focus()"; }
		}

		#endregion Java Script

		public override string Name
		{
			get { return DropboxInterfaceName; }
		}


		#region Base Class properties and methods

		public override CloudStorageAccessInfo ApiAccessInfo
		{
			get { return m_oApiInfo; }
		}

		public override TelbeNix.IOAuthAuthenticator GetAuthenticator()
		{
            // A new authenticator and consumer on every call.
            return new DropboxOAuthAuthenticator(
                        new DropboxOAuthConsumer());
		}

		public override bool SupportsTokenAuthentication
		{
			get { return true; }
		}

		public override ACloudStorageAccount CreateAccount()
		{
			ACloudStorageAccount rAccount = new DropboxAccount();
			rAccount.Service = this;
			return rAccount;
		}

		public override ACloudStorageAccount CreateAccount(CloudStorageServiceCredentials pCreds)
		{
			DropboxAccount account = new DropboxAccount(pCreds);
			account.Service = this;
			return account;
		}

		/// <summary>
		/// Natural is the order that CloudOperation.Sort handles with numeric-aware comparison.
		/// </summary>
		public override SortOrder SortOrder { get { return SortOrder.Natural; } }

		#endregion Base Class properties and methods
	}
}
