/*
 * Holds the settings a date column is created with, for a view to bind to: a default style picked
 * from all the enum's values, a custom date that starts at today's midnight, and an optional
 * format string. Each setter returns early when the value is unchanged. Otherwise it raises its
 * own name and any value derived from it, so IsCustomStyle follows DefaultStyle and
 * CustomDatePreview follows both CustomDate and Format.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Mirilix.Apple.Resources;
using ValviDor.Model.Core.CustomColumns;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The options of a date column: the format dates are shown in (none: the culture's short
    /// date) and the default, none or a custom date, previewed in the format chosen. No list of
    /// date formats ships with the program, so FormatOptions starts empty.
    /// </summary>
    public class CreateCustomColumnDateViewModel : ViewModel, ICustomColumnViewModel, INotifyPropertyChanged
    {
        private CustomColumnDate.DefaultStyle _defaultStyle;
        /// <summary>
        /// DateTime.Today has no time of day, so a format that shows hours shows midnight until
        /// another date is set.
        /// </summary>
        private DateTime _customDate = DateTime.Today;
        /// <summary>
        /// Null until set, and the preview treats null like an empty string.
        /// </summary>
        private string _format;

        #region Instancing methods
        public CreateCustomColumnDateViewModel()
        {
            FormatOptions = new ObservableCollection<string>();
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public IEnumerable<CustomColumnDate.DefaultStyle> DefaultStyleOptionsEnumerable
        {
            // Enum.GetValues lists every value ordered by underlying value, and a new sequence is
            // built on each read.
            get { return Enum.GetValues(typeof(CustomColumnDate.DefaultStyle)).Cast<CustomColumnDate.DefaultStyle>(); }
        }

        public CustomColumnDate.DefaultStyle DefaultStyle
        {
            get { return _defaultStyle; }
            set
            {
                if (_defaultStyle == value) { return; }
                _defaultStyle = value;
                OnPropertyChanged(nameof(DefaultStyle));
                // IsCustomStyle has no backing field, so without this notice a view bound to it
                // would not update when the style changes.
                OnPropertyChanged(nameof(IsCustomStyle));
            }
        }

        public bool IsCustomStyle
        {
            get { return DefaultStyle == CustomColumnDate.DefaultStyle.Custom; }
        }

        public DateTime CustomDate
        {
            get { return _customDate; }
            set
            {
                if (_customDate == value) { return; }
                _customDate = value;
                OnPropertyChanged(nameof(CustomDate));
                // The preview is computed from CustomDate, so it has to be announced along with
                // it.
                OnPropertyChanged(nameof(CustomDatePreview));
            }
        }

        /// <summary>
        /// The custom date as the column will show it.
        /// </summary>
        public string CustomDatePreview
        {
            // A non-empty format goes to DateTime.ToString as a standard or custom pattern under
            // the current culture, so "d" gives the same text as the empty case. A string that is
            // not a valid pattern makes ToString throw FormatException.
            get { return string.IsNullOrEmpty(Format) ? CustomDate.ToShortDateString() : CustomDate.ToString(Format); }
        }

        public ObservableCollection<string> FormatOptions { get; private set; }

        public string Format
        {
            get { return _format; }
            set
            {
                if (_format == value) { return; }
                _format = value;
                OnPropertyChanged(nameof(Format));
                OnPropertyChanged(nameof(CustomDatePreview));
            }
        }
        #endregion

        #region Public methods
        public override string ToString()
        {
            // Returns the resource string, so a list or picker that shows this view model through
            // ToString shows that text instead of the type name.
            return Resources.StrDate;
        }
        #endregion

        #region Private methods
        private void OnPropertyChanged(string pPropertyName)
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
        #endregion
    }
}
