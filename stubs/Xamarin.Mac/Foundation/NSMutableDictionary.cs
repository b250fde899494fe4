// Stand-in for Apple's Foundation (Xamarin.Mac): NSMutableDictionary.
namespace Foundation
{
	public class NSMutableDictionary : NSDictionary
	{
		public NSMutableDictionary() { }

		public NSMutableDictionary(NSDictionary other) : base(other) { }

		public NSMutableDictionary(string fileName) : base(fileName) { }

		public static new NSMutableDictionary FromObjectsAndKeys(object[] objects, object[] keys) => Fill(new NSMutableDictionary(), objects, keys, keys?.Length ?? 0);

		public static new NSMutableDictionary FromObjectsAndKeys(object[] objects, object[] keys, nint count) => Fill(new NSMutableDictionary(), objects, keys, (int)count);

		public static new NSMutableDictionary FromObjectsAndKeys(NSObject[] objects, NSObject[] keys) => Fill(new NSMutableDictionary(), objects, keys, keys?.Length ?? 0);

		public static new NSMutableDictionary FromObjectAndKey(NSObject obj, NSObject key)
		{
			var d = new NSMutableDictionary();
			d.Put(key, obj);
			return d;
		}

		public static new NSMutableDictionary FromFile(string path)
		{
			var read = PropertyList.Read(path) as NSDictionary;
			return read == null ? null : new NSMutableDictionary(read);
		}

		public static NSMutableDictionary FromDictionary(NSDictionary source) => new NSMutableDictionary(source);

		public override NSObject this[NSObject key]
		{
			get { return ObjectForKey(key); }
			set { Put(key, value); }
		}

		public override NSObject this[NSString key]
		{
			get { return ObjectForKey(key); }
			set { Put(key, value); }
		}

		public override NSObject this[string key]
		{
			get { return ObjectForKey(new NSString(key)); }
			set { Put(new NSString(key), value); }
		}

		/// <summary>
		/// A null value is stored here, whereas Foundation removes the key when it is given a nil
		/// value.
		/// </summary>
		public override void SetValueForKey(NSObject value, NSString key) => Put(key, value);

		public void SetObject(NSObject obj, NSObject key) => Put(key, obj);

		public void LowlevelSetObject(NSObject obj, System.IntPtr key) => Put(new NSString(key), obj);

		public override void Add(NSObject key, NSObject value) => Put(key, value);

		public override bool Remove(NSObject key) => Take(key);

		public void RemoveObjectForKey(NSObject key) => Take(key);

		public void Clear() => m_entries.Clear();

		public void AddEntries(NSDictionary other)
		{
			foreach (var e in other)
				Put(e.Key, e.Value);
		}
	}
}
