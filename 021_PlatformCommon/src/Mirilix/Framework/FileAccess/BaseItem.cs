/*
 * Base for the recent-file list items. Subclasses supply Name and Path, mostly from the entity
 * kept in m_oEntityObject. This class derives FullPath from those two and builds hashing and
 * equality on that path. Dates return the current time and Revision an empty string unless a
 * subclass overrides them.
 */
using System;

using Mirilix.Foundation.Core.FileAccess;
using Mirilix.Framework.Doc.Interface;

namespace Mirilix.Framework.FileAccess
{
    public abstract class BaseItem
    {
        /// <summary>
        /// Entity behind the item. Each subclass casts it to its own interface and gets null when
        /// the stored type does not match.
        /// </summary>
        protected Object m_oEntityObject;

        protected ACloudStorageDocument m_oCloudDocument;

        public BaseItem()
        {
        }

        #region P R O P E R T I E S

        public abstract string Name { get; }

        public abstract string Path { get; }

        public virtual DateTime ServerModificationDate
        {
            get { return DateTime.Now; }
        }

        public virtual DateTime LocalModificationDate
        {
            get { return DateTime.Now; }
        }

        public virtual DateTime LastAccessDate
        {
            get { return DateTime.Now; }
        }

        public virtual string Revision
        {
            get { return String.Empty; }
        }

        public virtual string FullPath
        {
            get
            {
                String tFileName = Name;
                String tFolderPath = Path;

                // A missing name gives the folder path alone, which may itself be null. A missing
                // folder gives the name alone. Otherwise the two are joined, so "docs" and "a.txt"
                // become one path.
                if (tFileName == null)
                    return tFolderPath ?? null;

                if (tFolderPath == null)
                    return tFileName;

                return System.IO.Path.Combine(tFolderPath, tFileName);
            }
        }

        public virtual string FullPathSimple
        {
            get { return FullPath; }
        }

        public virtual string LocalPath
        {
            get { return FullPath; }
        }

        public override int GetHashCode()
        {
            // Zero means the hash is not computed yet. The hash is taken once from FullPath and
            // kept even if the path later changes; the HashSet in RecentItemHistoryPeriod relies
            // on this.
            if (m_iHashCode == 0)
            {
                m_iHashCode = FullPath.GetHashCode();
            }
            return m_iHashCode;
        }

        public override bool Equals(Object obj)
        {
            // Only a RecentItem with the same hash code counts as equal, so items with the same
            // FullPath match. Any other type is unequal.
            if (obj is RecentItem)
            {
                return GetHashCode() == (obj as RecentItem).GetHashCode();
            }
            return false;
        }

        private int m_iHashCode;

        #endregion
    }
}
