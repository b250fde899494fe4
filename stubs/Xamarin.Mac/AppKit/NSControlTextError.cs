// Stand-in for Apple's AppKit (Xamarin.Mac): NSControlTextError.
namespace AppKit
{
	/// <summary>Asked when a control's formatter cannot read the typed string; true when the handler took the text.</summary>
	public delegate bool NSControlTextError (NSControl control, string str, string error);
}
