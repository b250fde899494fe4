namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// The general section of the properties tree, as the platform factory makes it.
	/// </summary>
	public interface IGeneralPropertiesNode : IPropertiesSectionNode
	{
	}
}
