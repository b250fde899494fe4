namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// The layout section of the properties tree, as the platform factory makes it.
	/// </summary>
	public interface ILayoutPropertiesNode : IPropertiesSectionNode
	{
	}
}
