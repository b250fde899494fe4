namespace Mirilix.Tabs.Properties
{
	/// <summary>
	/// Model of the custom properties panel: one table of name/value rows.
	/// </summary>
	public interface ICustomPropertiesModel : IPropertiesTableModel<IPropertiesTableItems<IPropertiesTableItem>>
	{
	}
}
