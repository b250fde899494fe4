using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// add'l info needed by the cloud connector
    /// </summary>
    public class CloudStorageAccessInfo
    {
        /// <summary>
        /// Both are left empty by the base service's ApiAccessInfo.
        /// </summary>
        public string ApiKey { get; set; }
        public string ApiSecret { get; set; }
    }
    /// <summary>
    /// wraps up a bunch of accounts
    /// </summary>
    public class CloudStorageAccounts : System.Collections.Generic.IEnumerable<ACloudStorageAccount>
    {
        /// <summary>
        /// actual collection stored internally
        /// </summary>
        protected List<ACloudStorageAccount> m_oAccounts;
        
        /// <summary>
        /// default constructor, lightweight
        /// </summary>
        public CloudStorageAccounts()
        {
            m_oAccounts = new List<ACloudStorageAccount>();
        }

        /// <summary>
        /// number of accounts currently in this object
        /// </summary>
        public int Count
        {
            get
            {
                // The count goes through the virtual enumerator, so subclasses that override
                // GetEnumerator change Count as well.
                return Enumerable.Count(this);
            }
        }
        
        /// <summary>
        /// does this collection contain this account.
        /// </summary>
        /// <param name="pAccount"></param>
        /// <returns></returns>
        public virtual bool Contains(ACloudStorageAccount pAccount)
        {
            return m_oAccounts.Contains(pAccount);
        }

        /// <summary>
        /// adds an account
        /// </summary>
        /// <param name="pAccount"></param>
        public virtual void Add(ACloudStorageAccount pAccount)
        {
            // Duplicates are not checked; the same account can be added twice.
            m_oAccounts.Add(pAccount);
        }

        /// <summary>
        /// removes an account
        /// </summary>
        /// <param name="pAccount"></param>
        public virtual void Remove(ACloudStorageAccount pAccount)
        {
            // Only the first match is removed; if the account is missing, nothing happens.
            m_oAccounts.Remove(pAccount);
        }

        /// <summary>
        /// finds the account per the predicate.
        /// </summary>
        /// <param name="pPred"></param>
        /// <returns></returns>
        public virtual ACloudStorageAccount Find(Predicate<ACloudStorageAccount> pPred)
        {
            return m_oAccounts.Find(pPred);
        }

        /// <summary>
        /// general enumerator for account...s. per se.
        /// </summary>
        /// <returns></returns>
        public virtual System.Collections.Generic.IEnumerator<ACloudStorageAccount> GetEnumerator()
        {
            // A new enumeration is produced each time. Changing the list while iterating throws.
            foreach (var account in m_oAccounts)
                yield return account;
        }
        /// <summary>
        /// enumerator.
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (var account in m_oAccounts)
                yield return account;
        }
    }
}
