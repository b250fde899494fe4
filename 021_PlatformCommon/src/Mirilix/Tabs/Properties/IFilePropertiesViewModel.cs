namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// View model of the file properties panel.
	/// </summary>
	public interface IFilePropertiesViewModel : IPanelViewModel
	{
	}
}
