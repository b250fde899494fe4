namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// One row of a properties table (custom properties, attachments, notes).
	/// </summary>
	public interface IPropertiesTableItem
	{
	}
}
