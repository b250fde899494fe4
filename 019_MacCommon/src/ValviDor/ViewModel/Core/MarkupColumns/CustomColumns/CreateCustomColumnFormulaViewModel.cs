/*
 * Backs the options of a formula column: a numeric display section that offers the
 * include-in-totals option, and an autocomplete dropdown over the given terms for typing the
 * expression. The dropdown's open state is passed on as IsPopupOpen, and a command hides the
 * dropdown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Apple.Resources;
using Mirilix.Core.Framework;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The options of a formula column: its expression, typed with a dropdown of the terms it can
    /// use, and how the result is shown.
    /// </summary>
    public class CreateCustomColumnFormulaViewModel : ViewModel, ICustomColumnViewModel, INotifyPropertyChanged
    {
        #region Instancing methods
        public CreateCustomColumnFormulaViewModel(IEnumerable<ColumnFormulaTermData> pTerms)
        {
            NumericViewModel = new NumericPropertiesViewModel(true);
            ExpressionDropdownVM = new AutoCompleteDropdownViewModel<ColumnFormulaTermData>(pTerms, false);
            // Only IsOpen changes are forwarded, raised as IsPopupOpen because that property reads
            // straight through to the dropdown. The handler captures this view model, so the
            // dropdown keeps it reachable for as long as the dropdown lives.
            ExpressionDropdownVM.PropertyChanged += (pSender, pArgs) =>
            {
                if (pArgs.PropertyName == nameof(ExpressionDropdownVM.IsOpen))
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPopupOpen)));
                }
            };
            // The command ignores its argument and only calls Hide on the dropdown.
            HideAutoCompleteDropdownCommand = new RelayCommand(pArgs => ExpressionDropdownVM.Hide());
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Properties
        public AutoCompleteDropdownViewModel<ColumnFormulaTermData> ExpressionDropdownVM { get; private set; }

        public NumericPropertiesViewModel NumericViewModel { get; private set; }

        public bool IsPopupOpen
        {
            get { return ExpressionDropdownVM.IsOpen; }
        }

        public ICommand HideAutoCompleteDropdownCommand { get; private set; }
        #endregion

        #region Public methods
        public override string ToString()
        {
            return Resources.StrFormula;
        }
        #endregion
    }
}
