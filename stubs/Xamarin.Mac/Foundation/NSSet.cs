// Stand-in for Apple's Foundation (Xamarin.Mac): NSSet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	public class NSSet : NSObject, IEnumerable<NSObject>
	{
		protected readonly List<NSObject> m_items = new List<NSObject>();

		public NSSet() { }

		public NSSet(params NSObject[] objs) { Add(objs); }

		protected void Add(IEnumerable<NSObject> objs)
		{
			if (objs == null)
				return;
			foreach (var o in objs)
				if (o != null && !m_items.Contains(o))
					m_items.Add(o);
		}

		public nuint Count => (nuint)m_items.Count;

		public bool Contains(NSObject obj) => m_items.Contains(obj);

		public NSObject AnyObject => m_items.FirstOrDefault();

		public IEnumerator<NSObject> GetEnumerator() => m_items.ToList().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		protected override bool IsEqualTo(NSObject other) => other is NSSet set && set.m_items.Count == m_items.Count && m_items.All(set.m_items.Contains);

		public override int GetHashCode() => m_items.Count;
	}

	public class NSSet<T> : NSSet, IEnumerable<T> where T : NSObject
	{
		public NSSet() { }

		public NSSet(params T[] objs) : base(objs) { }

		public NSSet(NSSet other) { Add(other); }

		public new IEnumerator<T> GetEnumerator() => m_items.OfType<T>().ToList().GetEnumerator();

		IEnumerator<T> IEnumerable<T>.GetEnumerator() => GetEnumerator();
	}
}
