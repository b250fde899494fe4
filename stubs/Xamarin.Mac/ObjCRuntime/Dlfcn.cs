// Stand-in for Apple's Objective-C runtime (Xamarin.Mac): Dlfcn.
using System;
using System.Runtime.InteropServices;

namespace ObjCRuntime
{
	/// <summary>Loads native libraries through the .NET loader; a library that is not here gives IntPtr.Zero, as dlopen does.</summary>
	public static class Dlfcn
	{
		public static IntPtr dlopen(string path, int mode)
		{
			IntPtr handle;
			return NativeLibrary.TryLoad(path, out handle) ? handle : IntPtr.Zero;
		}

		public static IntPtr dlsym(IntPtr handle, string symbol)
		{
			IntPtr address;
			return handle != IntPtr.Zero && NativeLibrary.TryGetExport(handle, symbol, out address) ? address : IntPtr.Zero;
		}

		public static int dlclose(IntPtr handle)
		{
			if (handle != IntPtr.Zero)
				NativeLibrary.Free(handle);
			return 0;
		}
	}
}
