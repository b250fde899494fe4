namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// View model of the general properties panel.
	/// </summary>
	public interface IGeneralPropertiesViewModel : IPanelViewModel
	{
	}
}
