/*
 * Presents a pinned-file entity as a list item, reading name, path, type, directory flag and
 * temporary path from the IPinnedFile in m_oEntityObject. Dates and revision are not overridden,
 * so they keep BaseItem's placeholders. CompareTo orders items by lowercased name.
 */
using System;

using Mirilix.Foundation.Core;
using Mirilix.Foundation.Core.FileAccess;

namespace Mirilix.Framework.FileAccess
{
    public class RecentItemPinnedFile : RecentItem, IComparable, IRecentItemPinnedFile
    {
        #region C O N S T R U C T O R

        public RecentItemPinnedFile()
        {
        }

        /// <summary>
        /// The parameterless constructor leaves the entity null, so PinnedFile must be set before
        /// any property is read.
        /// </summary>
        public RecentItemPinnedFile(IPinnedFile pPinnedFile)
        {
            m_oEntityObject = pPinnedFile;
        }

        #endregion

        #region P R O P E R T I E S

        public virtual IPinnedFile PinnedFile
        {
            get { return m_oEntityObject as IPinnedFile; }
            set { m_oEntityObject = value; }
        }

        #endregion

        #region P R O P E R T I E S

        public override Boolean IsDirectory
        {
            get { return PinnedFile.bIsDirectory; }
        }

        public override RecentFileType RecentFileType
        {
            get { return PinnedFile.eRecentFileType; }
        }

        public override string Name
        {
            get { return PinnedFile.sFileName; }
        }

        public override string Path
        {
            get { return PinnedFile.sPath; }
        }

        public override string LocalPath
        {
            get
            {
                // Falls back to FullPath when no temporary local copy is recorded.
                String tEditFile = PinnedFile.sLocalTmpPath;

                if (String.IsNullOrEmpty(tEditFile))
                {
                    return FullPath;
                }

                return tEditFile;
            }
        }

        #endregion

        #region I N T E R F A C E  I C O M P A R A B L E

        public int CompareTo(object obj)
        {
            if (obj is IRecentItemPinnedFile)
            {
                // Compares against any IRecentItemPinnedFile, not only this class; every other
                // object counts as equal.
                return Name.ToLower().CompareTo((obj as IRecentItemPinnedFile).Name.ToLower());
            }

            return 0;
        }

        #endregion
    }
}
