/*
 * One selectable discipline name for the drawings filter. The name is fixed at construction, and
 * IsSelected starts false.
 */
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// One entry of the drawings' discipline filter.
    /// </summary>
    public class DisciplineItemViewModel : BaseViewModel, IDisciplineItemViewModel
    {
        private bool _isSelected;

        public DisciplineItemViewModel(string pName)
        {
            Name = pName;
        }

        public string Name { get; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Only a real change raises the notice, so setting the same value again does not
                // wake listeners.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged(nameof(IsSelected));
                }
            }
        }
    }
}
