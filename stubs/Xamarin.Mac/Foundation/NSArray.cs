// Stand-in for Apple's Foundation (Xamarin.Mac): NSArray.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSArray : NSObject, IEnumerable<NSObject>
	{
		protected readonly List<NSObject> m_items = new List<NSObject>();

		public NSArray() { }

		protected NSArray(IEnumerable<NSObject> items)
		{
			if (items != null)
				m_items.AddRange(items);
		}

		public static NSArray FromNSObjects(params NSObject[] items) => new NSArray(items);

		public static NSArray FromObjects(params object[] items) => new NSArray(items.Select(FromObject));

		public static NSArray FromStrings(params string[] items) => new NSArray(items.Select(s => (NSObject)new NSString(s)));

		/// <summary>The array's items of type T, as a typed array.</summary>
		public static T[] FromArray<T>(NSArray weakArray) where T : NSObject => weakArray?.m_items.OfType<T>().ToArray();

		public static T[] ArrayFromHandle<T>(IntPtr handle) where T : NSObject => (Lookup(handle) as NSArray)?.m_items.OfType<T>().ToArray();

		public static NSArray FromFile(string path) => PropertyList.Read(path) as NSArray;

		public nuint Count => (nuint)m_items.Count;

		public T GetItem<T>(nuint index) where T : class => m_items[(int)index] as T;

		public NSObject this[nuint index] => m_items[(int)index];

		public bool Contains(NSObject obj) => m_items.Contains(obj);

		public nuint IndexOf(NSObject obj)
		{
			int i = m_items.IndexOf(obj);
			// A missing object gives nuint.MaxValue here. Foundation's NSNotFound is NSIntegerMax
			// (nint.MaxValue), so a comparison against NSNotFound does not match.
			return i < 0 ? nuint.MaxValue : (nuint)i;
		}

		public bool WriteToFile(string path, bool atomically) => PropertyList.Write(path, this);

		public IEnumerator<NSObject> GetEnumerator() => m_items.ToList().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public override NSObject Copy() => new NSArray(m_items);

		public override NSObject MutableCopy() => new NSMutableArray(m_items);

		public override string Description => "(" + string.Join(", ", m_items) + ")";
	}

	public class NSArray<T> : NSArray, IEnumerable<T> where T : class
	{
		public NSArray() { }

		internal NSArray(IEnumerable<NSObject> items) : base(items) { }

		public new T this[nuint index] => m_items[(int)index] as T;

		public new IEnumerator<T> GetEnumerator() => m_items.OfType<T>().ToList().GetEnumerator();

		IEnumerator<T> IEnumerable<T>.GetEnumerator() => GetEnumerator();
	}
}
