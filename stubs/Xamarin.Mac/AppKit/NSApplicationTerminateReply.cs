// Stand-in for Apple's AppKit (Xamarin.Mac): NSApplicationTerminateReply.
namespace AppKit
{
	public enum NSApplicationTerminateReply : ulong
	{
		Cancel = 0,
		Now = 1,
		Later = 2,
	}
}
