#region using

using System.Collections.Generic;

#endregion // using

namespace PlatformCommon.ToolChest
{
    /// <summary>
    /// A row of ToolChest Items, used internally for displaying the Tool Chest.
    /// </summary>
    public class ToolChestRow
    {
        /// <summary>
        /// A row only holds references for display; it does not set ToolSetOwner or write any file.
        /// </summary>
        private List<ToolChestItem> m_oToolChestItems;
        
        #region Constructors.
        
        /// <summary>
        /// Creates an emtpy ToolChestRow.
        /// </summary>
        public ToolChestRow()
        {
            m_oToolChestItems = new List<ToolChestItem>();
        }
        
        #endregion // Constructors
        
        #region Public Methods.

        /// <summary>
        /// Adds a ToolChestItem to this row.
        /// </summary>
        /// <param name="pItem"></param>
        public void AddItem(ToolChestItem pItem)
        {
            m_oToolChestItems.Add(pItem);
        }

        #endregion // Public Methods.

        #region Properties

        /// <summary>
        /// Gets the collection of items in this row.
        /// </summary>
        public List<ToolChestItem> Items
        {
            get
            {
                // The live list is returned, so callers can change the row's contents directly.
                return m_oToolChestItems;
            }
        }
        
        #endregion // Properties
    }
}
