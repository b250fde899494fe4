// Stand-in for Apple's CoreGraphics (Xamarin.Mac): CGDataProvider.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Foundation;

namespace CoreGraphics
{
	/// <summary>Holds a copy of the bytes it is given.</summary>
	public class CGDataProvider : IDisposable
	{
		readonly byte[] m_bytes;

		public CGDataProvider(byte[] buffer) : this(buffer, 0, buffer.Length) { }

		public CGDataProvider(byte[] buffer, int offset, int count)
		{
			m_bytes = new byte[count];
			Array.Copy(buffer, offset, m_bytes, 0, count);
		}

		public CGDataProvider(NSData data) { m_bytes = data.ToArray(); }

		public CGDataProvider(IntPtr memoryBlock, int size)
		{
			m_bytes = new byte[size];
			Marshal.Copy(memoryBlock, m_bytes, 0, size);
		}

		public CGDataProvider(string file) { m_bytes = File.ReadAllBytes(file); }

		public static CGDataProvider FromFile(string file) => File.Exists(file) ? new CGDataProvider(file) : null;

		internal byte[] Bytes => m_bytes;

		public NSData CopyData() => NSData.FromArray(m_bytes);

		/// <summary>
		/// Dispose does nothing in this stub, unlike Xamarin.Mac, where it releases the native data
		/// provider.
		/// </summary>
		public void Dispose() { }
	}
}
