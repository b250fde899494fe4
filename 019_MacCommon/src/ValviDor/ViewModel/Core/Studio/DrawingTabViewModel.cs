/*
 * Builds the drawings tab from a tooltip, an icon, and an explorer given a fixed set of seven
 * columns plus the disciplines view model.
 */
using System.Linq;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.ViewModel;
using ValviDor.ViewModel.Core.Studio.Interfaces;

namespace ValviDor.ViewModel.Core.Studio
{
    /// <summary>
    /// The drawings tab of a project dashboard: the drawing sheets, filtered by discipline.
    /// </summary>
    public class DrawingTabViewModel : BaseViewModel, ITabItemViewModel
    {
        public DrawingTabViewModel(string pToolTip, ScreenImageLoader pIcon, DisciplinesViewModel pDisciplines)
        {
            ToolTip = pToolTip;
            Icon = pIcon;
            // Each column's header is its key's enum name, such as "DrawNo", and all columns start
            // visible. Select is lazy, so new column view models are made each time the sequence
            // is enumerated.
            Explorer = new DrawingsExplorerViewModel(new[]
            {
                ColumnKeys.DrawNo, ColumnKeys.DrawTitle, ColumnKeys.Disciplines, ColumnKeys.Rev,
                ColumnKeys.Issued, ColumnKeys.Created, ColumnKeys.PublishedVersion
            }.Select(k => new ExplorerColumnViewModel(k, k.ToString())), pDisciplines);
        }

        public string ToolTip { get; }

        public ScreenImageLoader Icon { get; }

        public DrawingsExplorerViewModel Explorer { get; }
    }
}
