/*
 * Grid box with show-grid and snap-to-grid flags plus a float GridSpacing; it implements IBoxPanel
 * only.
 */
using PDF = Mirilix.PDF;
using View = Mirilix.View;
using Mirilix.View.Panels;

namespace Mirilix
{
	namespace PDF.User.Preferences
	{
		public interface IGridSnapGridBoxModel: IBoxPanel
		{
			bool ShowGrid { get; set; }
			bool SnapToGrid { get; set; }
			float GridSpacing { get; set; }
		}
	}
}
