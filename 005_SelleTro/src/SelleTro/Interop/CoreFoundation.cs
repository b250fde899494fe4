/*
 * Binds two native Apple functions through P/Invoke by absolute framework path. One creates a read
 * and write stream pair to a host and port; the other creates a bound stream pair with a given
 * transfer buffer size. Both return their stream handles through ref nint arguments, whose size
 * follows the native pointer width.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace SelleTro.Interop
{
	public static class CoreFoundation
	{
		private const string CORE_FOUNDATION_LIBRARY = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
		private const string CORE_NETWORK_LIBRARY = "/System/Library/Frameworks/CFNetwork.framework/CFNetwork";

		[DllImport(CORE_NETWORK_LIBRARY, EntryPoint = "CFStreamCreatePairWithSocketToHost")]
		public extern static void CFStreamCreatePairWithSocketToHost(nint pAllocator, nint pHost, int pPort, ref nint pReadStream, ref nint pWriteStream);

		[DllImport(CORE_FOUNDATION_LIBRARY, EntryPoint = "CFStreamCreateBoundPair")]
		public extern static void CFStreamCreateBoundPair(nint alloc, ref nint readStream, ref nint writeStream, long transferBufferSize);
	}
}
