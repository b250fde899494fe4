/*
 * Backs a dialog that picks a scale for a named tool set. It starts with the scale passed in and
 * tracks the user's pick in SelectedScale with change notice. Its OK and Cancel commands only
 * close it with their result and write the scale nowhere, so the pick stays in SelectedScale after
 * the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;
using PlatformCommon.Input.Measurement;

namespace ValviDor.ViewModel.Core.Measurements
{
    /// <summary>
    /// Sets the scale of a tool set's measurement tools.
    /// OK closes with BBDialogResult.OK, Cancel (or closing the window) with BBDialogResult.Cancel.
    /// </summary>
    public class ToolSetScaleViewModel : WindowViewModel
    {
        private Scale _selectedScale;

        #region Instancing methods
        public ToolSetScaleViewModel(string pTitle, string pToolSetName, Scale pScale)
        {
            Title = pTitle;
            ToolSetName = pToolSetName;
            // Assigned to the field rather than through the setter, so construction raises no
            // change notice.
            _selectedScale = pScale;

            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK));
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Properties
        public string Title { get; private set; }

        public string ToolSetName { get; private set; }

        public Scale SelectedScale
        {
            get { return _selectedScale; }
            set
            {
                // An equal value returns early without a notice.
                if (_selectedScale == value) { return; }
                _selectedScale = value;
                OnPropertyChanged(nameof(SelectedScale));
            }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion
    }
}
