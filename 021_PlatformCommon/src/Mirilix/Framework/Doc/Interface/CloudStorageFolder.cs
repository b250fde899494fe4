namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// regular folder impl of ACloudStorageFolder; see abstract for details.
    /// </summary>
    public class CloudStorageFolder : ACloudStorageFolder
    {
        /// <summary>
        /// nothing at this time
        /// </summary>
        public CloudStorageFolder() : base()
        {
        }
    }
}
