// Stand-in for Apple's Foundation (Xamarin.Mac): NSCoder.
using System.Collections.Generic;

namespace Foundation
{
	/// <summary>Keeps what is encoded under a key and gives it back when decoded.</summary>
	public class NSCoder : NSObject
	{
		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

		public NSCoder() { }

		public void Encode(NSObject obj, string key) => m_values[key] = obj;
		public void Encode(bool value, string key) => m_values[key] = value;
		public void Encode(int value, string key) => m_values[key] = value;
		public void Encode(long value, string key) => m_values[key] = value;
		public void Encode(double value, string key) => m_values[key] = value;
		public void Encode(float value, string key) => m_values[key] = value;

		public bool ContainsKey(string key) => m_values.ContainsKey(key);

		public NSObject DecodeObject(string key) => Get<NSObject>(key);
		public bool DecodeBool(string key) => Get<bool>(key);
		public int DecodeInt(string key) => Get<int>(key);
		public long DecodeLong(string key) => Get<long>(key);
		public double DecodeDouble(string key) => Get<double>(key);
		public float DecodeFloat(string key) => Get<float>(key);

		T Get<T>(string key)
		{
			object value;
			return m_values.TryGetValue(key, out value) && value is T t ? t : default(T);
		}
	}
}
