/*
 * Radio-group contract for vertical alignment, with one toggle command each for top, center and
 * bottom.
 */
using VeldaTix;
using Mirilix.View.Panels;

namespace Mirilix.Tabs.Properties
{
	public interface IVerticalAlignment : ISubPanelRadioGroup
	{
		IReactorToggleCommand Top    { get; set; }
		IReactorToggleCommand Center { get; set; }
		IReactorToggleCommand Bottom { get; set; }
	}
}
