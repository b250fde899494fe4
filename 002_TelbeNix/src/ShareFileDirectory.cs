/*
 * Represents a ShareFile folder, holding its listed children in Entries. Entries starts empty and
 * is filled by the connector, and both enumerators walk that same list.
 */
using System.Collections.Generic;
using Mirilix.PDF.Util;
using Foundation;
using System.Collections;

namespace TelbeNix
{
    public class ShareFileDirectory : CloudFileEntry, ICloudDirectory
    {
        public ShareFileDirectory()
        {
            Entries = new List<ICloudEntry>();
        }

        #region Accessor Members

        public List<ICloudEntry> Entries { get; private set; }

        #endregion
        
        #region IEnumerable support
        public IEnumerator GetEnumerator()
        {
            return Entries.GetEnumerator();
        }

        /// <summary>
        /// This explicit generic implementation lets foreach over ICloudDirectory yield ICloudEntry
        /// items.
        /// </summary>
        IEnumerator<ICloudEntry> IEnumerable<ICloudEntry>.GetEnumerator()
        {
            return Entries.GetEnumerator();
        }
        #endregion
    }
}
