// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGBitmapContext.
using System;
using System.Runtime.InteropServices;

namespace CoreGraphics
{
	[Flags]
	public enum CGBitmapFlags : uint { None = 0, PremultipliedLast = 1, PremultipliedFirst = 2, Last = 3, First = 4, NoneSkipLast = 5, NoneSkipFirst = 6, Only = 7 }

	/// <summary>A context over a pixel buffer of width x height; its own buffer is zeroed memory, freed on Dispose.</summary>
	public class CGBitmapContext : CGContext
	{
		IntPtr m_owned;

		public CGBitmapContext (byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
			: this (IntPtr.Zero, width, height, bitsPerComponent, bytesPerRow, colorSpace, bitmapInfo)
		{
			if (data != null && data.Length > 0 && m_owned != IntPtr.Zero)
				Marshal.Copy (data, 0, m_owned, (int)Math.Min (data.Length, (long)bytesPerRow * height));
		}

		public CGBitmapContext (IntPtr data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
		{
			Width = width; Height = height; BitsPerComponent = bitsPerComponent; BytesPerRow = bytesPerRow;
			ColorSpace = colorSpace; BitmapInfo = bitmapInfo;
			if (data == IntPtr.Zero) {
				long size = (long)bytesPerRow * height;
				m_owned = Marshal.AllocHGlobal ((IntPtr)Math.Max (1L, size));
				unsafe {
					new Span<byte> ((void*)m_owned, (int)Math.Min (size, int.MaxValue)).Clear ();
				}
				Data = m_owned;
			} else {
				Data = data;
			}
		}

		public nint Width { get; }
		public nint Height { get; }
		public nint BitsPerComponent { get; }
		public nint BytesPerRow { get; }
		public CGColorSpace ColorSpace { get; }
		public CGBitmapFlags BitmapInfo { get; }
		public IntPtr Data { get; private set; }

		public CGImage ToImage () => new CGImage (Width, Height, ColorSpace);

		public override void Dispose ()
		{
			if (m_owned != IntPtr.Zero) {
				Marshal.FreeHGlobal (m_owned);
				m_owned = IntPtr.Zero;
				Data = IntPtr.Zero;
			}
		}
	}
}
