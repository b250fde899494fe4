/*
 * Creates the custom properties model with a table whose data already holds an empty row list, so
 * Table is set from construction.
 */
namespace Platform.Common.Dock.Properties
{
	using Mirilix.Tabs.Properties;
	using SelleTro.Attributes;



	public class CustomPropertiesModel : ICustomPropertiesModel
	{
		public CustomPropertiesModel()
		{
			this.Table = new CustomPropertiesTable();
		}

		/// <summary>
		/// These column names match the ones the view model switches on when it reads or writes a
		/// cell.
		/// </summary>
		[Table("Name", "Value")]
		public IPropertiesTable<IPropertiesTableItems<IPropertiesTableItem>> Table { get; set; }
	}

	public class CustomPropertiesTable : PropertiesTable<IPropertiesTableItems<IPropertiesTableItem>>
	{
		public CustomPropertiesTable() : base()
		{
			this.Data = new CustomPropertiesItems<IPropertiesTableItem>();
		}
	}
}
