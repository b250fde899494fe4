/*
 * Sub-panel pairing a choices drop-down with a size drop-down for a line start or end.
 */
using Mirilix.View.Panels;

namespace Mirilix.Tabs.Properties
{
	public interface ILineStartEndSubPanel : ISubPanel
	{
		IDropDownList Choices { get; set; }
		IDropDownList Size    { get; set; }
	}
}
