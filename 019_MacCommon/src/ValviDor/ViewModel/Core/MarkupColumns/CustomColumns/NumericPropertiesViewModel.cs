/*
 * Holds how a numeric column displays its values: a number format, a currency symbol, a count of
 * decimal places and an include-in-totals flag, each with change notice. The format and currency
 * choices list every value of their enums. IsFormatCurrency is derived from the format, so the
 * format setter raises it too. Whether the totals option is offered is fixed at construction and
 * never changes, and both column view models in this code pass true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ValviDor.Model.Core.CustomColumns;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// How a numeric column shows its numbers: the format, the currency symbol (chosen only when the
    /// format is currency), the decimal places, and, for the columns that offer it, whether the
    /// column is included in totals. No lists of currency symbols or decimal places ship with the
    /// program, so those dropdowns offer what the enumerations hold.
    /// </summary>
    public class NumericPropertiesViewModel : ViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts at the enum's default (zero) value, as does the currency, while the decimal
        /// places start at 0.
        /// </summary>
        private ACustomColumnNumeric.NumberFormat _format;
        private ACustomColumnNumeric.Currency _currencySymbol;
        private int _decimalPlaces;
        private bool _includeInTotals;

        #region Instancing methods
        public NumericPropertiesViewModel(bool pHasIncludeInTotalsOption)
        {
            HasIncludeInTotalsOption = pHasIncludeInTotalsOption;
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public IEnumerable<ACustomColumnNumeric.NumberFormat> FormatOptionsEnumerable
        {
            get { return Enum.GetValues(typeof(ACustomColumnNumeric.NumberFormat)).Cast<ACustomColumnNumeric.NumberFormat>(); }
        }

        public ACustomColumnNumeric.NumberFormat Format
        {
            get { return _format; }
            set
            {
                if (_format == value) { return; }
                _format = value;
                OnPropertyChanged(nameof(Format));
                // Leaving currency does not reset CurrencySymbol, so the last symbol returns if
                // currency is picked again.
                OnPropertyChanged(nameof(IsFormatCurrency));
            }
        }

        public bool IsFormatCurrency
        {
            get { return Format == ACustomColumnNumeric.NumberFormat.Currency; }
        }

        public IEnumerable<ACustomColumnNumeric.Currency> CurrencyOptionsEnumerable
        {
            // Like the format list, this holds every enum value ordered by underlying value and is
            // rebuilt on each read.
            get { return Enum.GetValues(typeof(ACustomColumnNumeric.Currency)).Cast<ACustomColumnNumeric.Currency>(); }
        }

        public ACustomColumnNumeric.Currency CurrencySymbol
        {
            get { return _currencySymbol; }
            set
            {
                if (_currencySymbol == value) { return; }
                _currencySymbol = value;
                OnPropertyChanged(nameof(CurrencySymbol));
            }
        }

        public IEnumerable<int> DecimalPlacesOptionsEnumerable
        {
            get { return Enumerable.Empty<int>(); }
        }

        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                if (_decimalPlaces == value) { return; }
                _decimalPlaces = value;
                OnPropertyChanged(nameof(DecimalPlaces));
            }
        }

        /// <summary>
        /// Set only by the constructor; nothing else in this class writes it.
        /// </summary>
        public bool HasIncludeInTotalsOption { get; private set; }

        public bool IncludeInTotals
        {
            get { return _includeInTotals; }
            set
            {
                if (_includeInTotals == value) { return; }
                _includeInTotals = value;
                OnPropertyChanged(nameof(IncludeInTotals));
            }
        }
        #endregion

        #region Private methods
        private void OnPropertyChanged(string pPropertyName)
        {
            // Raises the named change; with no subscribers nothing happens.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
        #endregion
    }
}
