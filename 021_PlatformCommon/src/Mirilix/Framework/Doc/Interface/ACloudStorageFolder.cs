using System.Collections.Generic;

namespace Mirilix.Framework.Doc.Interface
{
    /// <summary>
    /// represents the storage service general concept of an entry that is considered a "folder".
    /// </summary>
    public abstract class ACloudStorageFolder : ACloudStorageEntity
    {
        /// <summary>
        /// initializes the objects and sets any other defaults, etc.
        /// </summary>
        public ACloudStorageFolder() : base()
        {
            // Starts out empty, never null. It holds only the direct children; nothing here fills
            // in nested folders.
            Contents = new List<ACloudStorageDocument>();
        }
        
        /// <summary>
        /// the folder this is in.
        /// </summary>
        public ACloudStorageDocument Folder { get; set; }
        
        /// <summary>
        /// immediate contents of this folder. "Deep" retrieval would be nice, but not supported by the API.
        /// </summary>
        public List<ACloudStorageDocument> Contents { get; set; }
    }
}
