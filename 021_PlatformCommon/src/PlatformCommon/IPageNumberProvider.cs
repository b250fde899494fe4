/*
 * Page numbering settings: a format string and a start page number.
 */
namespace PlatformCommon
{
	public interface IPageNumberProvider
	{
		string PageNumFormat { get; set;}
		int StartPageNumber { get; set; }
	}
}
