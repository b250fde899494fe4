namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// The file section of the properties tree, as the platform factory makes it.
	/// </summary>
	public interface IFilePropertiesNode : IPropertiesSectionNode
	{
	}
}
