using Mirilix.View.Panels;

namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// Base of the properties-panel models; a panel node takes its view model's model as one.
	/// </summary>
	public interface IPropertiesModel : IModel
	{
	}
}
