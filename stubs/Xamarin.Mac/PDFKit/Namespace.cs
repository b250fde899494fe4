// Stand-in for Apple's PDFKit (Xamarin.Mac): the files that import it use none of its types.
namespace PDFKit
{
	internal static class NamespaceMarker
	{
	}
}
