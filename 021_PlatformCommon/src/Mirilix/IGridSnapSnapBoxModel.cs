/*
 * Snap box with one flag per snapping target: content, markup, lines, curves, midpoints,
 * endpoints, intersections and the page boundary. Like the grid box, it implements IBoxPanel
 * without IModel.
 */
using PDF = Mirilix.PDF;
using Mirilix.PDF.User.Preferences;
using View = Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
    namespace PDF.User.Preferences
    {
        public interface IGridSnapSnapBoxModel : IBoxPanel
        {
            bool SnapToContent { get; set; }
            bool SnapToMarkup { get; set; }
            bool SnapToLines { get; set; }
            bool SnapToCurves { get; set; }
            bool SnapToMidPoints { get; set; }
            bool SnapToEndPoints { get; set; }
            bool SnapToIntersections { get; set; }
            bool SnapToPageBoundary { get; set; }
        }
    }
}
