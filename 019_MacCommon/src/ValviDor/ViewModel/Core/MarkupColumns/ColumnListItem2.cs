using System;
using System.ComponentModel;
using PlatformCommon;

namespace ValviDor.ViewModel.Core.MarkupColumns
{
    /// <summary>
    /// One markups-list column as the manage-columns dialog shows it: its name, its type and whether
    /// it is shown. Visible is kept here until the dialog's OK writes it back to the column.
    /// </summary>
    public class ColumnListItem2 : INotifyPropertyChanged
    {
        private bool _visible;
        private bool _displayWarningImage;
        private string _toolTipText;

        #region Instancing methods
        public ColumnListItem2(AMarkupColumn pColumn)
        {
            Column = pColumn;
            _visible = pColumn.Visible;
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public AMarkupColumn Column { get; private set; }

        /// <summary>
        /// The column as a custom column; null for the built-in columns.
        /// </summary>
        public CustomColumn CustomColumn
        {
            get { return Column as CustomColumn; }
        }

        public string Text
        {
            get { return Column.Name; }
        }

        /// <summary>
        /// A custom column shows its own type; a built-in column the kind of values it holds.
        /// </summary>
        public string DisplayType
        {
            get { return CustomColumn != null ? CustomColumn.Type : Column.ColumnType.ToString(); }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value) { return; }
                _visible = value;
                OnPropertyChanged(nameof(Visible));
            }
        }

        public bool DisplayWarningImage
        {
            get { return _displayWarningImage; }
            set
            {
                if (_displayWarningImage == value) { return; }
                _displayWarningImage = value;
                OnPropertyChanged(nameof(DisplayWarningImage));
            }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                if (_toolTipText == value) { return; }
                _toolTipText = value;
                OnPropertyChanged(nameof(ToolTipText));
            }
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
