/*
 * Generic wrapper that holds a single settable Data value of a reference type.
 */
namespace Mirilix.Tabs.Properties
{
	public interface IPropertiesTable<T> where T : class
	{
		T Data { get; set; }
	}
}
