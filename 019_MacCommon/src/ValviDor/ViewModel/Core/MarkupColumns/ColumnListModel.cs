using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PlatformCommon;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The markups-list columns in display order, shared by the display-order and custom-columns
    /// tabs; CustomColumns holds the custom ones in their own order. Apply writes the order, the
    /// visibility and the removals back to the list the model was made from.
    /// </summary>
    public class ColumnListModel : ObservableCollection<ColumnListItem2>
    {
        private readonly IList<AMarkupColumn> _columns;

        #region Instancing methods
        public ColumnListModel(IList<AMarkupColumn> pColumns)
        {
            _columns = pColumns;
            CustomColumns = new ObservableCollection<ColumnListItem2>();
            Load();
        }
        #endregion

        #region Properties
        public ObservableCollection<ColumnListItem2> CustomColumns { get; private set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Forgets the changes: the items again show the columns as the list holds them.
        /// </summary>
        public void Load()
        {
            Clear();
            CustomColumns.Clear();
            foreach (AMarkupColumn oColumn in _columns)
            {
                var oItem = new ColumnListItem2(oColumn);
                Add(oItem);
                if (oItem.CustomColumn != null)
                {
                    CustomColumns.Add(oItem);
                }
            }
        }

        /// <summary>
        /// Takes an item out of both lists.
        /// </summary>
        public void RemoveColumn(ColumnListItem2 pItem)
        {
            Remove(pItem);
            CustomColumns.Remove(pItem);
        }

        /// <summary>
        /// Writes the items back to the column list: the built-in columns in this model's order,
        /// the custom columns in CustomColumns' order at the places custom columns take, each
        /// with its visibility; removed columns leave the list.
        /// </summary>
        public void Apply()
        {
            var oCustom = new Queue<ColumnListItem2>(CustomColumns);
            var oOrdered = new List<AMarkupColumn>();
            foreach (ColumnListItem2 oItem in this)
            {
                ColumnListItem2 oTaken = oItem.CustomColumn != null ? oCustom.Dequeue() : oItem;
                oTaken.Column.Visible = oTaken.Visible;
                oOrdered.Add(oTaken.Column);
            }

            _columns.Clear();
            foreach (AMarkupColumn oColumn in oOrdered)
            {
                _columns.Add(oColumn);
            }
        }
        #endregion
    }
}
