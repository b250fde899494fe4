// Stand-in for Apple's Foundation (Xamarin.Mac): NSInputStream.
using System;

namespace Foundation
{
	/// <summary>A stream that reads the bytes of the data it was made from.</summary>
	public class NSInputStream : NSObject
	{
		readonly NSData m_data;

		NSInputStream(NSData data) { m_data = data; }

		public static NSInputStream FromData(NSData data) => new NSInputStream(data);
	}
}
