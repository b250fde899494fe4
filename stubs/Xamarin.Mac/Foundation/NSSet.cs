// Stand-in for Apple's Foundation (Xamarin.Mac): NSSet and NSSet<T>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	/// <summary>An unordered set of distinct objects (equality as the objects define it).</summary>
	public class NSSet : NSObject, IEnumerable<NSObject>
	{
		protected readonly List<NSObject> m_items = new List<NSObject>();

		public NSSet() { }

		public NSSet(params NSObject[] objs)
		{
			foreach (var o in objs ?? new NSObject[0])
				AddOne(o);
		}

		public NSSet(params string[] strs) : this(strs.Select(s => (NSObject)new NSString(s)).ToArray()) { }

		public NSSet(NSSet other) : this(other?.m_items.ToArray()) { }

		public static NSSet MakeNSObjectSet<T>(T[] values) where T : NSObject => new NSSet(values);

		protected bool AddOne(NSObject o)
		{
			if (o == null || m_items.Contains(o))
				return false;
			m_items.Add(o);
			return true;
		}

		public nuint Count => (nuint)m_items.Count;

		/// <summary>
		/// AnyObject and enumeration follow insertion order here, while Foundation promises no
		/// order.
		/// </summary>
		public NSObject AnyObject => m_items.FirstOrDefault();

		public bool Contains(NSObject id) => m_items.Contains(id);

		public bool Contains(object obj) => Contains(FromObject(obj));

		public NSObject LookupMember(NSObject probe) => m_items.FirstOrDefault(i => i.Equals(probe));

		public NSObject[] ToArray() => m_items.ToArray();

		public T[] ToArray<T>() where T : class => m_items.OfType<T>().ToArray();

		public bool IsSubsetOf(NSSet other) => m_items.All(other.Contains);

		public bool IntersectsSet(NSSet other) => m_items.Any(other.Contains);

		public NSSet SetByAddingObjectsFromSet(NSSet other) => new NSSet(m_items.Concat(other.m_items).ToArray());

		/// <summary>
		/// Enumeration walks a snapshot, so the set may change during a loop here, whereas
		/// Foundation throws when a mutable set is changed while it is being enumerated.
		/// </summary>
		public IEnumerator<NSObject> GetEnumerator() => m_items.ToList().GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public static NSSet operator +(NSSet first, NSSet second) => first.SetByAddingObjectsFromSet(second);

		protected override bool IsEqualTo(NSObject other) => other is NSSet s && s.m_items.Count == m_items.Count && IsSubsetOf(s);

		public override NSObject MutableCopy() => new NSMutableSet(m_items.ToArray());
	}

	public class NSSet<TKey> : NSSet, IEnumerable<TKey> where TKey : class
	{
		public NSSet() { }

		public NSSet(params TKey[] objs) : base(objs.Cast<NSObject>().ToArray()) { }

		public NSSet(NSSet other) : base(other) { }

		public new IEnumerator<TKey> GetEnumerator() => m_items.OfType<TKey>().ToList().GetEnumerator();

		public new TKey[] ToArray() => m_items.OfType<TKey>().ToArray();
	}
}
