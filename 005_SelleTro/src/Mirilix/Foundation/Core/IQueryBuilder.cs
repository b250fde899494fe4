/*
 * Contract for turning a BaseUrl into a query string, with an optional pUpper flag.
 */
namespace Mirilix.Foundation.Core
{
	public interface IQueryBuilder
	{
		string BaseUrl { get; }
		string GetQuery (bool pUpper = false);
	}
}
