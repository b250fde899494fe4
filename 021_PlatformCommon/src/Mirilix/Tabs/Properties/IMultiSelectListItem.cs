/*
 * Item of a multi-select list, carrying a title plus separate enabled and selected flags.
 */
namespace Mirilix.Tabs.Properties
{
	public interface IMultiSelectListItem
	{
		uint Id { get; set; }
		string Title { get; set; }
		bool Enabled { get; set; }
		bool Selected { get; set; }
	}
}
