// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGBitmapContext.
using System;
using System.Runtime.InteropServices;

namespace CoreGraphics
{
	/// <summary>A context over a pixel buffer (the caller's, or one of its own, zero-filled, whose address Data gives);
	/// nothing is drawn into it, so ToImage gives back the buffer's bytes as they are.</summary>
	public class CGBitmapContext : CGContext
	{
		byte[] m_own;
		IntPtr m_data;
		GCHandle m_pinned;

		public CGBitmapContext(IntPtr data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
		{
			Width = width;
			Height = height;
			BitsPerComponent = bitsPerComponent;
			BytesPerRow = bytesPerRow;
			ColorSpace = colorSpace;
			BitmapInfo = bitmapInfo;
			m_data = data;
			if (data == IntPtr.Zero)
				Own(new byte[(int)(bytesPerRow * height)]);
		}

		void Own(byte[] pixels)
		{
			if (m_pinned.IsAllocated)
				m_pinned.Free();
			m_own = pixels;
			m_pinned = GCHandle.Alloc(m_own, GCHandleType.Pinned);
			m_data = m_pinned.AddrOfPinnedObject();
		}

		public override void Dispose()
		{
			if (m_pinned.IsAllocated)
				m_pinned.Free();
			m_data = IntPtr.Zero;
			base.Dispose();
		}

		public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
			: this(IntPtr.Zero, width, height, bitsPerComponent, bytesPerRow, colorSpace, bitmapInfo)
		{
			if (data != null)
				Own(data);
		}

		public CGBitmapContext(IntPtr data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGImageAlphaInfo bitmapInfo)
			: this(data, width, height, bitsPerComponent, bytesPerRow, colorSpace, (CGBitmapFlags)bitmapInfo) { }

		public CGBitmapContext(byte[] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGImageAlphaInfo bitmapInfo)
			: this(data, width, height, bitsPerComponent, bytesPerRow, colorSpace, (CGBitmapFlags)bitmapInfo) { }

		public nint Width { get; }
		public nint Height { get; }
		public nint BitsPerComponent { get; }
		public nint BytesPerRow { get; }
		/// <summary>
		/// This comes from the row stride, so padded rows inflate it: width 10 with 64 bytes per
		/// row gives 64 * 8 / 10 = 51, where Quartz reports the pixel format's bits, such as 32.
		/// </summary>
		public nint BitsPerPixel => Height == 0 || Width == 0 ? 0 : BytesPerRow * 8 / Width;
		public CGColorSpace ColorSpace { get; }
		public CGBitmapFlags BitmapInfo { get; }
		public CGImageAlphaInfo AlphaInfo => (CGImageAlphaInfo)(BitmapInfo & CGBitmapFlags.AlphaInfoMask);

		public IntPtr Data => m_data;

		byte[] Pixels()
		{
			if (m_own != null)
				return (byte[])m_own.Clone();
			var copy = new byte[(int)(BytesPerRow * Height)];
			Marshal.Copy(m_data, copy, 0, copy.Length);
			return copy;
		}

		public CGImage ToImage()
		{
			int bitsPerPixel = ColorSpace == null ? (int)BitsPerComponent : (int)(BitsPerComponent * (ColorSpace.Components + ((BitmapInfo & CGBitmapFlags.AlphaInfoMask) == CGBitmapFlags.None ? 0 : 1)));
			return new CGImage((int)Width, (int)Height, (int)BitsPerComponent, bitsPerPixel, (int)BytesPerRow, ColorSpace, BitmapInfo,
				new CGDataProvider(Pixels()), null, false, CGColorRenderingIntent.Default);
		}
	}
}
