// Stand-in for Apple's Foundation (Xamarin.Mac): NSDictionary<TKey, TValue> and NSMutableDictionary<TKey, TValue>.
using System.Linq;

namespace Foundation
{
	/// <summary>A dictionary whose keys and values have the types given.</summary>
	public class NSDictionary<TKey, TValue> : NSDictionary where TKey : class where TValue : class
	{
		public NSDictionary() { }

		public NSDictionary(TKey key, TValue value) : base(key as NSObject, value as NSObject) { }

		public static NSDictionary<TKey, TValue> FromObjectsAndKeys(TValue[] objects, TKey[] keys) => Fill(new NSDictionary<TKey, TValue>(), objects.Cast<object>().ToArray(), keys.Cast<object>().ToArray(), keys.Length);

		public static NSDictionary<TKey, TValue> FromObjectAndKey(TValue obj, TKey key) => new NSDictionary<TKey, TValue>(key, obj);

		public TValue this[TKey key] => ObjectForKey(key as NSObject) as TValue;

		public TValue ObjectForKey(TKey key) => ObjectForKey(key as NSObject) as TValue;

		public new TKey[] Keys => base.Keys.OfType<TKey>().ToArray();

		public new TValue[] Values => base.Values.OfType<TValue>().ToArray();
	}

	public class NSMutableDictionary<TKey, TValue> : NSDictionary<TKey, TValue> where TKey : class where TValue : class
	{
		public NSMutableDictionary() { }

		public static new NSMutableDictionary<TKey, TValue> FromObjectsAndKeys(TValue[] objects, TKey[] keys) => Fill(new NSMutableDictionary<TKey, TValue>(), objects.Cast<object>().ToArray(), keys.Cast<object>().ToArray(), keys.Length);

		public static new NSMutableDictionary<TKey, TValue> FromObjectAndKey(TValue obj, TKey key)
		{
			var d = new NSMutableDictionary<TKey, TValue>();
			d.Add(key, obj);
			return d;
		}

		public new TValue this[TKey key]
		{
			get { return ObjectForKey(key as NSObject) as TValue; }
			// A null value is stored as an entry here, though a Foundation dictionary cannot hold
			// nil.
			set { Put(key as NSObject, value as NSObject); }
		}

		public void Add(TKey key, TValue value) => Put(key as NSObject, value as NSObject);

		public bool Remove(TKey key) => Take(key as NSObject);

		/// <summary>
		/// A null value is stored here, whereas Foundation removes the key when it is given a nil
		/// value.
		/// </summary>
		public override void SetValueForKey(NSObject value, NSString key) => Put(key, value);
	}
}
