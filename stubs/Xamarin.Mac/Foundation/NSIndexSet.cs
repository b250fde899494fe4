// Stand-in for Apple's Foundation (Xamarin.Mac): NSIndexSet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
	/// <summary>A sorted set of row or item indexes.</summary>
	public class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		public static readonly nuint NotFound = nuint.MaxValue;

		protected readonly SortedSet<nuint> m_indexes = new SortedSet<nuint> ();

		public NSIndexSet () { }
		public NSIndexSet (nuint index) { m_indexes.Add (index); }
		public NSIndexSet (nint index) { m_indexes.Add ((nuint)index); }
		public NSIndexSet (int index) { m_indexes.Add ((nuint)index); }
		public NSIndexSet (NSIndexSet other) { if (other != null) m_indexes.UnionWith (other.m_indexes); }

		public static NSIndexSet FromIndex (nint index) => new NSIndexSet (index);

		public static NSIndexSet FromNSRange (NSRange indexRange)
		{
			var s = new NSIndexSet ();
			for (nint i = 0; i < indexRange.Length; i++)
				s.m_indexes.Add ((nuint)(indexRange.Location + i));
			return s;
		}

		/// <summary>
		/// A negative item is cast to a huge index, and a null array throws, in this stub, whereas
		/// Xamarin's binding rejects negative items and gives an empty set for null.
		/// </summary>
		public static NSIndexSet FromArray (int[] items)
		{
			var s = new NSIndexSet ();
			foreach (var i in items)
				s.m_indexes.Add ((nuint)i);
			return s;
		}

		public static NSIndexSet FromArray (nint[] items)
		{
			var s = new NSIndexSet ();
			foreach (var i in items)
				s.m_indexes.Add ((nuint)i);
			return s;
		}

		public nuint Count => (nuint)m_indexes.Count;
		public nuint FirstIndex => m_indexes.Count == 0 ? NotFound : m_indexes.Min;
		public nuint LastIndex => m_indexes.Count == 0 ? NotFound : m_indexes.Max;
		public bool Contains (nuint index) => m_indexes.Contains (index);
		public bool Contains (nint index) => index >= 0 && m_indexes.Contains ((nuint)index);
		public nuint[] ToArray () => m_indexes.ToArray ();

		public IEnumerator<nuint> GetEnumerator () => m_indexes.ToList ().GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();

		protected override bool IsEqualTo (NSObject other) => other is NSIndexSet s && s.m_indexes.SetEquals (m_indexes);
	}
}
