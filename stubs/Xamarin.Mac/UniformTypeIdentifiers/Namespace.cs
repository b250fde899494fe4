// Stand-in for Apple's UniformTypeIdentifiers (Xamarin.Mac): the files that import it use none of its types.
namespace UniformTypeIdentifiers
{
	internal static class NamespaceMarker
	{
	}
}
