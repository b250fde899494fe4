/*
 * A folder or category node that holds a list of file and pinned-file items. Its path comes either
 * from a string or from a pinned-folder entity. Name is the whole path for a category and only the
 * last segment otherwise, while FullPath is always the folder path itself. Items are appended with
 * Add, reordered with Sort and read as a copy through SubItems.
 */
using System;
using System.Collections.Generic;

using Mirilix.Foundation.Core;
using Mirilix.Foundation.Core.FileAccess;

namespace Mirilix.Framework.FileAccess
{
    public class RecentItemFolder : RecentItem, IComparable, IRecentItemFolder
    {
        #region I N S T A N C E  M E M B E R

        private String m_sFolderPath;

        /// <summary>
        /// True makes Name show the whole path rather than only its last segment.
        /// </summary>
        private Boolean m_bCategory;
        private Boolean m_bOpen;

        private List<IRecentItem> m_oRecentItemList;

        private int m_iItemHeight;

        #endregion

        #region C O N S T R U C T O R

        /// <summary>
        /// Leaves m_oEntityObject unset, so PinnedFolder is null and Collapsed cannot be used until
        /// PinnedFolder is assigned.
        /// </summary>
        public RecentItemFolder(string pFolderPath, Boolean pCategory)
        {
            m_sFolderPath = pFolderPath;
            m_bCategory = pCategory;

            m_bOpen = true;
            m_oRecentItemList = new List<IRecentItem>();
        }

        /// <summary>
        /// The path is taken once from the entity; assigning PinnedFolder later does not change
        /// m_sFolderPath.
        /// </summary>
        public RecentItemFolder(IPinnedFolder pPinnedFolder, Boolean pCategory)
        {
            m_oEntityObject = pPinnedFolder;
            m_sFolderPath = pPinnedFolder.sPath;
            m_bCategory = pCategory;

            m_bOpen = true;
            m_oRecentItemList = new List<IRecentItem>();
        }

        #endregion

        #region P U B L I C  M E T H O D S

        public void Add(IRecentItemFile pRecentItemFile)
        {
            m_oRecentItemList.Add(pRecentItemFile);
        }

        public void Add(IRecentItemPinnedFile pRecentItemPinnedFile)
        {
            m_oRecentItemList.Add(pRecentItemPinnedFile);
        }

        #endregion

        #region P R O P E R T I E S

        public IPinnedFolder PinnedFolder
        {
            get { return m_oEntityObject as IPinnedFolder; }
            set { m_oEntityObject = value; }
        }

        public Boolean Open
        {
            get { return m_bOpen; }
            set { m_bOpen = value; }
        }

        public override string Name
        {
            // Example: the path a/b gives b for a non-category folder. GetFileName returns an
            // empty string when the path ends with a separator.
            get { return m_bCategory ? m_sFolderPath : System.IO.Path.GetFileName(m_sFolderPath); }
        }

        public override bool Collapsed
        {
            // Reads and writes the entity's flag, so the collapsed state lives in the pinned
            // folder and not in this item.
            get { return PinnedFolder.bCollapsed; }
            set { PinnedFolder.bCollapsed = value; }
        }

        public override string NameWithoutExtension
        {
            get { return Name; }
        }

        public override string Path
        {
            get { return m_sFolderPath; }
        }

        public override string FullPath
        {
            get { return m_sFolderPath; }
        }

        public IRecentItem[] SubItems
        {
            // Returns a new array on each call, so changes to it do not reach the internal list.
            get { return m_oRecentItemList.ToArray(); }
        }

        #endregion

        #region P U B L I C  M E T H O D S

        public void Sort()
        {
            m_oRecentItemList.Sort(
                (IRecentItem x, IRecentItem y) =>
                {
                    // Names are lowercased and then compared using the current culture.
                    return String.Compare(x.Name.ToLower(), y.Name.ToLower());
                });
        }

        #endregion

        #region I N T E R F A C E  I C O M P A R A B L E

        public int CompareTo(object pObj)
        {
            if (pObj is IRecentItemFolder tRecentItemFolder)
            {
                // Folders compare by name, ignoring case; any other object counts as equal.
                return String.Compare(Name.ToLower(), tRecentItemFolder.Name.ToLower());
            }

            return 0;
        }

        #endregion
    }
}
