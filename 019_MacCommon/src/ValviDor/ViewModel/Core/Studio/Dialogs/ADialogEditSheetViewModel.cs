using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities.GUI;

namespace ValviDor.ViewModel.Core.Studio.Dialogs
{
    /// <summary>
    /// Base of the dialogs that edit the data of drawing sheets: discipline, date issued and
    /// revision. The date is picked as month, day and year; it is either left out (none of the
    /// three chosen) or a real date. OK closes only then.
    /// </summary>
    public abstract class ADialogEditSheetViewModel : WindowViewModel
    {
        /// <summary>
        /// How many years before and after the present (or the date given) the year list offers.
        /// </summary>
        private const int YEARS_BEFORE = 50;
        private const int YEARS_AFTER = 10;

        private string _selectedDiscipline;
        private string _selectedDay;
        private string _selectedMonth;
        private string _selectedYear;
        private string _revision;

        protected ADialogEditSheetViewModel(IEnumerable<string> pDisciplines, string pDiscipline, DateTimeOffset? pIssued, string pRevision)
        {
            DisciplineOptions = new ObservableCollection<string>(pDisciplines);
            _selectedDiscipline = pDiscipline;
            _revision = pRevision;

            DateTimeFormatInfo format = CultureInfo.CurrentCulture.DateTimeFormat;
            DayOptions = new ObservableCollection<string>(Enumerable.Range(1, 31).Select(d => d.ToString(CultureInfo.CurrentCulture)));
            MonthOptions = new ObservableCollection<string>(format.MonthNames.Where(m => m.Length > 0));
            int year = (pIssued ?? DateTimeOffset.Now).Year;
            YearOptions = new ObservableCollection<string>(Enumerable.Range(year - YEARS_BEFORE, YEARS_BEFORE + YEARS_AFTER + 1).Select(y => y.ToString(CultureInfo.CurrentCulture)));
            if (pIssued.HasValue)
            {
                _selectedDay = DayOptions[pIssued.Value.Day - 1];
                _selectedMonth = MonthOptions[pIssued.Value.Month - 1];
                _selectedYear = pIssued.Value.Year.ToString(CultureInfo.CurrentCulture);
            }

            ClearDateCommand = new RelayCommand(pArgs => ClearDate());
            OkCommand = new RelayCommand(pArgs => Close(BBDialogResult.OK), pArgs => IsDateValid);
            CancelCommand = new RelayCommand(pArgs => Close(BBDialogResult.Cancel));
        }

        public ObservableCollection<string> DisciplineOptions { get; private set; }

        public ObservableCollection<string> DayOptions { get; private set; }

        public ObservableCollection<string> MonthOptions { get; private set; }

        public ObservableCollection<string> YearOptions { get; private set; }

        public string SelectedDiscipline
        {
            get { return _selectedDiscipline; }
            set { SetValue(ref _selectedDiscipline, value); }
        }

        public string SelectedDay
        {
            get { return _selectedDay; }
            set { SetValue(ref _selectedDay, value); }
        }

        public string SelectedMonth
        {
            get { return _selectedMonth; }
            set { SetValue(ref _selectedMonth, value); }
        }

        public string SelectedYear
        {
            get { return _selectedYear; }
            set { SetValue(ref _selectedYear, value); }
        }

        public string Revision
        {
            get { return _revision; }
            set { SetValue(ref _revision, value); }
        }

        /// <summary>
        /// The date picked, or null while it is left out or not a real date (such as 31 April).
        /// </summary>
        public DateTimeOffset? IssuedDate
        {
            get
            {
                int month = MonthOptions.IndexOf(_selectedMonth) + 1;
                int day = DayOptions.IndexOf(_selectedDay) + 1;
                int year;
                if (month < 1 || day < 1 || !int.TryParse(_selectedYear, NumberStyles.Integer, CultureInfo.CurrentCulture, out year)
                    || year < 1 || year > 9999 || day > DateTime.DaysInMonth(year, month))
                {
                    return null;
                }
                return new DateTimeOffset(new DateTime(year, month, day));
            }
        }

        /// <summary>
        /// The date is valid when none of month, day and year is chosen, or all three make a date.
        /// </summary>
        public bool IsDateValid
        {
            get { return (_selectedDay == null && _selectedMonth == null && _selectedYear == null) || IssuedDate.HasValue; }
        }

        public ICommand ClearDateCommand { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        private void ClearDate()
        {
            SelectedDay = null;
            SelectedMonth = null;
            SelectedYear = null;
        }
    }
}
