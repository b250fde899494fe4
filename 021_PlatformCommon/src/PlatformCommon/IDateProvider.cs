/*
 * Provides a settable date format string.
 */
namespace PlatformCommon
{
	public interface IDateProvider
	{	
		string DateFormat { get; set; }
	}
}
