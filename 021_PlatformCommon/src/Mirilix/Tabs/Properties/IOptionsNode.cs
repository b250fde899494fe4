namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// The options section of the properties tree, as the platform factory makes it.
	/// </summary>
	public interface IOptionsNode : IPropertiesSectionNode
	{
	}
}
