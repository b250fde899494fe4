/*
 * Keeps the name typed for a new layer, starting from the name passed in; the setter notifies only
 * when the text actually changes. The commands store the name nowhere else, so it is read from
 * LayerName after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.ViewModel.Core.EventArgs;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.Layers
{
    /// <summary>
    /// Names the layer to create.
    /// OK closes with BBDialogResult.OK, Cancel (or closing the window) with BBDialogResult.Cancel.
    /// </summary>
    public class CreateNewLayerDialogViewModel : WindowViewModel
    {
        private string _layerName;

        #region Instancing methods
        public CreateNewLayerDialogViewModel(string pLayerName)
        {
            _layerName = pLayerName;

            // No can-execute test is given, so OK stays enabled even for an empty or blank name.
            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK));
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Properties
        public string LayerName
        {
            get { return _layerName; }
            set
            {
                if (_layerName == value) { return; }
                _layerName = value;
                OnPropertyChanged(nameof(LayerName));
            }
        }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion
    }
}
