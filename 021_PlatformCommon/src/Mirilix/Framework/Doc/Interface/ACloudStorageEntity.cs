namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// represents the storage service general concept of an entry.
    /// </summary>
    public abstract class ACloudStorageEntity
    {
        /// <summary>
        /// nothing here - usually these are not directly instantiated, instead returned from the live connector.
        /// </summary>
        protected ACloudStorageEntity()
        {
        }
    }
}
