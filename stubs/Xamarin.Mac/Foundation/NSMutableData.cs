// Stand-in for Apple's Foundation (Xamarin.Mac): NSMutableData.
using System;
using System.Linq;

namespace Foundation
{
	public class NSMutableData : NSData
	{
		public NSMutableData() { }

		public static NSMutableData Create() => new NSMutableData();

		public void SetData(NSData data) => m_bytes = data?.ToArray() ?? System.Array.Empty<byte>();

		public void AppendData(NSData data) => m_bytes = m_bytes.Concat(data.ToArray()).ToArray();

		public void AppendBytes(byte[] bytes) => m_bytes = m_bytes.Concat(bytes).ToArray();
	}
}
