/*
 * Properties-table row for a custom property, a Name paired with a string Value.
 */
namespace Mirilix
{
	namespace Tabs
	{
		namespace Properties
		{
			public interface ICustomPropertiesItem: IPropertiesTableItem
        	{
                string Name { get; set; }
                string Value { get; set; }

			}
		}
	}
}
