using Mirilix.Foundation.Core;

namespace Mirilix.Foundation.Core.FileAccess
{
    /// <summary>
    /// Defines the paricular recent file sort type
    /// </summary>
    public enum RecentFileSortType
    {
        /// <summary>
        /// Members have no explicit values, so inserting a new one in the middle renumbers every
        /// later member and any stored sort type.
        /// </summary>
        byDate,
        byFolder,
        byCount,
        History,
        byAlpha
    }

    /// <summary>
    /// Defines the paricular recent file type
    /// </summary>
    public enum RecentFileType
    {
        /// <summary>
        /// Explicit values keep any stored type numbers stable.
        /// </summary>
        Normal = 0,
        Synced = 1
    }

    /// <summary>
    /// The Recent File action for each recent item
    /// </summary>
    public enum RecentFileAction
    {
        /// <summary>
        /// Just hit the file system
        /// </summary>
        None,
        /// <summary>
        /// HIT file system and remove from the list
        /// </summary>
        DeleteListAndFiles,
        /// <summary>
        /// HIT file system and remove from the list
        /// </summary>
        DeleteListOnly,
        /// <summary>
        /// HIT database only
        /// </summary>
        DeleteItem,
        /// <summary>
        /// Remove pinned only
        /// </summary>
        DeletePinned,
        /// <summary>
        /// Remove from recent only
        /// </summary>
        DeleteRecent
    };

    public enum SectionTypeEnum
    {
        /// <summary>
        /// The order here sets the section indices: pinned folders first, then pinned categories,
        /// then recent.
        /// </summary>
        PinnedFolders = 0,
        PinnedCategories,
        Recent
    }

    /// <summary>
    /// Properties to show the recent files
    /// </summary>
    public enum RecentFileOrder
    {
        /// <summary>
        /// Members come in ascending/descending pairs, so the ascending form of each sort sits at
        /// an even index.
        /// </summary>
        AscendingByAlpha, DescendingByAlpha, AscendingByFolder, DescendingByFolder,
        AscendingByDate, DescendingByDate, AscendingByCount, DescendingByCount,
        AscendingByHistory, DescendingByHistory, AscendingUpdatedToday, DescendingUpdatedToday
    };

    /// <summary>
    /// Raised with the single item that was added.
    /// </summary>
    public delegate void RecentItemAddedHandler(IRecentFile pItem);

    /// <summary>
    /// Takes no arguments, so handlers must re-read the whole list.
    /// </summary>
    public delegate void RecentsUpdatedHandler();
}
