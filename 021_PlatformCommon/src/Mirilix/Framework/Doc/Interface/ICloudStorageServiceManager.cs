using System.Collections.Generic;

namespace Mirilix.Framework.Doc.Interface
{
    public interface ICloudStorageServiceManager
    {
        /// <summary>
        /// Holds the state of the cloud services.
        /// </summary>
        CloudStorageStateManager StateManager { get; }
        
        /// <summary>
        /// Services are keyed by name; the list below holds the same services in order.
        /// </summary>
        Dictionary<string, ACloudStorageService> DocumentServices { get; }
        List<ACloudStorageService> DocumentInterfaceList { get; }

        /// <summary>
        /// Sets an app wide account ID 
        /// (either automaticlaly generated, or the email is applicable.)
        /// </summary>        
        void RegisterAccount(ACloudStorageAccount pAccount);

        void RemoveAccount(ACloudStorageAccount pAccount);

        /// <summary>
        /// Accounts are looked up by hash here and by name below; the two keys are different.
        /// </summary>
        ACloudStorageAccount GetAccount(string pHash);
        
        ACloudStorageAccount GetAccountFromName(string pName);
        
        /// <summary>
        /// Gets the account that a cloud path is associated with.
        /// </summary>
        /// <param name="pPath">File path starting at the root of CLOUD.</param>
        /// <returns></returns>
        ACloudStorageAccount GetAccountFromPath(string pPath);

        /// <summary>
        /// Gets the account that a cloud path is associated with.
        /// </summary>
        /// <param name="pPath">Local file path</param>
        /// <returns></returns>
        ACloudStorageAccount GetAccountFromLocalPath(string pPath);

        /// <summary>
        /// Returns all the valid accounts, including the specified service type.
        /// If specifed type is empty, returns all valid accounts.
        /// </summary>
        /// <param name="pService">the name of the only service type to include</param>
        /// <returns></returns>
        List<ACloudStorageAccount> GetAccountsIncluding(string pService = "");

        /// <summary>
        /// Excluding, not including, the named service type.
        /// </summary>
        List<ACloudStorageAccount> GetAccountsExcluding(string pService);

        /// <summary>
        /// Restricts the result to the given service type and identifier.
        /// </summary>
        List<ACloudStorageAccount> GetAccountsIncludingOnly(string pService, string pId);

        /// <summary>
        /// Adds the given service to the manager.
        /// </summary>
        void LoadService(ACloudStorageService pService);
    }
}
