/*
 * Holds the column name and the options view models for each type, one of which is selected. The
 * type list is copied once, and its first entry is selected, or none if the list is empty. OK is
 * enabled only for a non-blank name and, like Cancel, only closes the window; the chosen type's
 * options stay on its own view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The add/modify custom column dialog: the column's name, its type (one options page per
    /// type) and the options of the type chosen. OK needs a name that is not blank.
    /// </summary>
    public class AddModifyCustomColumnViewModel : WindowViewModel
    {
        private string _name;
        private ICustomColumnViewModel _selectedTypeViewModel;

        #region Instancing methods
        public AddModifyCustomColumnViewModel(string pName, IEnumerable<ICustomColumnViewModel> pTypeViewModels)
        {
            _name = pName;
            // ToList enumerates the argument once, so a lazy query is not evaluated again later.
            TypeViewModels = pTypeViewModels.ToList();
            _selectedTypeViewModel = TypeViewModels.FirstOrDefault();

            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK), pArgs => !string.IsNullOrWhiteSpace(Name));
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Properties
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value) { return; }
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public IList<ICustomColumnViewModel> TypeViewModels { get; private set; }

        public ICustomColumnViewModel SelectedTypeViewModel
        {
            get { return _selectedTypeViewModel; }
            set
            {
                // Compared by reference; selecting the same view model again raises no
                // notification.
                if (_selectedTypeViewModel == value) { return; }
                _selectedTypeViewModel = value;
                OnPropertyChanged(nameof(SelectedTypeViewModel));
            }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion

        #region Private methods
        #endregion
    }
}
