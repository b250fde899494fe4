namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// The custom section of the properties tree, as the platform factory makes it.
	/// </summary>
	public interface ICustomPropertiesNode : IPropertiesSectionNode
	{
	}
}
