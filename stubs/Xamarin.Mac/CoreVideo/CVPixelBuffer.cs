// Stand-in for Apple's CoreVideo (Xamarin.Mac): CVImageBuffer, CVPixelBuffer and CVPixelBufferLock.
using System;

namespace CoreVideo
{
	public class CVImageBuffer : IDisposable
	{
		public virtual void Dispose() { }
	}

	/// <summary>A frame's pixels; Lock/Unlock keep count of the lock.</summary>
	public class CVPixelBuffer : CVImageBuffer
	{
		public CVPixelBuffer(nint width, nint height)
		{
			Width = width;
			Height = height;
		}

		public nint Width { get; }

		public nint Height { get; }

		public int LockCount { get; private set; }

		public int Lock(CVPixelBufferLock lockFlags)
		{
			LockCount++;
			return 0;
		}

		public int Unlock(CVPixelBufferLock unlockFlags)
		{
			if (LockCount > 0)
				LockCount--;
			return 0;
		}
	}

	[Flags]
	public enum CVPixelBufferLock : ulong
	{
		None = 0,
		ReadOnly = 1,
	}
}
