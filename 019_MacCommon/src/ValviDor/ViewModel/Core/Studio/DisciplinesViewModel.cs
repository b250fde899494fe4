using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// The discipline filter of the drawings explorer: an "all" entry above one entry per
    /// discipline the drawings have. Selecting a discipline unselects "all"; selecting "all", or
    /// unselecting the last discipline, clears the disciplines and selects "all".
    /// </summary>
    public class DisciplinesViewModel : BaseViewModel
    {
        private readonly DisciplineItemViewModel _all;
        private List<DisciplineItemViewModel> _items = new List<DisciplineItemViewModel>();
        private bool _updating;

        public DisciplinesViewModel(string pName, string pAllName)
        {
            Name = pName;
            _all = new DisciplineItemViewModel(pAllName) { IsSelected = true };
            _all.PropertyChanged += OnAllChanged;
            AllItemCollection = new List<IDisciplineItemViewModel> { _all };
        }

        /// <summary>
        /// The heading above the lists.
        /// </summary>
        public string Name { get; }

        public IList<IDisciplineItemViewModel> AllItemCollection { get; }

        public IEnumerable<IDisciplineItemViewModel> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Raised when the set of drawings that pass the filter may have changed.
        /// </summary>
        public event EventHandler FilterChanged;

        /// <summary>
        /// One entry per distinct non-empty discipline, in name order; selections of disciplines
        /// still present are kept.
        /// </summary>
        public void SetDisciplines(IEnumerable<string> pDisciplines)
        {
            var selected = new HashSet<string>(_items.Where(i => i.IsSelected).Select(i => i.Name));
            foreach (var item in _items)
                item.PropertyChanged -= OnItemChanged;

            _items = (pDisciplines ?? Enumerable.Empty<string>())
                .Where(d => !string.IsNullOrEmpty(d))
                .Distinct()
                .OrderBy(d => d, StringComparer.CurrentCulture)
                .Select(d => new DisciplineItemViewModel(d) { IsSelected = selected.Contains(d) })
                .ToList();
            foreach (var item in _items)
                item.PropertyChanged += OnItemChanged;

            Update(() => _all.IsSelected = !_items.Any(i => i.IsSelected));
            NotifyPropertyChanged(nameof(Items));
            FilterChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Whether a drawing of this discipline passes the filter.
        /// </summary>
        public bool IsShown(string pDiscipline)
        {
            if (_all.IsSelected)
                return true;
            return _items.Any(i => i.IsSelected && i.Name == pDiscipline);
        }

        private void OnAllChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_updating || e.PropertyName != nameof(IDisciplineItemViewModel.IsSelected))
                return;

            Update(() =>
            {
                if (_all.IsSelected)
                {
                    foreach (var item in _items)
                        item.IsSelected = false;
                }
                else if (!_items.Any(i => i.IsSelected))
                {
                    // With nothing else selected, "all" stays the filter.
                    _all.IsSelected = true;
                }
            });
            FilterChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void OnItemChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_updating || e.PropertyName != nameof(IDisciplineItemViewModel.IsSelected))
                return;

            Update(() => _all.IsSelected = !_items.Any(i => i.IsSelected));
            FilterChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private void Update(Action pChange)
        {
            _updating = true;
            try
            {
                pChange();
            }
            finally
            {
                _updating = false;
            }
        }
    }
}
