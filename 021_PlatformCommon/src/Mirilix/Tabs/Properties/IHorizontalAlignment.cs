/*
 * Radio-group contract for horizontal alignment, with one toggle command each for left, center and
 * right.
 */
using Mirilix.View.Panels;
using VeldaTix;

namespace Mirilix.Tabs.Properties
{
	public interface IHorizontalAlignment : ISubPanelRadioGroup
	{
		IReactorToggleCommand Left     { get; set; }
		IReactorToggleCommand Center   { get; set; }
		IReactorToggleCommand Right    { get; set; }
	}
}
