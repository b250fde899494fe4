// Stand-in for Apple's AppKit (Xamarin.Mac): INSMenuDelegate, the menu delegate protocol (all its methods are optional).
namespace AppKit
{
	public interface INSMenuDelegate
	{
	}
}
