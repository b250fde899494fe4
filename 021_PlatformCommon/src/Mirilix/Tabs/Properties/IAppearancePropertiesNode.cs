namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// The appearance section of the properties tree, as the platform factory makes it.
	/// </summary>
	public interface IAppearancePropertiesNode : IPropertiesSectionNode
	{
	}
}
