// Stand-in for Apple's Quartz (Xamarin.Mac): the files that import it use none of its types.
namespace Quartz
{
	internal static class NamespaceMarker
	{
	}
}
