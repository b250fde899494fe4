// Stand-in for Apple's UIKit (Xamarin.Mac): the files that import it use none of its types.
namespace UIKit
{
	internal static class NamespaceMarker
	{
	}
}
