/*
 * Adds the selection, editing and collapse state shared by the recent lists to BaseItem. It also
 * sets defaults, such as not a directory and a normal file type, which the file, folder, pinned
 * and period subclasses override.
 */
using System;

using Mirilix.Foundation.Core;
using Mirilix.Foundation.Core.FileAccess;

namespace Mirilix.Framework.FileAccess
{
    public abstract class RecentItem : BaseItem, IRecentItem
    {
        #region I N S T A N C E  F I E L D S

        public const int FILE_INDENT = 28;
        public const int FOLDER_INDENT = 0;

        #endregion

        #region C O N S T R U C T O R

        public RecentItem()
        {
        }

        #endregion

        #region P R O P E R T I E S

        public bool IsSelected { get; set; }

        public bool IsEditing { get; set; }

        public virtual string NameSimple
        {
            get { return Name; }
        }

        /// <summary>
        /// GetFileNameWithoutExtension also drops any directory part, so a Name containing
        /// separators is cut to its last segment.
        /// </summary>
        public virtual string NameWithoutExtension
        {
            get { return System.IO.Path.GetFileNameWithoutExtension(Name); }
        }

        public virtual bool IsDirectory
        {
            get { return false; }
        }

        /// <summary>
        /// A plain stored flag here; RecentItemFolder redirects it to its pinned-folder entity.
        /// </summary>
        public virtual bool Collapsed
        {
            get;
            set;
        }

        public virtual RecentFileType RecentFileType
        {
            get { return RecentFileType.Normal; }
        }

        public override string FullPathSimple
        {
            // Rebuilds the path from Name and Path instead of calling FullPath, so FullPath
            // overrides such as RecentItemFolder's do not change it.
            get
            {
                String tFileName = Name;
                String tFolderPath = Path;

                if (tFileName == null)
                    return tFolderPath ?? null;

                if (tFolderPath == null)
                    return tFileName;

                return System.IO.Path.Combine(tFolderPath, tFileName);

            }
        }

        #endregion
    }
}
