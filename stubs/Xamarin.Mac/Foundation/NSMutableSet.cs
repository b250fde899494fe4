// Stand-in for Apple's Foundation (Xamarin.Mac): NSMutableSet.
using System;

namespace Foundation
{
	public class NSMutableSet : NSSet
	{
		public NSMutableSet() { }

		public void Add(NSObject obj) => Add(new[] { obj });

		public void Remove(NSObject obj) => m_items.Remove(obj);
	}

	public class NSMutableSet<T> : NSMutableSet where T : NSObject
	{
		public NSMutableSet() { }

		public void AddObjects(params T[] objects) => Add(objects);
	}
}
