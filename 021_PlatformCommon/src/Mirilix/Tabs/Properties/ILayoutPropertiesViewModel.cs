namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// View model of the layout panel.
	/// </summary>
	public interface ILayoutPropertiesViewModel : IPanelViewModel
	{
	}
}
