// Stand-in for Apple's Foundation (Xamarin.Mac): NSInputStream.
using System;

namespace Foundation
{
	/// <summary>Reads the bytes of the data it was made from, in order.</summary>
	public class NSInputStream : NSObject
	{
		readonly byte[] m_bytes;
		int m_position;

		NSInputStream(byte[] bytes) { m_bytes = bytes; }

		public static NSInputStream FromData(NSData data) => new NSInputStream(data?.ToArray() ?? new byte[0]);

		public static NSInputStream FromFile(string path) => System.IO.File.Exists(path) ? new NSInputStream(System.IO.File.ReadAllBytes(path)) : null;

		public bool HasBytesAvailable() => m_position < m_bytes.Length;

		public nint Read(byte[] buffer, nuint len) => Read(buffer, 0, len);

		public nint Read(byte[] buffer, int offset, nuint len)
		{
			int count = (int)Math.Min((ulong)len, (ulong)(m_bytes.Length - m_position));
			Array.Copy(m_bytes, m_position, buffer, offset, count);
			m_position += count;
			return count;
		}

		/// <summary>
		/// Open and Close do nothing in this stub, so reads work unopened; Apple's streams must be
		/// opened first.
		/// </summary>
		public void Open() { }

		public void Close() { }
	}
}
