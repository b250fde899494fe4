using System.Collections.Generic;
using System.Linq;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// The drawings explorer: the explorer with the discipline filter beside it. It starts
    /// Initialized and shows Normal once it has drawings; UpdateLabel tells what is being
    /// updated while State is Updating.
    /// </summary>
    public class DrawingsExplorerViewModel : ExplorerViewModel
    {
        private string _updateLabel;

        public DrawingsExplorerViewModel(IEnumerable<ExplorerColumnViewModel> pColumns, DisciplinesViewModel pDisciplines)
            : base(pColumns, ExplorerState.Initialized)
        {
            Disciplines = pDisciplines;
            Disciplines.FilterChanged += (s, e) => ApplySearch();
        }

        public DisciplinesViewModel Disciplines { get; }

        public string UpdateLabel
        {
            get { return _updateLabel; }
            set
            {
                if (_updateLabel != value)
                {
                    _updateLabel = value;
                    NotifyPropertyChanged(nameof(UpdateLabel));
                }
            }
        }

        /// <summary>
        /// Takes the drawings and offers their disciplines in the filter.
        /// </summary>
        public void SetDrawings(IEnumerable<IDrawingItemViewModel> pDrawings)
        {
            var drawings = pDrawings?.ToList() ?? new List<IDrawingItemViewModel>();
            Disciplines.SetDisciplines(drawings.Select(d => d.Info?.Discipline));
            SetItems(drawings);
        }

        protected override bool IsShown(IStudioItemViewModel pItem)
        {
            var drawing = pItem as IDrawingItemViewModel;
            return drawing == null || Disciplines.IsShown(drawing.Info?.Discipline);
        }

        protected override ExplorerState ResultsState
        {
            get { return ExplorerState.Normal; }
        }
    }
}
