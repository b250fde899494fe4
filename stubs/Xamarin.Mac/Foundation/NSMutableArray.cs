// Stand-in for Apple's Foundation (Xamarin.Mac): NSMutableArray.
using System.Collections.Generic;

namespace Foundation
{
	public class NSMutableArray : NSArray
	{
		public NSMutableArray() { }

		public NSMutableArray(nuint capacity) { }

		internal NSMutableArray(IEnumerable<NSObject> items) : base(items) { }

		/// <summary>
		/// A null is added to the list here, though a Foundation array cannot hold nil.
		/// </summary>
		public void Add(NSObject obj) => m_items.Add(obj);

		public void Insert(NSObject obj, nint index) => m_items.Insert((int)index, obj);

		public void RemoveObject(nint index) => m_items.RemoveAt((int)index);

		public void Remove(NSObject obj) => m_items.Remove(obj);

		public void RemoveAllObjects() => m_items.Clear();

		public void AddObjects(params NSObject[] objects) => m_items.AddRange(objects);
	}
}
