/*
 * Edits copies of one choice item's fields and writes them back to that item only when OK runs.
 * The constructor loads the text, the numeric flag and the default flag into fields, the number
 * into a float text field view model, and the subject into an autocomplete dropdown. The
 * dropdown's open state is relayed as IsPopupOpen. Cancel leaves the item untouched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;
using ValviDor.Model.Core.CustomColumns;
using ValviDor.ViewModel.Core.Interfaces;

namespace ValviDor.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The add/modify dialog of one choice item: its text, the subject it is offered for (typed
    /// with a dropdown of the subjects known), an optional number and whether it is the default.
    /// The item is changed only by OK, which needs text in the item field.
    /// </summary>
    public class AddModifyChoiceItemViewModel : WindowViewModel
    {
        private readonly ChoiceItem _choiceItem;
        private string _item;
        private bool _hasNumericValue;
        private bool _isDefault;

        #region Instancing methods
        public AddModifyChoiceItemViewModel(ChoiceItem pChoiceItem, IEnumerable<IAutoCompleteDropdownItem> pSubjects)
        {
            _choiceItem = pChoiceItem;
            _item = pChoiceItem.Item;
            _hasNumericValue = pChoiceItem.HasNumericValue;
            _isDefault = pChoiceItem.Default;
            NumericFieldVM = new TextFieldViewModel<float>(pChoiceItem.NumericValue);
            SubjectDropdownVM = new AutoCompleteDropdownViewModel<IAutoCompleteDropdownItem>(pSubjects, true);
            SubjectDropdownVM.StringValue = pChoiceItem.Subject;
            // The dropdown is hidden right away, so the dialog opens with the suggestion list
            // closed whatever setting StringValue did.
            SubjectDropdownVM.Hide();
            // IsPopupOpen has no field of its own and reads SubjectDropdownVM.IsOpen, so a change
            // to IsOpen is raised again under IsPopupOpen for bindings.
            SubjectDropdownVM.PropertyChanged += (pSender, pArgs) =>
            {
                if (pArgs.PropertyName == nameof(SubjectDropdownVM.IsOpen))
                {
                    OnPropertyChanged(nameof(IsPopupOpen));
                }
            };

            HideAutoCompleteDropdownCommand = new RelayCommand(pArgs => SubjectDropdownVM.Hide());
            // The test reads Item, so OK is disabled for null, empty or whitespace-only text: "
            // " keeps it off, while " a " enables it.
            OkCommand = new RelayCommand(pArgs => Ok(), pArgs => !string.IsNullOrWhiteSpace(Item));
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }
        #endregion

        #region Properties
        public string Item
        {
            get { return _item; }
            set
            {
                if (_item == value) { return; }
                _item = value;
                OnPropertyChanged(nameof(Item));
            }
        }

        public AutoCompleteDropdownViewModel<IAutoCompleteDropdownItem> SubjectDropdownVM { get; private set; }

        public bool IsPopupOpen
        {
            get { return SubjectDropdownVM.IsOpen; }
        }

        public bool HasNumericValue
        {
            get { return _hasNumericValue; }
            set
            {
                if (_hasNumericValue == value) { return; }
                _hasNumericValue = value;
                OnPropertyChanged(nameof(HasNumericValue));
            }
        }

        public TextFieldViewModel<float> NumericFieldVM { get; private set; }

        /// <summary>
        /// The picker's range is the whole float range, widened to double; the value itself stays a
        /// float in NumericFieldVM.
        /// </summary>
        public double NumberPickerMinValue
        {
            get { return float.MinValue; }
        }

        public double NumberPickerMaxValue
        {
            get { return float.MaxValue; }
        }

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                if (_isDefault == value) { return; }
                _isDefault = value;
                OnPropertyChanged(nameof(IsDefault));
            }
        }

        public ICommand HideAutoCompleteDropdownCommand { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }
        #endregion

        #region Private methods
        private void Ok()
        {
            // The text is trimmed only here, so " a " is saved as "a" although the field kept the
            // spaces.
            _choiceItem.Item = Item.Trim();
            _choiceItem.Subject = SubjectDropdownVM.StringValue;
            _choiceItem.HasNumericValue = HasNumericValue;
            // With the numeric flag off, the stored number is reset to 0 instead of being kept.
            _choiceItem.NumericValue = HasNumericValue ? NumericFieldVM.Value : 0;
            _choiceItem.Default = IsDefault;
            // Close comes last, after every field is written, so the item is complete when OK is
            // reported.
            Close(BBDialogResult.OK);
        }

        #endregion
    }
}
