/*
 * Properties model that carries a properties table of reference-type data through its Table
 * property.
 */
using Mirilix.Framework;
using Mirilix.View.Panels;

namespace Mirilix.Tabs.Properties
{
	public interface IPropertiesTableModel<T> : IPropertiesModel where T : class 
	{
		IPropertiesTable<T> Table { get; set; }
	}
}
