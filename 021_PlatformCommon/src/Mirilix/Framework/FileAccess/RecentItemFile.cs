/*
 * Presents a recent-file entity as a list item. Every property reads a field of the IRecentFile
 * stored in m_oEntityObject, so that entity must be set through RecentFile before any of them is
 * read. LocalPath prefers the local temporary copy. CompareTo orders files by name, ignoring case.
 */
using System;

using Mirilix.Foundation.Core;
using Mirilix.Foundation.Core.FileAccess;

namespace Mirilix.Framework.FileAccess
{
    public class RecentItemFile : RecentItem, IComparable, IRecentItemFile
    {
        #region C O N S T R U C T O R

        public RecentItemFile()
        {
        }

        #endregion

        #region P R O P E R T I E S

        public virtual IRecentFile RecentFile
        {
            // The cast yields null when the stored entity is not an IRecentFile. RecentItemHistory
            // overrides this property to read through its access record instead.
            get { return m_oEntityObject as IRecentFile; }
            set { m_oEntityObject = value; }
        }

        public override string Name
        {
            get { return RecentFile.sFileName; }
        }

        public override string Path
        {
            get { return RecentFile.sPath; }
        }

        public override string LocalPath
        {
            get
            {
                // A null or empty temporary path means no local copy is recorded, so the full path
                // is used.
                String tEditFile = RecentFile.sLocalTmpPath;

                if (String.IsNullOrEmpty(tEditFile))
                {
                    return FullPath;
                }

                return tEditFile;
            }
        }

        public override bool IsDirectory
        {
            get { return RecentFile.bIsDirectory; }
        }

        public override RecentFileType RecentFileType
        {
            get { return RecentFile.eRecentFileType; }
        }

        /// <summary>
        /// Declared virtual, not override, so it hides BaseItem.LastAccessDate. A call through a
        /// BaseItem or RecentItem reference still returns the base value, DateTime.Now.
        /// </summary>
        public virtual DateTime LastAccessDate
        {
            get { return RecentFile.dLastAccessDate; }
        }

        public virtual int AccessCount
        {
            get { return RecentFile.iAccessCount; }
        }

        public override DateTime ServerModificationDate
        {
            get { return RecentFile.dServerModificationDate; }
        }

        public override DateTime LocalModificationDate
        {
            get { return RecentFile.dLocalModificationDate; }
        }

        public override string Revision
        {
            get { return RecentFile.sRevision; }
        }

        #endregion

        #region I N T E R F A C E  I C O M P A R A B L E

        public int CompareTo(object obj)
        {
            if (obj is RecentItemFile)
            {
                // Both names are lowercased before a culture-sensitive compare. Any object that is
                // not a RecentItemFile counts as equal (0).
                return Name.ToLower().CompareTo((obj as RecentItemFile).Name.ToLower());
            }

            return 0;
        }

        #endregion
    }
}
