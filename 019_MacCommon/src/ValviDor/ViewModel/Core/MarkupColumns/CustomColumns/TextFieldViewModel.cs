using System;
using System.ComponentModel;
using System.Globalization;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// A text field that edits a number (a stepper beside it edits Value). Typed text that parses
    /// sets Value at once but the text is left as typed until FormatText (at the end of editing)
    /// writes Value back in its plain form; text that does not parse leaves Value as it was.
    /// </summary>
    public class TextFieldViewModel<T> : INotifyPropertyChanged where T : struct, IConvertible
    {
        private string _text;
        private T _value;

        #region Instancing methods
        public TextFieldViewModel(T pValue)
        {
            _value = pValue;
            _text = Format(pValue);
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public string Text
        {
            get { return _text; }
            set
            {
                if (_text == value) { return; }
                _text = value;
                OnPropertyChanged(nameof(Text));

                T oParsed;
                if (TryParse(value, out oParsed) && !oParsed.Equals(_value))
                {
                    _value = oParsed;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (_value.Equals(value)) { return; }
                _value = value;
                OnPropertyChanged(nameof(Value));
                FormatText();
            }
        }
        #endregion

        #region Public methods
        public void FormatText()
        {
            string sText = Format(_value);
            if (_text == sText) { return; }
            _text = sText;
            OnPropertyChanged(nameof(Text));
        }
        #endregion

        #region Private methods
        private static string Format(T pValue)
        {
            return pValue.ToString(CultureInfo.CurrentCulture);
        }

        private static bool TryParse(string pText, out T pValue)
        {
            pValue = default(T);
            if (string.IsNullOrWhiteSpace(pText)) { return false; }
            try
            {
                pValue = (T)Convert.ChangeType(pText.Trim(), typeof(T), CultureInfo.CurrentCulture);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        private void OnPropertyChanged(string pPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
        #endregion
    }
}
