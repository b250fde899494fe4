// Stand-in for Microsoft.Experimental.IO (long-path file access, handed on to System.IO): the files only import the namespace.
namespace Microsoft.Experimental.IO
{
	internal static class NamespaceMarker
	{
	}
}
