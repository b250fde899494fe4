// Stand-in for Xamarin.Forms.Platform.MacOS: the files only import the namespace.
namespace Xamarin.Forms.Platform.MacOS
{
	internal static class NamespaceMarker
	{
	}
}
