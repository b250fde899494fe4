// Stand-in for Apple's Foundation (Xamarin.Mac): NSObjectFlag.
namespace Foundation
{
	/// <summary>Marks the constructor of a subclass that creates no native object of its own.</summary>
	public sealed class NSObjectFlag
	{
		public static readonly NSObjectFlag Empty = null;

		NSObjectFlag() { }
	}
}
