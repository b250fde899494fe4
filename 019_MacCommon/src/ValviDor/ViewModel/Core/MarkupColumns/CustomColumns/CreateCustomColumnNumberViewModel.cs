/*
 * Backs the options of a number column: three check flags saying whether a minimum, maximum and
 * default apply, three float text fields for those values, each starting at 0, the bounds the
 * fields' steppers run over, and a numeric display section that offers include-in-totals. The
 * flags and the fields are not linked, so clearing a flag leaves its field's value as it was.
 */
using System;
using System.ComponentModel;
using Mirilix.Apple.Resources;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The options of a number column: an optional minimum, maximum and default (each edited in a
    /// text field with a stepper over the range a float holds) and how the number is shown.
    /// </summary>
    public class CreateCustomColumnNumberViewModel : ViewModel, ICustomColumnViewModel, INotifyPropertyChanged
    {
        private bool _hasMin;
        private bool _hasMax;
        private bool _hasDefault;

        #region Instancing methods
        public CreateCustomColumnNumberViewModel()
        {
            // True turns on the include-in-totals option of the display section.
            NumericViewModel = new NumericPropertiesViewModel(true);
            MinFieldVM = new TextFieldViewModel<float>(0);
            MaxFieldVM = new TextFieldViewModel<float>(0);
            DefaultFieldVM = new TextFieldViewModel<float>(0);
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public NumericPropertiesViewModel NumericViewModel { get; private set; }

        public bool HasMin
        {
            get { return _hasMin; }
            // SetFlag is shared by the three flags and raises only the name of the flag that
            // changed.
            set { SetFlag(ref _hasMin, value, nameof(HasMin)); }
        }

        public bool HasMax
        {
            get { return _hasMax; }
            set { SetFlag(ref _hasMax, value, nameof(HasMax)); }
        }

        public bool HasDefault
        {
            get { return _hasDefault; }
            set { SetFlag(ref _hasDefault, value, nameof(HasDefault)); }
        }

        public TextFieldViewModel<float> MinFieldVM { get; private set; }

        public TextFieldViewModel<float> MaxFieldVM { get; private set; }

        public TextFieldViewModel<float> DefaultFieldVM { get; private set; }

        public double NumberPickerMinValue
        {
            // float.MinValue and float.MaxValue widen to double exactly, so the stepper bounds are
            // the exact float range, about ±3.4e38.
            get { return float.MinValue; }
        }

        public double NumberPickerMaxValue
        {
            get { return float.MaxValue; }
        }
        #endregion

        #region Public methods
        public override string ToString()
        {
            return Resources.StrNumber;
        }
        #endregion

        #region Private methods
        private void SetFlag(ref bool pField, bool pValue, string pPropertyName)
        {
            // Returning on an equal value keeps a repeated set from raising PropertyChanged.
            if (pField == pValue) { return; }
            pField = pValue;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(pPropertyName));
        }
        #endregion
    }
}
