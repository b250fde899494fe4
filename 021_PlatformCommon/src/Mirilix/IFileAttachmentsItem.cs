/*
 * Attachment row in a properties table, giving the file's Name and its Location.
 */
namespace Mirilix
{
	namespace Tabs
	{
		namespace Properties
		{
			public interface IFileAttachmentsItem: IPropertiesTableItem
        	{
                string Name { get; set; }
                string Location { get; set; }
            }
		}
	}
}
