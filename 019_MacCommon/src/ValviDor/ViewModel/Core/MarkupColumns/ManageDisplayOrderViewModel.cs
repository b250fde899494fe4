using System;
using System.Windows.Input;
using Mirilix.Core.Framework;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The display-order tab: every markups-list column with its visibility. Reset forgets the
    /// changes made since the dialog opened.
    /// </summary>
    public class ManageDisplayOrderViewModel : ViewModel
    {
        #region Instancing methods
        public ManageDisplayOrderViewModel(ColumnListModel pColumnListModel)
        {
            ColumnListModel = pColumnListModel;
            ResetCommand = new RelayCommand(pArgs => ColumnListModel.Load());
        }
        #endregion

        #region Properties
        public ColumnListModel ColumnListModel { get; private set; }

        public ICommand ResetCommand { get; private set; }
        #endregion
    }
}
