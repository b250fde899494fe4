namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// meant for standard mirilix caption cloud accounts (any with username, password)
    /// </summary>
    public class CloudStorageAccountDescriptor : ACloudStorageAccountDescriptor
    {
        /// <summary>
        /// matches the needs of the TelbeNix's IAccountDescriptor
        /// </summary>
        /// <param name="pUsername"></param>
        /// <param name="pPassword"></param>
        /// <param name="pUrl"></param>
        /// <param name="pAuthToken"></param>
        /// <param name="pAccountName"></param>
        public CloudStorageAccountDescriptor(string pUsername, string pPassword, string pUrl, string pAuthToken, string pAccountName)
            : base(pUsername, pPassword, pUrl, pAuthToken, pAccountName)
        {
        }

    }
}
