namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// The file attachments section of the properties tree, as the platform factory makes it.
	/// </summary>
	public interface IFileAttachmentsNode : IPropertiesSectionNode
	{
	}
}
