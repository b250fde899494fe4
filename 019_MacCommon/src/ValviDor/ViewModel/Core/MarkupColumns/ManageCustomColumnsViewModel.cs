using System;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// The custom-columns tab (or dialog): the custom columns in their order, the one selected, and
    /// deleting it. OK writes the columns back to the markups list, Cancel leaves the list as it was.
    /// </summary>
    public class ManageCustomColumnsViewModel : WindowViewModel
    {
        private ColumnListItem2 _selectedColumn;

        #region Instancing methods
        public ManageCustomColumnsViewModel(ColumnListModel pColumnListModel)
        {
            ColumnListModel = pColumnListModel;

            // Adding, modifying, importing and exporting go through the add/modify dialog's view
            // model and the column file reader, not joined yet: until then these stay disabled.
            AddCommand = new RelayCommand(pArgs => { }, pArgs => false);
            ModifyCommand = new RelayCommand(pArgs => { }, pArgs => false);
            ImportCommand = new RelayCommand(pArgs => { }, pArgs => false);
            ExportCommand = new RelayCommand(pArgs => { }, pArgs => false);

            DeleteCommand = new RelayCommand(pArgs => DeleteSelected(), pArgs => SelectedColumn != null);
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

        public ColumnListItem2 SelectedColumn
        {
            get { return _selectedColumn; }
            set
            {
                if (_selectedColumn == value) { return; }
                _selectedColumn = value;
                OnPropertyChanged(nameof(SelectedColumn));
            }
        }

        public ICommand AddCommand { get; private set; }

        public ICommand ModifyCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        public ICommand ImportCommand { get; private set; }

        public ICommand ExportCommand { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion

        #region Private methods
        private void DeleteSelected()
        {
            ColumnListModel.RemoveColumn(SelectedColumn);
            SelectedColumn = null;
        }
        #endregion
    }
}
