using Mirilix.Framework;
using Mirilix.Framework.Doc.Interface;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// when adding cloud account data, this is what we'll be asking for (subclasses will provide more).
    /// </summary>
    public abstract class ACloudStorageAccountDescriptor
    {
        /// <summary>
        /// matches the fields needed by the TelbeNix's IAccountDescriptor
        /// </summary>
        /// <param name="pUsername"></param>
        /// <param name="pPassword"></param>
        /// <param name="pUrl"></param>
        /// <param name="pAuthToken"></param>
        /// <param name="pAccountName"></param>
        public ACloudStorageAccountDescriptor(string pUsername, string pPassword, string pUrl, string pAuthToken, string pAccountName)
        {
            // pAuthToken is not stored, and the credentials get an empty fourth argument, so any
            // token passed in is dropped here. Url is also left unset by this constructor; only
            // AccountName is copied.
            Credentials = new CloudStorageServiceCredentials(pUsername, pPassword, pUrl, string.Empty);
            AccountName = pAccountName;
        }
        /// <summary>
        /// User name and password.
        /// </summary>
        public CloudStorageServiceCredentials Credentials { get; set; }
        /// <summary>
        /// for url-based services.
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// This can be filled in if the service's connector returns Authenticate as true
        /// (when this is specified, it may be used to uniquely aid in identifying accounts, and as a fallback for Caption).
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// creates a new descriptor, filling in the minimal amount of data.
        /// </summary>
        /// <param name="pUsername"></param>
        /// <param name="pPassword"></param>
        /// <returns></returns>
        public static ACloudStorageAccountDescriptor Create(string pUsername, string pPassword, string pUrl, string pAuthToken, string pAccountName)
        {
            // Always builds the plain CloudStorageAccountDescriptor subclass, whatever service the
            // caller has in mind.
            return new CloudStorageAccountDescriptor(pUsername, pPassword, pUrl, pAuthToken, pAccountName);
        }
    }
}
