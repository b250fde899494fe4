// Stand-in for Apple's Foundation (Xamarin.Mac): NSDictionary.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSDictionary : NSObject, IDictionary<NSObject, NSObject>
	{
		// Keys keep their insertion order.
		protected readonly List<KeyValuePair<NSObject, NSObject>> m_entries = new List<KeyValuePair<NSObject, NSObject>>();

		public NSDictionary() { }

		public NSDictionary(NSObject key, NSObject value) { Put(key, value); }

		public NSDictionary(NSDictionary other)
		{
			if (other != null)
				m_entries.AddRange(other.m_entries);
		}

		public NSDictionary(string fileName)
		{
			var read = PropertyList.Read(fileName) as NSDictionary;
			if (read != null)
				m_entries.AddRange(read.m_entries);
		}

		public static NSDictionary FromObjectsAndKeys(object[] objects, object[] keys) => Fill(new NSDictionary(), objects, keys, keys?.Length ?? 0);

		public static NSDictionary FromObjectsAndKeys(object[] objects, object[] keys, nint count) => Fill(new NSDictionary(), objects, keys, (int)count);

		public static NSDictionary FromObjectsAndKeys(NSObject[] objects, NSObject[] keys) => Fill(new NSDictionary(), objects, keys, keys?.Length ?? 0);

		public static NSDictionary FromObjectAndKey(NSObject obj, NSObject key) => new NSDictionary(key, obj);

		public static NSDictionary FromFile(string path) => PropertyList.Read(path) as NSDictionary;

		public static NSDictionary FromDictionary(NSDictionary source) => new NSDictionary(source);

		protected static T Fill<T>(T dict, object[] objects, object[] keys, int count) where T : NSDictionary
		{
			if (objects == null || keys == null || objects.Length != keys.Length)
				throw new ArgumentException("The objects and keys arrays differ in length");
			for (int i = 0; i < count; i++)
				dict.Put(FromObject(keys[i]), FromObject(objects[i]));
			return dict;
		}

		protected int IndexOf(NSObject key)
		{
			for (int i = 0; i < m_entries.Count; i++)
				if (Equals(m_entries[i].Key, key))
					return i;
			return -1;
		}

		/// <summary>
		/// Only a null key is refused, and a null value is stored as an entry, though a Foundation
		/// dictionary never holds nil values.
		/// </summary>
		protected void Put(NSObject key, NSObject value)
		{
			if (key == null)
				throw new ArgumentNullException(nameof(key));
			int i = IndexOf(key);
			var entry = new KeyValuePair<NSObject, NSObject>(key, value);
			if (i < 0)
				m_entries.Add(entry);
			else
				m_entries[i] = entry;
		}

		protected bool Take(NSObject key)
		{
			int i = IndexOf(key);
			if (i < 0)
				return false;
			m_entries.RemoveAt(i);
			return true;
		}

		public nuint Count => (nuint)m_entries.Count;

		int ICollection<KeyValuePair<NSObject, NSObject>>.Count => m_entries.Count;

		/// <summary>
		/// Keys and values come out in insertion order in this stub, while Foundation promises no
		/// order.
		/// </summary>
		public NSObject[] Keys => m_entries.Select(e => e.Key).ToArray();

		public NSObject[] Values => m_entries.Select(e => e.Value).ToArray();

		ICollection<NSObject> IDictionary<NSObject, NSObject>.Keys => Keys;

		ICollection<NSObject> IDictionary<NSObject, NSObject>.Values => Values;

		public virtual NSObject this[NSObject key]
		{
			get { return ObjectForKey(key); }
			set { throw new NotSupportedException("NSDictionary is read-only"); }
		}

		public virtual NSObject this[NSString key]
		{
			get { return ObjectForKey(key); }
			set { this[(NSObject)key] = value; }
		}

		public virtual NSObject this[string key]
		{
			get { return ObjectForKey(new NSString(key)); }
			set { this[(NSObject)new NSString(key)] = value; }
		}

		public NSObject ObjectForKey(NSObject key)
		{
			int i = IndexOf(key);
			return i < 0 ? null : m_entries[i].Value;
		}

		public NSObject[] ObjectsForKeys(NSArray keys, NSObject marker)
		{
			var result = new List<NSObject>();
			for (nuint i = 0; i < keys.Count; i++)
				result.Add(ObjectForKey(keys.GetItem<NSObject>(i)) ?? marker);
			return result.ToArray();
		}

		public override NSObject ValueForKey(NSString key) => ObjectForKey(key);

		public bool ContainsKey(NSObject key) => IndexOf(key) >= 0;

		public bool TryGetValue(NSObject key, out NSObject value)
		{
			value = ObjectForKey(key);
			return IndexOf(key) >= 0;
		}

		/// <summary>
		/// The useAuxiliaryFile flag is ignored in this stub, unlike Foundation, which writes to a
		/// temporary file and then renames it when the flag is set.
		/// </summary>
		public bool WriteToFile(string path, bool useAuxiliaryFile) => PropertyList.Write(path, this);

		public bool IsReadOnly => !(this is NSMutableDictionary);

		public virtual void Add(NSObject key, NSObject value) => throw new NotSupportedException("NSDictionary is read-only");

		public virtual bool Remove(NSObject key) => throw new NotSupportedException("NSDictionary is read-only");

		void ICollection<KeyValuePair<NSObject, NSObject>>.Add(KeyValuePair<NSObject, NSObject> item) => Add(item.Key, item.Value);

		bool ICollection<KeyValuePair<NSObject, NSObject>>.Remove(KeyValuePair<NSObject, NSObject> item) => Remove(item.Key);

		void ICollection<KeyValuePair<NSObject, NSObject>>.Clear()
		{
			if (IsReadOnly)
				throw new NotSupportedException("NSDictionary is read-only");
			m_entries.Clear();
		}

		bool ICollection<KeyValuePair<NSObject, NSObject>>.Contains(KeyValuePair<NSObject, NSObject> item) => m_entries.Contains(item);

		void ICollection<KeyValuePair<NSObject, NSObject>>.CopyTo(KeyValuePair<NSObject, NSObject>[] array, int index) => m_entries.CopyTo(array, index);

		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator() => m_entries.ToList().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public override NSObject MutableCopy() => new NSMutableDictionary(this);

		public override NSObject Copy() => new NSDictionary(this);

		/// <summary>
		/// The description is a single line with "; " between entries, unlike Foundation's
		/// multi-line form, which ends each entry with a semicolon.
		/// </summary>
		public override string Description => "{" + string.Join("; ", m_entries.Select(e => e.Key + " = " + e.Value)) + "}";
	}
}
