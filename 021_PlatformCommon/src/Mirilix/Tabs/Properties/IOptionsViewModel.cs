namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// View model of the options panel.
	/// </summary>
	public interface IOptionsViewModel : IPanelViewModel
	{
	}
}
