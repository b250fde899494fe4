/*
 * Row container for custom properties, starting with an empty List so rows can be added at once.
 */
namespace Platform.Common.Dock.Properties
{
	using System.Collections.Generic;
	using Mirilix.Tabs.Properties;


	public class CustomPropertiesItems<T> : PropertiesTableItems<T> where T : IPropertiesTableItem
	{
		public CustomPropertiesItems() : base()
		{
			this.Items = new List<T>();
		}
	}
}
