using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using PlatformCommon;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The manage-columns dialog: the display-order tab (ChildViewModels[0]) and the custom-columns
    /// tab (ChildViewModels[1]) edit one ColumnListModel of the markups list's columns. OK writes
    /// order, visibility and removals back to the list; Cancel leaves it as it was.
    /// </summary>
    public class ManageColumnsViewModel : WindowViewModel
    {
        #region Instancing methods
        public ManageColumnsViewModel(IList<AMarkupColumn> pColumns)
        {
            ColumnListModel = new ColumnListModel(pColumns);
            ChildViewModels = new List<ViewModel>
            {
                new ManageDisplayOrderViewModel(ColumnListModel),
                new ManageCustomColumnsViewModel(ColumnListModel)
            };

            OkCommand = new RelayCommand(pArgs =>
            {
                ColumnListModel.Apply();
                Close(BBDialogResult.OK);
            });
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Properties
        public ColumnListModel ColumnListModel { get; private set; }

        public IList<ViewModel> ChildViewModels { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion
    }
}
