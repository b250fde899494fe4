// Stand-in for Apple's Foundation (Xamarin.Mac): NSSearchPathDirectory and NSSearchPathDomain.
using System;

namespace Foundation
{
	/// <summary>
	/// Apple's enum has more values than this one, such as 2 to 4, 6 and 11.
	/// </summary>
	public enum NSSearchPathDirectory : ulong
	{
		ApplicationDirectory = 1,
		LibraryDirectory = 5,
		UserDirectory = 7,
		DocumentationDirectory = 8,
		DocumentDirectory = 9,
		CoreServiceDirectory = 10,
		DesktopDirectory = 12,
		CachesDirectory = 13,
		ApplicationSupportDirectory = 14,
		DownloadsDirectory = 15,
		MoviesDirectory = 17,
		MusicDirectory = 18,
		PicturesDirectory = 19,
		SharedPublicDirectory = 21,
		TrashDirectory = 102,
	}

	[Flags]
	public enum NSSearchPathDomain : ulong
	{
		None = 0,
		User = 1,
		Local = 2,
		Network = 4,
		System = 8,
		All = 0x0ffff,
	}
}
