namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// View model of the custom properties panel.
	/// </summary>
	public interface ICustomPropertiesViewModel : IPanelViewModel
	{
	}
}
