using System;
using System.ComponentModel;
using Mirilix.Apple.Resources;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The options of a text column: its default value and whether it is edited on one line or
    /// several (Singleline is always the opposite of Multiline).
    /// </summary>
    public class CreateCustomColumnTextViewModel : ViewModel, ICustomColumnViewModel, INotifyPropertyChanged
    {
        private string _defaultValue;
        private bool _multiline;

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (_defaultValue == value) { return; }
                _defaultValue = value;
                OnPropertyChanged(nameof(DefaultValue));
            }
        }

        public bool Multiline
        {
            get { return _multiline; }
            set
            {
                if (_multiline == value) { return; }
                _multiline = value;
                OnPropertyChanged(nameof(Multiline));
                OnPropertyChanged(nameof(Singleline));
            }
        }

        public bool Singleline
        {
            get { return !Multiline; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The type's name, as a text column names its type.
        /// </summary>
        public override string ToString()
        {
            return Resources.StrFeatureText;
        }
        #endregion

        #region Private methods
        private void OnPropertyChanged(string pPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
        #endregion
    }
}
